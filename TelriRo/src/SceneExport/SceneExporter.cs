/*
 * Writes the builder's scene to a file through C3DIo and keeps a numbered list of named export
 * entries that drive how the scene is collapsed before saving. ExportScene sets the path and makes
 * its folder the process's current directory. It then has each handler apply itself and the
 * builder rebuild the scene, and collapses the scene by the chosen mode before saving.
 * GetOrAddEntry fills the entry list that the component modes turn into parallel index and name
 * arrays. The static helpers take object arguments and cast them, so a value of the wrong type
 * throws InvalidCastException.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DalnoRo.Framework.Mootools;
using System.IO;
using SceneGeneration;
using TelriRo.Export.Revit;

namespace SceneExport
{
    class SceneExporter
    {
        /// <summary>
        /// One entry per distinct key: Index is its position in entries, Name is the label sent
        /// with it when the scene is collapsed.
        /// </summary>
        private class ExportEntry
        {
            internal int Index;
            internal string Name;
        }
        private SceneBuilder sceneBuilder;
        /// <summary>
        /// entriesByKey and entries hold the same ExportEntry objects, so a key's Index always
        /// matches its place in the list.
        /// </summary>
        private Dictionary<string, ExportEntry> entriesByKey;
        private List<ExportEntry> entries;
        private string exportPath;
        private Dictionary<string, uNG5efbQuc0g3JVJxi.ExportHandler> handlers;
        private Dictionary<string, List<feNuD474LlKmTDAvUM.ExportFilter>> filterGroups;               
        private Dictionary<string, string> metadata;
        internal string GetExportPath() { return exportPath; }
        internal void SetExportPath(string path) { exportPath = path; }
        internal Dictionary<string, uNG5efbQuc0g3JVJxi.ExportHandler> GetHandlers() { return handlers; }
        internal void SetHandlers(Dictionary<string, uNG5efbQuc0g3JVJxi.ExportHandler> value) { handlers = value; }
        internal Dictionary<string, List<feNuD474LlKmTDAvUM.ExportFilter>> GetFilterGroups() { return filterGroups; }
        internal void SetFilterGroups(Dictionary<string, List<feNuD474LlKmTDAvUM.ExportFilter>> value) { filterGroups = value; }
        internal SceneBuilder GetSceneContext() { return sceneBuilder; }
        internal Dictionary<string, string> GetMetadata() { return metadata; }
        internal void SetMetadata(Dictionary<string, string> value) { metadata = value; }
        /// <summary>
        /// The first value stored for a key wins; later calls with the same key are ignored, not
        /// overwritten.
        /// </summary>
        internal void AddMetadata(string key, string value) { if (!GetMetadata().ContainsKey(key)) GetMetadata().Add(key, value); }
        internal bool Export(bool embedCustomData, ExportSettings.ExportMode mode, bool optionA, bool optionB) { return ExportScene(GetExportPath(), embedCustomData, mode, optionA, optionB); }
        /// <summary>
        /// Returns true only when the scene passed the ValidateItems check and io.Save reported
        /// success.
        /// </summary>
        internal bool ExportScene(string path, bool embedCustomData, ExportSettings.ExportMode mode, bool optionA, bool optionB)
        {
            // The path is stored before the handlers run, and they are given this exporter, so
            // GetExportPath already returns the new path inside them.
            SetExportPath(path);
            FileInfo file = new FileInfo(path);
            // Changes the current directory for the whole process, not just this export, and it is
            // not restored afterwards.
            ChangeDirectory(GetFullName(file.Directory));
            PrepareScene(mode == ExportSettings.ExportMode.ByLevelComponent, optionA, optionB);
            bool saved = false;
            C3DIo io = new C3DIo(path, default(C3DIo.FileParserFlags));
            CSceneExportOptions options = new CSceneExportOptions(default(CSceneExportOptions.SceneExportFlags));
            options.SetEmbeddedCustomData(embedCustomData);
            C3DScene scene = (C3DScene)GetScene(GetSceneContext());
            // Collapsing and saving happen only when ValidateItems returns false; otherwise the
            // scene is still deleted and false is returned.
            if (!GetSceneContext().ValidateItems())
            {
                switch (mode)
                {
                    case ExportSettings.ExportMode.ByComponent:
                    {
                        // Entries are copied in list order, so indices[i] == i and names[i] is
                        // that entry's name; e.g. entries A,B give {0,1} and {"A","B"}.
                        int[] indices = new int[entries.Count];
                        string[] names = new string[GetEntryCount(entries)];
                        int position = 0;
                        foreach (ExportEntry entry in entries)
                        {
                            indices[position] = entry.Index;
                            names[position] = entry.Name;
                            position++;
                        }
                        scene.CollapseSceneByFilter(FilterMask, indices, names);
                        break;
                    }
                    case ExportSettings.ExportMode.ByLevelComponent:
                    {
                        int[] indices = new int[entries.Count];
                        string[] names = new string[GetEntryCount(entries)];
                        int position = 0;
                        foreach (ExportEntry entry in entries)
                        {
                            indices[position] = entry.Index;
                            names[position] = entry.Name;
                            position++;
                        }
                        // Each group node is collapsed on its own, all with the same index and
                        // name arrays.
                        foreach (KeyValuePair<int, C3DSceneNode> group in sceneBuilder.groupNodes)
                        {
                            CollapseNode(scene, group.Value, FilterMask, indices, names);
                        }
                        break;
                    }
                    case ExportSettings.ExportMode.ByMaterial:
                        scene.CollapseByMaterial();
                        break;
                    case ExportSettings.ExportMode.NoSegmentation:
                        // Without segmentation the whole scene collapses into a single entry with
                        // index -1 named "Default".
                        CollapseScene(scene, FilterMask, new int[1] { -1 }, new string[1] { "Default" });
                        break;
                }
                scene.ShowHiddenNodes();
                saved = io.Save(scene, options);
            }
            // The scene is deleted and io disposed whether or not the save ran or succeeded.
            DeleteScene(scene);
            scene = null;
            io.Dispose();
            io = null;
            return saved;
        }
        internal void ReleaseMemory() { CollectGarbage(); }
        /// <summary>
        /// Every handler is applied, in the dictionary's enumeration order, before the rebuild;
        /// RebuildScene takes optionA before byLevel, unlike this method's parameter order.
        /// </summary>
        private void PrepareScene(bool byLevel, bool optionA, bool optionB)
        {
            foreach (uNG5efbQuc0g3JVJxi.ExportHandler handler in GetHandlers().Values)
            {
                ApplyHandler(handler, this, GetSceneContext().Scene);
            }
            GetSceneContext().RebuildScene(this, optionA, byLevel, optionB);
        }
        /// <summary>
        /// Indexes are handed out densely from 0 in order of first use. Adding "a", "b", then "a"
        /// again returns 0, 1, 0, and the second name given for "a" is dropped.
        /// </summary>
        internal int GetOrAddEntry(string key, string name)
        {
            ExportEntry entry;
            if (entriesByKey.TryGetValue(key, out entry))
                return entry.Index;
            entry = new ExportEntry();
            entry.Index = entries.Count;
            entry.Name = name;
            entries.Add(entry);
            entriesByKey.Add(key, entry);
            return entry.Index;
        }
        /// <summary>
        /// Returns an empty string for any index outside 0..Count-1, including negative ones such
        /// as the -1 used without segmentation.
        /// </summary>
        internal string GetEntryName(int index)
        {
            if (index >= 0 && index < GetEntryCount(entries))
                return entries[index].Name;
            return string.Empty;
        }
        public static readonly uint FilterMask = 1380275785u;
        internal static bool AlwaysTrue()
        {
            return true;
        }
        internal static bool AlwaysFalse()
        {
            return false;
        }
        internal static void RegisterFileParsers()
        {
            C3DIo.fileRegisterFiles();
        }
        internal static object GetFullName(object info)
        {
            return ((FileSystemInfo)info).FullName;
        }
        internal static void ChangeDirectory(object directory)
        {
            Directory.SetCurrentDirectory((string)directory);
        }
        internal static object GetScene(object builder)
        {
            return ((SceneBuilder)builder).Scene;
        }
        internal static void CollapseScene(object scene, uint mask, object indices, object names)
        {
            ((C3DScene)scene).CollapseSceneByFilter(mask, (int[])indices, (string[])names);
        }
        /// <summary>
        /// Used to size the names array; the argument must be a List&lt;ExportEntry&gt;.
        /// </summary>
        internal static int GetEntryCount(object list)
        {
            return ((List<ExportEntry>)list).Count;
        }
        internal static void CollapseNode(object scene, object node, uint mask, object indices, object names)
        {
            ((C3DScene)scene).CollapseNodeByFilter((C3DSceneNode)node, mask, (int[])indices, (string[])names);
        }
        internal static void DeleteScene(object scene)
        {
            ((C3DScene)scene).Delete();
        }
        internal static void CollectGarbage()
        {
            GC.Collect();
        }
        internal static void ApplyHandler(object handler, object exporter, object scene)
        {
            ((uNG5efbQuc0g3JVJxi.ExportHandler)handler).Apply((SceneExporter)exporter, (C3DScene)scene);
        }
    }
}
