/*
 * Implements Revit's IExportContext, so a custom export walk over the view, links, elements,
 * instances, materials and polymeshes drives this code and builds a scene tree through
 * SceneExporter's builder. Parallel stacks hold the current document, element, scene node,
 * transform, per-material geometry buckets and selection; each Begin callback pushes onto them and
 * the matching End callback pops, so pushes and pops must stay paired. Polymesh triangles are
 * grouped by material into UvMapper meshes and attached to their scene node when the element or
 * instance ends. Meshes built for a family symbol are cached by symbol id and reused by later
 * instances of that symbol. Start fixes the thread's number format and counts elements for
 * progress, and Finish restores the culture.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DalnoRo.Framework.Graphics;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;
using MaterialBinding;
using MeshTools;
using Naming;
using SceneGeneration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TelriRo.Export.Revit;
using SceneNode = SceneGeneration.ExportNode;


namespace SceneExport
{
    /// <summary>
    /// Receives the export callbacks and turns them into scene nodes, materials and meshes held by
    /// the SceneExporter.
    /// </summary>
    internal class SceneExportContext : IExportContext
    {
        /// <summary>
        /// Invoked at the start of each element with the fraction of elements started so far,
        /// computed from m_Step and m_TotalStep.
        /// </summary>
        internal Action<float> ProgressReported;
        bool m_Cancel = false;
        int m_Step = 0;
        /// <summary>
        /// Outermost element, or linked model, that passed the selection filter; while it is set,
        /// nested elements skip the selection check, and it is cleared when that element or link
        /// ends.
        /// </summary>
        ElementId m_IncludedId = ElementId.InvalidElementId;
        /// <summary>
        /// First element skipped in the current nesting; while it is set, materials, polymeshes and
        /// instances inside it are ignored, and it is cleared when that same element ends.
        /// </summary>
        ElementId m_SkippedId = ElementId.InvalidElementId;
        /// <summary>
        /// Non-null while the current instance reuses cached symbol meshes, which makes OnPolymesh
        /// drop incoming geometry; it is reset to null at each instance and element end.
        /// </summary>
        ElementId m_CachedSymbolId;
        Dictionary<int, string> m_idStrMap;
        /// <summary>
        /// Material id of the faces that are now arriving; its string form is the key for both the
        /// geometry bucket and the material processor.
        /// </summary>
        ElementId m_FaceMaterialId;
        /// <summary>
        /// Material processor for the current faces; OnPolymesh reads its ScaleU and ScaleV to
        /// scale UVs, and null means the raw UVs are kept.
        /// </summary>
        MaterialApplier m_Material;
        /// <summary>
        /// The stacks below are pushed and popped in pairs by the Begin and End callbacks; the top
        /// entry always describes the innermost open document, element, instance or link.
        /// </summary>
        Stack<Document> m_DocumentStack;
        Stack<ElementId> m_NodeStack;
        Stack<SceneNode> m_SceneNodeStack;
        Stack<Transform> m_Transforms;
        Stack<Dictionary<string, UvMapper>> m_GeometryStack;
        Stack<SelElementSet> m_SelectionStack;

        /// <summary>
        /// Denominator for progress: the element count of the host view, raised by the element
        /// count of each included link.
        /// </summary>
        int m_TotalStep = 0;
        /// <summary>
        /// Culture in effect before Start, kept so that Finish can put it back.
        /// </summary>
        CultureInfo m_HostCulture;

        Autodesk.Revit.UI.UIDocument m_UIDoc;
        Document     m_Doc;
        /// <summary>
        /// Scene Manager to build the scene
        /// </summary>
        SceneExporter m_Scene;

        /// <summary>
        /// Supplies the texture folder; when it is null, OnMaterial does no texture lookup, and
        /// materials keep only their color and opacity.
        /// </summary>
        internal TelriroExporter m_ExporterRef;

        /// <summary>
        /// Store all appearance asset in application
        /// </summary>
        Dictionary<string, Autodesk.Revit.Utility.Asset> m_AppearanceAssets;

        ExportSettings m_ExportSettings;

        /// <summary>
        /// Leaf and planting flags worked out in OnElementBegin; nested instance nodes inherit
        /// them.
        /// </summary>
        bool m_IsLeaf;
        bool m_IsPlanting;

        Category m_PlantingCategory;
        /// <summary>
        /// Maps a document path to its scene name; the empty-path entry added in the constructor
        /// makes unsaved documents resolve to "DefaultScene".
        /// </summary>
        Dictionary<string, string> m_docSceneMap;

        /// <summary>
        /// Sets up every stack with a base entry (export transform, host document, root scene node,
        /// empty geometry bucket), so Peek works before the first element arrives.
        /// </summary>
        internal SceneExportContext(Autodesk.Revit.ApplicationServices.Application app, SceneExporter sceneExporter, UIDocument uidoc, SceneBuilder sceneBuilder, Document doc, ExportSettings settings)
        {
            m_idStrMap      = new Dictionary<int, string>();
            m_FaceMaterialId= ElementId.InvalidElementId;
            m_DocumentStack = new Stack<Document>();
            m_NodeStack     = new Stack<ElementId>();
            m_SceneNodeStack = new Stack<SceneNode>();
            m_Transforms    = new Stack<Transform>();
            m_GeometryStack = new Stack<Dictionary<string, UvMapper>>();
            m_SelectionStack = new Stack<SelElementSet>();
            m_AppearanceAssets = new Dictionary<string, Autodesk.Revit.Utility.Asset>();
            m_docSceneMap   = new Dictionary<string, string>();

            m_Doc           = doc;
            m_Scene         = sceneExporter;
            m_ExportSettings= settings;
            m_UIDoc         = uidoc;

            // The bottom transform is what top-level elements receive as their local transform, so
            // the export mode's base point decides where the model sits in the scene.
            m_Transforms.Push(GetExportTransformSettings());
            // Unsaved documents have an empty PathName, so this entry gives them a scene name
            // without asking TryGetFileName.
            m_docSceneMap.Add("", "DefaultScene");
            m_DocumentStack.Push(doc);

            // Application appearance assets are indexed by name so that OnMaterial can retry a
            // texture lookup when the document's own rendering asset yields no texture path; a
            // repeated asset name would make Add throw.
            Autodesk.Revit.Utility.AssetSet assets = app.get_Assets(Autodesk.Revit.Utility.AssetType.Appearance);
            if (assets != null)
            {
                foreach (var item in assets)
                {
                    Autodesk.Revit.Utility.Asset asset = item as Autodesk.Revit.Utility.Asset;
                    m_AppearanceAssets.Add(asset.Name, asset);
                }
            }

            // The "Scene" initializer never survives, because TryGetValue always assigns its out
            // argument; a name is stored only when TryGetFileName succeeds.
            string text = "Scene";
            if (!m_docSceneMap.TryGetValue(doc.PathName, out text) && MaterialLibraryExport.MaterialLibraryHelper.TryGetFileName(doc.PathName, out text))
            {
                m_docSceneMap.Add(doc.PathName, text);
            }

            // The root node for the host document has no parent, uses the document's hash as its
            // key and is marked selected.
            SceneNode sceneNode = m_Scene.GetSceneBuilder().AddPlant(doc.GetHashCode().ToString(), text, null);
            m_SceneNodeStack.Push(sceneNode);
            sceneNode.SetIsSelected(true);
            // Bucket that collects geometry reaching the root before any element opens.
            m_GeometryStack.Push(new Dictionary<string, UvMapper>());
            m_PlantingCategory = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Planting);
        }

        /// <summary>
        /// Returns the innermost open element id, or the invalid id when no element is open.
        /// </summary>
        private ElementId NodeId()
        {
            if (m_NodeStack.Count <= 0)
            {
                return ElementId.InvalidElementId;
            }
            return m_NodeStack.Peek();
        }

        /// <summary>
        /// Looks the current element up in the document on top of the stack, so inside a link it
        /// resolves against the linked document.
        /// </summary>
        private Element CurrentElement()
        {
            var doc = m_DocumentStack.Peek();
            return doc.GetElement(NodeId());
        }
        /// <summary>
        /// Returns null either before any node is pushed or when the innermost element was skipped,
        /// because skipped elements push a null node.
        /// </summary>
        private SceneNode SceneNode()
        {
            if (m_SceneNodeStack.Count <= 0)
            {
                return null;
            }
            return m_SceneNodeStack.Peek();
        }

        /// <summary>
        /// Revit composes rotate * translate by applying the translation first, so the point is
        /// moved by (x, y, z) and then turned by angle about the Z axis through the origin.
        /// </summary>
        private Transform CreateTransform(double x, double y, double z, double angle)
        {
            Transform rotate = Transform.CreateRotation(XYZ.BasisZ, angle);
            Transform translate = Transform.CreateTranslation(new XYZ(x, y, z));
            return rotate * translate;
        }

        /// <summary>
        /// Gets the transform from the base point chosen by the export mode
        /// to the active project position
        /// </summary>
        private Transform GetExportTransformSettings()
        {
            // Only the first base point whose shared flag fits the mode is used; ProjectBasePoint
            // mode wants the non-shared point, and every other mode wants the shared one.
            foreach (BasePoint basePoint in new FilteredElementCollector(m_Doc).OfClass(typeof(BasePoint)))
            {
                // The point is kept when IsShared equals (mode != ProjectBasePoint); for example,
                // in ProjectBasePoint mode a shared point gives true != false and is skipped.
                if (basePoint.IsShared != (m_ExportSettings.GetExportMode() != ExportSettings.ExportModeKind.ProjectBasePoint))
                {
                    continue;
                }
                ProjectPosition projectPos = m_Doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
                double num = 0;
                Parameter angleParam = basePoint.get_Parameter(BuiltInParameter.BASEPOINT_ANGLETON_PARAM);
                if (angleParam != null)
                {
                    num = angleParam.AsDouble();
                }
                // When the base point angle and the project angle cancel out (their sum is under
                // 0.0001, for example 0.3 and -0.3), both rotations are dropped and only the
                // offsets remain.
                bool flag = Math.Abs(num + projectPos.Angle) >= 0.0001;
                Transform translate = CreateTransform(projectPos.EastWest, projectPos.NorthSouth, projectPos.Elevation, (flag ? (-projectPos.Angle) : 0));
                Transform transform = CreateTransform(basePoint.get_Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM).AsDouble(), basePoint.get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM).AsDouble(), basePoint.get_Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM).AsDouble(), (flag ? num : 0));
                // The result maps base-point coordinates into project-position coordinates; with
                // no rotation, a base point at east-west 10 and a position at 0 give a shift of
                // -10 along X.
                return translate * transform.Inverse;
            }
            // Identity when no base point fits the mode, so the geometry keeps its internal
            // coordinates.
            return Transform.Identity;
        }
        public bool Start()
        {
            
            // The culture is cloned and its decimal separator forced to ".", so numbers formatted
            // on this thread during the export never use a locale comma. Finish restores it.
            m_HostCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo currentCulture = (CultureInfo)m_HostCulture.Clone();

            string strSeperator = ".";
            currentCulture.NumberFormat.NumberDecimalSeparator = strSeperator;
            Thread.CurrentThread.CurrentCulture = currentCulture;
            FilteredElementCollector filteredElement;
            // The elements counted are those of the active view when one exists, otherwise the
            // whole document, matching how links are counted in OnLinkBegin.
            if (m_DocumentStack.Peek().ActiveView == null)
            {
                filteredElement = new FilteredElementCollector(m_DocumentStack.Peek());
            }
            else
            {
                filteredElement = new FilteredElementCollector(m_DocumentStack.Peek(), m_DocumentStack.Peek().ActiveView.Id);
            }
            filteredElement.WhereElementIsNotElementType();
            // Excluded categories are prepared from the active view before any element arrives,
            // ahead of the ShouldSkipElement calls in OnElementBegin.
            MaterialLibraryExport.MaterialLibraryHelper.PopulateExcludedCategories(m_DocumentStack.Peek().ActiveView);
            // The host selection goes at the bottom of the selection stack and is what
            // OnElementBegin checks for elements of the host model.
            SelElementSet item = m_UIDoc.Selection.Elements;
            m_SelectionStack.Push(item);
            System.Collections.Generic.IList<Autodesk.Revit.DB.Element> list = filteredElement.ToElements();
            // OR with 1 keeps the divisor at least 1 and odd; 0 elements give 1, and 10 give 11.
            this.m_TotalStep = list.Count | 1;
            // Returning true lets the export go on.
            return true;
        }
        public void Finish()
        {
            Thread.CurrentThread.CurrentCulture = m_HostCulture;
        }
        /// <summary>
        /// Adds one polymesh to the current element's geometry bucket for the active material,
        /// appending vertices and triangle indices to that material's shared mesh.
        /// </summary>
        public void OnPolymesh(PolymeshTopology node)
        {
            if (SceneNode() == null)
            {
                return;
            }
            // A non-invalid m_SkippedId means the walk is inside a skipped element, so none of
            // its geometry is collected.
            if (this.m_SkippedId != ElementId.InvalidElementId)
            {
                return;
            }
            // Set when the current instance reuses cached symbol meshes, so new geometry would
            // duplicate them.
            if(this.m_CachedSymbolId != null)
            {
                return;
            }
            // One mesh per material key in the current bucket; the first polymesh for a key
            // creates the mesh, and later ones append to it.
            Dictionary<string, UvMapper> meshes = m_GeometryStack.Peek();
            UvMapper mesh;
            if(!meshes.ContainsKey(m_FaceMaterialId.ToString()))
            {
                mesh = new UvMapper(m_Scene, "geom-" + node.GetHashCode().ToString(), "Mesh");
                mesh.MaterialKey = m_FaceMaterialId.ToString();
                meshes[m_FaceMaterialId.ToString()] = mesh;
            }
            mesh = meshes[this.m_FaceMaterialId.ToString()];
            // New facet indices are shifted by the vertex count already stored; if the mesh holds
            // 100 vertices, facet (0,1,2) becomes (100,101,102).
            uint offset = (uint)mesh.vlstVertex.Count;
            mesh.vlstVertex.Capacity = mesh.vlstVertex.Count + node.NumberOfPoints;
            int num = 0;
            while (num < node.NumberOfPoints)
            {
                XYZ point = node.GetPoint(num);
                Vector3 position = new Vector3((float)point.X, (float)point.Y, (float)point.Z);
                // Normals stay as default vectors; only positions and, when given, UVs are filled.
                Vector3 normal = new Vector3();
                Vector2 uv = new Vector2();
                if (node.NumberOfUVs > 0)
                {
                    Autodesk.Revit.DB.UV uv2 = node.GetUV(num);
                    if (this.m_Material != null)
                    {
                        // UVs are multiplied by the two scale factors that OnMaterial stored in
                        // ScaleU and ScaleV from the texture lookup. Without a
                        // MaterialApplier the raw UVs are kept.
                        uv = new Vector2((float)uv2.U * this.m_Material.ScaleU, (float)uv2.V * this.m_Material.ScaleV);
                    }
                    else
                    {
                        uv = new Vector2((float)uv2.U, (float)uv2.V);
                    }
                }
                SVertex item = new SVertex(position, normal, uv);
                mesh.vlstVertex.Add(item);
                num++;
            }
            // Each facet adds three indices, so the capacity grows by three times the facet count.
            mesh.FaceIndices.Capacity = mesh.FaceIndices.Count + node.NumberOfFacets * 3;
            int i = 0;          
            while (i < node.NumberOfFacets)
            {
                PolymeshFacet facet = node.GetFacet(i);
                uint num2 = (uint)facet.V1;
                uint num3 = (uint)facet.V2;
                uint num4 = (uint)facet.V3;
                num2 += offset;
                num3 += offset;
                num4 += offset;
                mesh.FaceIndices.Add(num2);
                mesh.FaceIndices.Add(num3);
                mesh.FaceIndices.Add(num4);
                i++;
            }
        }

        private string GetElementName()
        {
            Element element = CurrentElement();
            if (element != null)
            {
                return element.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the active material for the polymeshes that follow, building a MaterialApplier once
        /// per material id and caching it in the scene's processor map.
        /// </summary>
        public void OnMaterial(Autodesk.Revit.DB.MaterialNode node)
        {
            // Both values are reset first, so inside a skipped element or with no scene node the
            // faces fall under the invalid material key with no UV scaling.
            m_Material = null;
            m_FaceMaterialId = ElementId.InvalidElementId;
            if (SceneNode() == null)
            {
                return;
            }
            if (m_SkippedId != ElementId.InvalidElementId)
            {
                return;
            }

            m_FaceMaterialId = node.MaterialId;
            string materialKey = m_FaceMaterialId.ToString();
            // A material already processed is reused and not rebuilt, so texture lookup runs once
            // per material id.
            if (m_Scene.GetProcessors().TryGetValue(materialKey, out m_Material))
            {
                return;
            }
            Autodesk.Revit.DB.Material material = m_DocumentStack.Peek().GetElement(m_FaceMaterialId) as Autodesk.Revit.DB.Material;
            if (material == null)
            {
                return;
            }
            m_Material = new MaterialApplier(m_Scene, materialKey, material.Name);
            if (material.Color.IsValid)
            {
                m_Material.DiffuseColor = new Color3(material.Color.Red, material.Color.Green, material.Color.Blue);
            }
            else
            {
                m_Material.DiffuseColor = default(Color3);
            }
            // Revit transparency runs 0 to 100, so for example 30 gives an opacity of 0.01 * 70 =
            // 0.7.
            m_Material.Opacity = 0.01f * (100 - material.Transparency);

            Autodesk.Revit.Utility.Asset renderingAsset = null;
            Autodesk.Revit.DB.AppearanceAssetElement appearanceAssetElement = m_DocumentStack.Peek().GetElement(material.AppearanceAssetId) as Autodesk.Revit.DB.AppearanceAssetElement;
            if (appearanceAssetElement != null)
            {
                renderingAsset = appearanceAssetElement.GetRenderingAsset();
            }
            if (m_ExporterRef != null && renderingAsset != null)
            {
                Color3 color = m_Material.DiffuseColor;
                float scaleU = 0;
                float scaleV = 0;

                string texturePath = MaterialLibraryExport.MaterialLibraryHelper.GetTexturePathAndScale(renderingAsset, m_ExporterRef.TextureFolder, ref color, out scaleU, out scaleV);
                // When the document asset yields no texture, the application asset of the same
                // name is tried, and renderingAsset is replaced by it.
                if (texturePath == string.Empty && m_AppearanceAssets.TryGetValue(renderingAsset.Name, out renderingAsset))
                {
                    texturePath = MaterialLibraryExport.MaterialLibraryHelper.GetTexturePathAndScale(renderingAsset, m_ExporterRef.TextureFolder, ref color, out scaleU, out scaleV);
                }
                m_Material.DiffuseColor = color;
                if (texturePath != string.Empty)
                {
                    string textureName = "img-" + texturePath.GetHashCode().ToString();
                    DirectoryInfo directoryInfo = new DirectoryInfo(m_ExporterRef.TextureFolder);
                    m_Scene.AddMetadataOnce(textureName, directoryInfo.Name + "\\" + System.IO.Path.GetFileName(texturePath));
                    m_Material.MaterialKey = textureName;
                    m_Material.ScaleU = scaleU;
                    m_Material.ScaleV = scaleV;
                }
            }
            // Stored even when no texture was found, so the lookup at the top of this method hits
            // on the next call.
            m_Scene.GetProcessors()[materialKey] = m_Material;
        }

        private string GetMaterialName(ElementId materialId)
        {
            Autodesk.Revit.DB.Material material = m_DocumentStack.Peek().GetElement(materialId) as Autodesk.Revit.DB.Material;
            if (material != null)
            {
                return material.Name;
            }
            return "";
        }

        private bool IsMaterial(ElementId idMaterial)
        {
           
            Autodesk.Revit.DB.Material material = m_DocumentStack.Peek().GetElement(idMaterial) as Autodesk.Revit.DB.Material;
            if (material != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The export polls this to decide whether to stop the walk.
        /// </summary>
        public bool IsCanceled()
        {
            return m_Cancel;
        }
        public void OnDaylightPortal(DaylightPortalNode node)
        {
        }
        public void OnRPC(RPCNode node)
        {
        }
        /// <summary>
        /// Coarse maps to tessellation level 1 and Detail to 8; any other setting leaves the view's
        /// level as it is.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            switch (m_ExportSettings.ExportDetail)
            {
                case ExportSettings.DetailLevel.Coarse:
                    node.LevelOfDetail = 1;
                    break;
                case ExportSettings.DetailLevel.Detail:
                    node.LevelOfDetail = 8;
                    break;
            }
            return RenderNodeAction.Proceed;
        }
        public void OnViewEnd(ElementId editMode)
        {
        }
        /// <summary>
        /// Opens an element: reports progress, pushes its id, decides whether to skip it, and
        /// otherwise adds a scene node under the current one with category, family and type indices
        /// registered in the scene.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            int customData = 0;
            int colorIndex = 0;
            int layerIndex = 0;
            int nodeIndex = 0;

            // Progress is reported before the step counter grows, so with 11 total steps the first
            // element reports 0 and the second 1/11.
            if (ProgressReported != null)
            {
                ProgressReported((float)m_Step / (float)m_TotalStep);
            }
            m_Step++;
            m_NodeStack.Push(elementId);
            SelElementSet selElementSet = m_SelectionStack.Peek();
            Element element = m_DocumentStack.Peek().GetElement(elementId);

            m_IsLeaf = m_ExportSettings.ConvertToDummy;
            // Planting elements are flagged as planting leaf nodes whatever ConvertToDummy says.
            // All other elements take the ConvertToDummy setting, with the planting flag
            // cleared.
            if (element.Category != null && element.Category.Id.IntegerValue == m_PlantingCategory.Id.IntegerValue)
            {
                m_IsLeaf = true;
                m_IsPlanting = true;
            }
            else
            {
                m_IsPlanting = false;
            }

            bool skip = false;
            // Selection filtering applies only at the outermost included level. Once m_IncludedId
            // is set, nested elements are accepted without checking the selection again.
            if (m_ExportSettings.ExportContent == ExportSettings.ExportContentKind.Selection && m_IncludedId == ElementId.InvalidElementId && !selElementSet.Contains(element))
            {
                // An unselected element is still kept when it belongs to a group that is itself
                // selected.
                skip = element.GroupId == ElementId.InvalidElementId || !selElementSet.Contains(m_DocumentStack.Peek().GetElement(element.GroupId));
            }
            if (!skip)
            {
                if (m_IncludedId == ElementId.InvalidElementId)
                {
                    // Set before ShouldSkipElement runs, so this element becomes the included root
                    // even if the helper then skips it.
                    m_IncludedId = elementId;
                }
                skip = MaterialLibraryExport.MaterialLibraryHelper.ShouldSkipElement(m_DocumentStack.Peek(), element, m_Doc.ActiveView, m_ExportSettings);
            }
            if (skip)
            {
                // Only the outermost skipped element is recorded, so a nested skip does not end
                // the skip early when it closes.
                if (m_SkippedId == ElementId.InvalidElementId)
                {
                    m_SkippedId = elementId;
                }
                // A null node and an empty bucket are pushed so that OnElementEnd can pop the same
                // number of entries as for a kept element.
                m_SceneNodeStack.Push(null);
                m_GeometryStack.Push(new Dictionary<string, UvMapper>());
                return RenderNodeAction.Proceed;
            }

            // Keyed by the element's hash and named after it; its parent is the node of the
            // enclosing element, instance or link.
            SceneNode exportNode = m_Scene.GetSceneBuilder().AddPlant(CurrentElement().GetHashCode().ToString(), GetElementName(), SceneNode());
            m_SceneNodeStack.Push(exportNode);
            m_GeometryStack.Push(new Dictionary<string, UvMapper>());
            // These zeros are placeholders; the branches below overwrite the indices for family
            // instances and categorized elements, and other elements keep zero.
            exportNode.SetCustomDataValue(customData);
            exportNode.SetColorIndex(colorIndex);
            exportNode.SetLayerIndex(layerIndex);
            exportNode.SetNodeIndex(nodeIndex);
            exportNode.SetIsLeaf(m_IsLeaf);
            exportNode.SetIsPlanting(m_IsPlanting);
            // The local transform is the top of the transform stack: the export transform at top
            // level, or the enclosing instance or link transform.
            Matrix matrix = MaterialLibraryExport.MaterialLibraryHelper.TransformToMatrix(m_Transforms.Peek());
            SceneNode().SetLocalTransform(matrix);

            string text;
            if (element is Autodesk.Revit.DB.FamilyInstance)
            {
                Autodesk.Revit.DB.FamilySymbol familySymbol = (element as Autodesk.Revit.DB.FamilyInstance).Symbol;
                Autodesk.Revit.DB.Family family = familySymbol.Family;
                text = string.Empty;
                Document doc = m_DocumentStack.Peek();
                // In ByFamily mode the registered path starts with the document's scene name, so
                // equal family names from different documents register separately.
                if (doc != null && m_ExportSettings.CollapseMode == ExportSettings.CollapseStrategy.ByFamily)
                {
                    string str = "Scene";
                    if (!m_docSceneMap.TryGetValue(doc.PathName, out str) && MaterialLibraryExport.MaterialLibraryHelper.TryGetFileName(doc.PathName, out str))
                    {
                        m_docSceneMap.Add(doc.PathName, str);
                    }
                    text += str;
                }
                // Registers nested path levels, for example "Scene/Doors/Single/Type A", and takes
                // the returned indices: category as color index, family as node index and type as
                // layer index.
                text = text + "/" + familySymbol.Category.Name;
                colorIndex = m_Scene.RegisterNode(text, familySymbol.Category.Name);
                text = text + "/" + family.Name;
                nodeIndex = m_Scene.RegisterNode(text, family.Name);
                // The element type is read from the document on top of the stack, so linked
                // instances resolve their type in the linked document.
                Element elementType = m_DocumentStack.Peek().GetElement(element.GetTypeId());
                text = text + "/" + elementType.Name;
                layerIndex = m_Scene.RegisterNode(text, elementType.Name);
                SceneNode().SetColorIndex(colorIndex);
                SceneNode().SetLayerIndex(layerIndex);
                SceneNode().SetNodeIndex(nodeIndex);
            }
            else if (element.Category != null)
            {
                text = string.Empty;
                Document doc = m_DocumentStack.Peek();
                if (doc != null && m_ExportSettings.CollapseMode == ExportSettings.CollapseStrategy.ByFamily)
                {
                    string str = "Scene";
                    if (!m_docSceneMap.TryGetValue(doc.PathName, out str) && MaterialLibraryExport.MaterialLibraryHelper.TryGetFileName(doc.PathName, out str))
                    {
                        m_docSceneMap.Add(doc.PathName, str);
                    }
                    text += str;
                }
                // The "__" prefix marks a category level for elements that are not family
                // instances; only category and element name are registered.
                text = text + "/__" + element.Category.Name;
                colorIndex = m_Scene.RegisterNode(text, element.Category.Name);
                // Without a family level, the node index reuses the category index.
                nodeIndex = colorIndex;
                text = text + "/" + element.Name;
                layerIndex = m_Scene.RegisterNode(text, element.Name);
                SceneNode().SetColorIndex(colorIndex);
                SceneNode().SetLayerIndex(layerIndex);
                SceneNode().SetNodeIndex(nodeIndex);
            }

            // The custom data value carries the index that the chosen collapse mode groups by:
            // category for ByCategory, type for ByFamily, and 0 otherwise.
            if (m_ExportSettings.CollapseMode == ExportSettings.CollapseStrategy.ByCategory)
            {
                customData = colorIndex;
            }
            else if (m_ExportSettings.CollapseMode == ExportSettings.CollapseStrategy.ByFamily)
            {
                customData = layerIndex;
            }
            SceneNode().SetCustomDataValue(customData);

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Closes an element: ends a skip or selection inclusion it started, moves its collected
        /// meshes to its scene node, and pops the entries OnElementBegin pushed.
        /// </summary>
        public void OnElementEnd(ElementId elementId)
        {
            // Only the element that started the skip ends it, so nested skipped elements leave the
            // outer skip in force.
            if (elementId == m_SkippedId)
            {
                m_SkippedId = ElementId.InvalidElementId;
            }
            if (m_IncludedId == elementId)
            {
                m_IncludedId = ElementId.InvalidElementId;
            }
            Dictionary<string, UvMapper> dictionary = m_GeometryStack.Peek();
            if (SceneNode() != null)
            {
                // Meshes are attached only when the node has none yet, so a node already given
                // cached symbol meshes keeps those.
                if(SceneNode().GetMeshTemplates().Count == 0)
                {
                    foreach (KeyValuePair<string, UvMapper> current in dictionary)
                    {
                        SceneNode().GetMeshTemplates().Add(current.Value);
                    }
                }
            }
            // The bucket is emptied before the pop; the attached meshes stay on the node.
            dictionary.Clear();
            m_NodeStack.Pop();
            m_SceneNodeStack.Pop();
            m_GeometryStack.Pop();
            // Clears any symbol reuse flag left by an instance inside this element.
            m_CachedSymbolId = null;
        }
        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Proceed;
        }
        public void OnFaceEnd(FaceNode node)
        {
        }
        /// <summary>
        /// Opens a family instance inside the current element: pushes its placement transform, adds
        /// a child scene node that inherits the parent's indices and flags, and reuses cached
        /// meshes when this symbol was exported before.
        /// </summary>
        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            if (m_SkippedId != ElementId.InvalidElementId)
            {
                return RenderNodeAction.Proceed;
            }
            // In the other cases the instance transform that Revit supplies is used.
            if (CurrentElement() is Autodesk.Revit.DB.FamilyInstance && m_ExportSettings.ConvertToDummy)
            {
                LocationPoint locationPoint = CurrentElement().Location as LocationPoint;
                if (locationPoint != null)
                {
                    Autodesk.Revit.DB.FamilyInstance familyInstance = CurrentElement() as Autodesk.Revit.DB.FamilyInstance;
                    Transform transform;
                    if (!familyInstance.Mirrored)
                    {
                        transform = Transform.CreateRotation(XYZ.BasisZ, locationPoint.Rotation);
                    }
                    else
                    {
                        // Mirrored instances get an extra half turn about Z. When ConvertToDummy
                        // is on, the placement is rebuilt from the location point instead of the
                        // instance transform.
                        transform = Transform.CreateRotation(XYZ.BasisZ, locationPoint.Rotation + Math.PI);
                    }
                    transform.Origin = locationPoint.Point;
                    m_Transforms.Push(transform);
                }
                else
                {
                    m_Transforms.Push(node.GetTransform());
                }
            }
            else
            {
                m_Transforms.Push(node.GetTransform());
            }

            SceneNode sceneNode = SceneNode();
            // The node is keyed by the enclosing element's hash and named by the instance node's
            // name.
            SceneNode exportNode = m_Scene.GetSceneBuilder().AddPlant(CurrentElement().GetHashCode().ToString(), node.NodeName, sceneNode);
            exportNode.SetCustomDataValue(sceneNode.GetCustomDataValue());
            exportNode.SetColorIndex(sceneNode.GetColorIndex());
            exportNode.SetNodeIndex(sceneNode.GetNodeIndex());
            exportNode.SetLayerIndex(sceneNode.GetLayerIndex());
            exportNode.SetIsLeaf(m_IsLeaf);
            exportNode.SetIsPlanting(m_IsPlanting);

            m_SceneNodeStack.Push(exportNode);
            m_GeometryStack.Push(new Dictionary<string, UvMapper>());
            // This is the transform pushed just above, so the node's local transform is the
            // instance placement relative to its parent.
            Transform transformPrevious = m_Transforms.Peek();
            Matrix matrix = MaterialLibraryExport.MaterialLibraryHelper.TransformToMatrix(transformPrevious);
            SceneNode().SetLocalTransform(matrix);

            // A cache hit on "geom-<symbolId>" gives the node the stored mesh list and keeps
            // m_CachedSymbolId set, so OnPolymesh ignores the repeated geometry.
            m_CachedSymbolId = node.GetSymbolId();
            if (m_Scene.GetMeshesBySymbol().ContainsKey("geom-" + m_CachedSymbolId.ToString()))
            {
                List<UvMapper> list = m_Scene.GetMeshesBySymbol()["geom-" + m_CachedSymbolId.ToString()];
                SceneNode().SetMeshTemplates(list);
            }
            else
            {
                // Cleared on a miss so that geometry is collected and then cached in
                // OnInstanceEnd.
                m_CachedSymbolId = null;
            }

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Closes an instance; nothing was pushed inside a skipped element, so nothing is popped
        /// there either.
        /// </summary>
        public void OnInstanceEnd(InstanceNode node)
        {
            if (m_SkippedId != ElementId.InvalidElementId)
            {
                return;
            }
            Dictionary<string, UvMapper> dictionary = m_GeometryStack.Peek();
            // The collected meshes move to the instance node only when it has none, which is the
            // case when no cache hit happened.
            if (SceneNode() != null && SceneNode().GetMeshTemplates().Count == 0)
            {
                foreach (KeyValuePair<string, UvMapper> current in dictionary)
                {
                    SceneNode().GetMeshTemplates().Add(current.Value);
                }
                dictionary.Clear();
                // A null id means the meshes were freshly built, so they are stored under the
                // symbol key for later instances of the same symbol.
                if (m_CachedSymbolId == null)
                {
                    m_CachedSymbolId = node.GetSymbolId();
                    m_Scene.GetMeshesBySymbol()["geom-" + m_CachedSymbolId.ToString()] = SceneNode().GetMeshTemplates();
                }
            }
            // Reset so that geometry after this instance is collected normally.
            m_CachedSymbolId = null;
            m_Transforms.Pop();
            m_SceneNodeStack.Pop();
            m_GeometryStack.Pop();
        }


        /// <summary>
        /// Opens a linked model: pushes its transform and, when the linked document is available, a
        /// root scene node, geometry bucket and selection, adds its element count to the progress
        /// total, and makes it the current document.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            // When linked files are excluded nothing is pushed; OnLinkEnd repeats this check so
            // that it pops nothing either.
            if (!m_ExportSettings.GetIncludeLinkedFiles())
            {
                return RenderNodeAction.Skip;
            }
            // The link transform is pushed first so that top-level elements of the link take it as
            // their local transform.
            m_Transforms.Push(node.GetTransform());
            SelElementSet selElementSet = null;
            Document document = node.GetDocument();
            if (document != null)
            {
                string str = "Scene";
                if (!m_docSceneMap.TryGetValue(document.PathName, out str) && MaterialLibraryExport.MaterialLibraryHelper.TryGetFileName(document.PathName, out str))
                {
                    m_docSceneMap.Add(document.PathName, str);
                }
                // The link gets its own root node without a parent, keyed by the linked document's
                // hash and named from its path.
                SceneNode exportNode = m_Scene.GetSceneBuilder().AddPlant(document.GetHashCode().ToString(), str, null);
                m_SceneNodeStack.Push(exportNode);
                exportNode.SetIsSelected(true);
                m_GeometryStack.Push(new Dictionary<string, UvMapper>());
                FilteredElementCollector filteredElement;
                if (document.ActiveView != null)
                {
                    filteredElement = new FilteredElementCollector(document, document.ActiveView.Id);
                }
                else
                {
                    filteredElement = new FilteredElementCollector(document);
                }
                filteredElement.WhereElementIsNotElementType();
                // The linked document's selection becomes the top of the selection stack and is
                // used for elements of the link.
                UIDocument uIDocument = new UIDocument(document);
                SelElementSet linkSelection = uIDocument.Selection.Elements;
                selElementSet = m_UIDoc.Selection.Elements;
                m_SelectionStack.Push(linkSelection);
                // In Selection mode, a selected link instance whose type matches this link marks
                // the whole link as included, and its elements then pass the selection check.
                if (m_ExportSettings.ExportContent == ExportSettings.ExportContentKind.Selection)
                {
                    ElementSetIterator elementSetIterator = selElementSet.ForwardIterator();
                    while (elementSetIterator.MoveNext())
                    {
                        RevitLinkInstance revitLinkInstance = elementSetIterator.Current as RevitLinkInstance;
                        if (revitLinkInstance == null)
                        {
                            continue;
                        }
                        // Only the first match matters; m_IncludedId is set only when no outer
                        // inclusion is open already.
                        if (revitLinkInstance.GetTypeId() == node.GetSymbolId())
                        {
                            if (m_IncludedId == ElementId.InvalidElementId)
                            {
                                m_IncludedId = node.GetSymbolId();
                            }
                            break;
                        }
                    }
                }
                System.Collections.Generic.IList<Autodesk.Revit.DB.Element> list = filteredElement.ToElements();
                // Linked elements are added to the progress total without the OR used in Start.
                this.m_TotalStep += list.Count;
            }
            // Pushed even when null, so OnLinkEnd can always pop it.
            m_DocumentStack.Push(document);
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Undoes OnLinkBegin in reverse: ends the link's inclusion, pops the transform, then the
        /// node, bucket and selection when a document was present, and finally the document.
        /// </summary>
        public void OnLinkEnd(LinkNode node)
        {
            if (!m_ExportSettings.GetIncludeLinkedFiles())
            {
                return;
            }
            // Clears the inclusion only when this link set it, matching the symbol id stored in
            // OnLinkBegin.
            if (m_IncludedId == node.GetSymbolId())
            {
                m_IncludedId = ElementId.InvalidElementId;
            }
            m_Transforms.Pop();
            // This check mirrors OnLinkBegin, which pushed these three only for a non-null
            // document.
            if (node.GetDocument() != null)
            {
                m_SceneNodeStack.Pop();
                m_GeometryStack.Pop();
                m_SelectionStack.Pop();
            }
            // Pops the entry pushed in OnLinkBegin, including a null document, which restores the
            // enclosing document for later element lookups.
            m_DocumentStack.Pop();
        }

        public void OnLight(LightNode node)
        {
        }
    }

}
