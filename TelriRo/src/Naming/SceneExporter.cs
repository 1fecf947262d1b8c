/*
 * Gathers a 3D scene while it is built, along with material processors, meshes cached per family
 * symbol, metadata and a registry of named filter entries, then writes the scene to one file.
 * Export hands the stored path to ExportScene. ExportScene runs every material processor and the
 * vegetation step on the builder's scene, collapses the scene by the chosen strategy, shows hidden
 * nodes and saves. The registry gives each distinct filter name an index in registration order,
 * and the by-filter and by-node collapses receive those indices with their names. ExportScene
 * deletes the builder's scene at its end, whether or not anything was saved.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalnoRo.Framework.Mootools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using MaterialBinding;
using MeshTools;
using SceneGeneration;
using TelriRo.Export.Revit;

namespace Naming
{
    #region Private classes

    /// <summary>
    /// This class deals with exporting a 3D scene to a scene file. 
    /// </summary>
    internal class SceneExporter
    {                
        #region Members

        // Builder holding the current scene
        private SceneBuilder sceneBuilder;

        // Named filter entry
        private class NodeEntry
        {
            // Index
            internal int NodeIndex;
            // Name
            internal string NodeName;
        };
        // Filter name to entry
        private Dictionary<string, NodeEntry> keyToFilterDefinitionMap;
        // List with all the registered entries
        private List<NodeEntry> filterDefinitions;

        // Output file path
        private string outputPath;

        // Material processors
        private Dictionary<string, MaterialApplier> processors;

        // Meshes cached by family symbol
        Dictionary<string, List<UvMapper>> meshesBySymbol;

        // Metadata key/value pairs
        private Dictionary<string, string> metadata;
        #endregion

        /// <summary>
        /// Starts an export to path; the scene's root is named after the file.
        /// </summary>
        internal SceneExporter(string path)
        {
            SetOutputPath(path);
            // The map and the list hold the same NodeEntry objects: the map finds an entry by
            // filter name, and the list keeps registration order.
            keyToFilterDefinitionMap = new Dictionary<string, NodeEntry>();
            filterDefinitions = new List<NodeEntry>();
            SetProcessors(new Dictionary<string, MaterialApplier>());
            SetMeshesBySymbol(new Dictionary<string, List<UvMapper>>());
            SetMetadata(new Dictionary<string, string>());
            // The builder receives this exporter and a root name taken from the path without
            // folder or extension, so a path ending in "house.fbx" gives "house".
            sceneBuilder = new SceneBuilder(this, string.Empty, Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>
        /// Return output file path
        /// </summary>
        internal string GetOutputPath()
        {
            return outputPath;
        }
        /// <summary>
        /// Define output file path
        /// </summary>
        internal void SetOutputPath(string value)
        {
            outputPath = value;
        }
        /// <summary>
        /// Return material processors
        /// </summary>
        internal Dictionary<string, MaterialApplier> GetProcessors()
        {
            return processors;
        }
        /// <summary>
        /// Set material processors
        /// </summary>
        internal void SetProcessors(Dictionary<string, MaterialApplier> mp)
        {
            processors = mp;
        }
        /// <summary>
        /// Return meshes cached by family symbol
        /// </summary>
        internal Dictionary<string, List<UvMapper>> GetMeshesBySymbol()
        {
            return meshesBySymbol;
        }
        /// <summary>
        /// Set meshes cached by family symbol
        /// </summary>
        internal void SetMeshesBySymbol(Dictionary<string, List<UvMapper>> mp)
        {
            meshesBySymbol = mp;
        }
        /// <summary>
        /// Return the builder of the current scene
        /// </summary>
        internal SceneBuilder GetSceneBuilder()
        {
            return sceneBuilder;
        }
        /// <summary>
        /// Return metadata
        /// </summary>
        internal Dictionary<string, string> GetMetadata()
        {
            return metadata;
        }
        /// <summary>
        /// Set metadata
        /// </summary>
        internal void SetMetadata(Dictionary<string, string> mp)
        {
            metadata = mp;
        }
        #region Methods        
        /// <summary>
        /// Add a metadata entry if its key is not present yet
        /// </summary>
        /// <param name="key">Metadata key</param>
        /// <param name="value">Metadata value</param>
        internal void AddMetadataOnce(string key, string value)
        {
            // The first value stored for a key wins, so AddMetadataOnce("a", "1") followed by
            // AddMetadataOnce("a", "2") keeps "1"; a null key makes the dictionary throw.
            if (!GetMetadata().ContainsKey(key)) 
            {                
                GetMetadata().Add(key, value);
            }
        }
        
        /// <summary>
        /// Export current scene to the output file
        /// </summary>
        internal bool Export(
            bool exportAsEmbedded, 
            ExportSettings.CollapseStrategy collapseMode, 
            bool exportVegetation, 
            bool convertToDummy)
        {
            // ExportScene sets the output path again from this same value before writing.
            return ExportScene(GetOutputPath(), exportAsEmbedded, collapseMode, exportVegetation, convertToDummy);
        }

        /// <summary>
        /// Returns the index of a filter name, registering it on first use; a repeat call returns
        /// the existing index and ignores the new value, so ("Walls", "Wall") gives 0, ("Doors",
        /// "Door") gives 1, and ("Walls", "Other") gives 0 again with the name still "Wall".
        /// </summary>
        internal int RegisterNode(string filterName, string filterValue)
        {
            NodeEntry filterDefinition;

            if (!keyToFilterDefinitionMap.TryGetValue(filterName, out filterDefinition))
            {
                filterDefinition = new NodeEntry();
                // The index is the list count taken before the Add, so each entry's NodeIndex
                // equals its position in filterDefinitions, which GetNodeName relies on.
                filterDefinition.NodeIndex = filterDefinitions.Count;
                filterDefinition.NodeName = filterValue;
                filterDefinitions.Add(filterDefinition);            
                keyToFilterDefinitionMap.Add(filterName, filterDefinition);                
            }

            return filterDefinition.NodeIndex;
        }

        /// <summary>
        /// Any index outside the registered range, such as -1, returns an empty string instead of
        /// throwing.
        /// </summary>
        internal string GetNodeName(int filterType)
        {
            if (filterType < 0 || filterType >= filterDefinitions.Count)
            {
                return string.Empty;
            }

            return filterDefinitions[filterType].NodeName;
        }

        // Force garbage collection
        internal void CollectGarbage()
        {            
            // Forces a full collection for the whole process; nothing in this class calls it.
            GC.Collect();
        }

        /// <summary>
        /// Export current scene to a specified file
        /// </summary>        
        internal bool ExportScene(
            string fileName,
            bool exportAsEmbedded,
            ExportSettings.CollapseStrategy collapseMode,
            bool exportVegetation,
            bool convertToDummy)
        {
            bool res = false;

            // The given name replaces the stored output path, so GetOutputPath afterwards reports
            // the last file exported.
            SetOutputPath(fileName);
            FileInfo fileInfo = new FileInfo(fileName);
            // Changes the working directory of the whole process to the target file's folder,
            // which stays in effect after the export.
            Directory.SetCurrentDirectory(fileInfo.Directory.FullName);

            // Material and vegetation processing run on the scene before it is collapsed and
            // saved; only the CollapseByNode strategy passes true for the by-node flag.
            PostProcessMaterials(collapseMode == ExportSettings.CollapseStrategy.CollapseByNode, exportVegetation, convertToDummy);

            // The file object is disposed near the end of this method, after the save.
            C3DIo file = new C3DIo(fileName, default(C3DIo.FileParserFlags));
            CSceneExportOptions exportOptions = new CSceneExportOptions(default(CSceneExportOptions.SceneExportFlags));

            exportOptions.SetEmbeddedCustomData(exportAsEmbedded);
            C3DScene scene = GetSceneBuilder().Scene();
            // The scene is collapsed and saved only when it holds something to export; otherwise
            // nothing is written and the method returns false.
            if (!GetSceneBuilder().IsEmpty())
            {
                if (collapseMode == ExportSettings.CollapseStrategy.CollapseAll)
                {
                    // The filter array holds the single value -1 with the name "Default"; no
                    // registered entry can carry -1 because indices start at 0.
                    int[] filter = new int[1];
                    string[] filterNames = new string[1];

                    filter[0] = -1;
                    filterNames[0] = "Default";
                    scene.CollapseSceneByFilter(FilterMask, filter, filterNames);
                }
                else if (collapseMode == ExportSettings.CollapseStrategy.CollapseByMaterial)
                {
                    scene.CollapseByMaterial();                        
                }
                else if (collapseMode == ExportSettings.CollapseStrategy.CollapseByFilter)
                {
                    // The arrays follow registration order, so position i holds index i and its
                    // name, for example [0, 1] with ["Wall", "Door"]; with nothing registered both
                    // arrays are empty.
                    int[] objectFilterTypes = new int[filterDefinitions.Count];
                    string[] objectFilterValues = new string[filterDefinitions.Count];
                    int index = 0;
                    foreach (var filterDefinition in filterDefinitions)
                    {
                        objectFilterTypes[index] = filterDefinition.NodeIndex;
                        objectFilterValues[index] = filterDefinition.NodeName;
                        index++;
                    }

                    scene.CollapseSceneByFilter(FilterMask, objectFilterTypes, objectFilterValues);
                }
                else if (collapseMode == ExportSettings.CollapseStrategy.CollapseByNode)
                {
                    // The same arrays as in the by-filter case are built here, but they are
                    // applied to each named node of the builder separately instead of to the whole
                    // scene.
                    int[] objectFilterTypes = new int[filterDefinitions.Count];
                    string[] objectFilterValues = new string[filterDefinitions.Count];
                    int index = 0;
                    foreach (var filterDefinition in filterDefinitions)
                    {
                        objectFilterTypes[index] = filterDefinition.NodeIndex;
                        objectFilterValues[index] = filterDefinition.NodeName;
                        index++;
                    }

                    foreach (var it in sceneBuilder.NamedNodes)
                    {
                        C3DSceneNode childNode;
                        
                        childNode = it.Value;                            
                        scene.CollapseNodeByFilter(childNode, FilterMask, objectFilterTypes, objectFilterValues);
                    }                        
                }
                
                // Hidden nodes are made visible as the last step before saving, after any
                // collapse.
                scene.ShowHiddenNodes();
                // The result is whatever Save returns; when the builder is empty this line is
                // skipped and false is returned.
                res = file.Save(scene, exportOptions);
            }

            // The scene is deleted whether or not it was saved, so the builder's scene object is
            // not usable after this call.
            scene.Delete();
            scene = null;

            file.Dispose();
            file = null;

            return res;
        }
        #endregion


        #region Private functions

        /// <summary>
        /// The same mask is passed to every filter-based collapse, both scene-wide and per node.
        /// </summary>
        public static readonly uint FilterMask = 1380275785u;

        private void PostProcessMaterials(
           bool collapseByNode,
           bool exportVegetation,
           bool convertToDummy)
        {
            //  Process all materials
            foreach (var item in GetProcessors().Values)
            {
                // Each processor receives this exporter and the current scene, in the dictionary's
                // enumeration order.
                item.ApplyMaterial(this, GetSceneBuilder().Scene());
            }

            // Vegetation is built only after every material processor has run, and the three flags
            // are passed through unchanged.
            GetSceneBuilder().BuildVegetation(this, exportVegetation, collapseByNode, convertToDummy);
        }
        #endregion
    }
    #endregion
}
