// Stand-in for the Revit API (host): CustomExporter, IExportContext and the render nodes. Written
// for this repository from the add-in's calls. The walk feeds every model element's box to the
// context (see CustomExporter.Export).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum RenderNodeAction { Proceed, Skip }

    public abstract class RenderNode { public string NodeName { get; internal set; } }

    public class ViewNode : RenderNode
    {
        internal ViewNode(View3D view) { NodeName = view.Name; }
        public int LevelOfDetail { get; set; }
    }

    public abstract class GroupNode : RenderNode
    {
        private readonly Transform m_transform;
        private readonly ElementId m_symbolId;
        internal GroupNode(string name, ElementId symbolId, Transform transform) { NodeName = name; m_symbolId = symbolId; m_transform = transform; }
        public Transform GetTransform() { return new Transform(m_transform); }
        public ElementId GetSymbolId() { return m_symbolId; }
    }

    public class InstanceNode : GroupNode { internal InstanceNode(string name, ElementId symbolId, Transform transform) : base(name, symbolId, transform) { } }

    public class LinkNode : GroupNode
    {
        private readonly Document m_document;
        internal LinkNode(string name, ElementId symbolId, Transform transform, Document document) : base(name, symbolId, transform) { m_document = document; }
        public Document GetDocument() { return m_document; }
    }

    public class MaterialNode : RenderNode
    {
        internal MaterialNode(ElementId materialId, string name) { MaterialId = materialId; NodeName = name; }
        public ElementId MaterialId { get; }
    }

    public class FaceNode : RenderNode { internal FaceNode() { } }
    public class LightNode : RenderNode { internal LightNode() { } }
    public class RPCNode : RenderNode { internal RPCNode() { } }
    public class DaylightPortalNode : RenderNode { internal DaylightPortalNode() { } }

    public class PolymeshFacet
    {
        internal PolymeshFacet(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
        public int V1 { get; }
        public int V2 { get; }
        public int V3 { get; }
    }

    public class PolymeshTopology
    {
        private readonly List<XYZ> m_points = new List<XYZ>();
        private readonly List<UV> m_uvs = new List<UV>();
        private readonly List<PolymeshFacet> m_facets = new List<PolymeshFacet>();
        internal PolymeshTopology() { }
        public int NumberOfPoints { get { return m_points.Count; } }
        public int NumberOfUVs { get { return m_uvs.Count; } }
        public int NumberOfFacets { get { return m_facets.Count; } }
        public XYZ GetPoint(int index) { return m_points[index]; }
        public UV GetUV(int index) { return m_uvs[index]; }
        public PolymeshFacet GetFacet(int index) { return m_facets[index]; }

        /// <summary>
        /// Adds one face of the box (min, max): axis 0/1/2 = X/Y/Z, sign -1/+1. Four points wound
        /// counter-clockwise seen from outside, two facets, and UVs in feet: the two in-plane
        /// coordinates measured from the box's min corner.
        /// </summary>
        internal void AddBoxFace(XYZ min, XYZ max, int axis, int sign)
        {
            double[] lo = { min.X, min.Y, min.Z };
            double[] hi = { max.X, max.Y, max.Z };
            int u = (axis + 1) % 3, v = (axis + 2) % 3;
            int[,] corners = sign > 0 ? new[,] { { 0, 0 }, { 1, 0 }, { 1, 1 }, { 0, 1 } } : new[,] { { 0, 0 }, { 0, 1 }, { 1, 1 }, { 1, 0 } };
            int first = m_points.Count;
            for (int i = 0; i < 4; i++)
            {
                double[] p = new double[3];
                p[axis] = sign > 0 ? hi[axis] : lo[axis];
                p[u] = corners[i, 0] == 0 ? lo[u] : hi[u];
                p[v] = corners[i, 1] == 0 ? lo[v] : hi[v];
                m_points.Add(new XYZ(p[0], p[1], p[2]));
                m_uvs.Add(new UV(p[u] - lo[u], p[v] - lo[v]));
            }
            m_facets.Add(new PolymeshFacet(first, first + 1, first + 2));
            m_facets.Add(new PolymeshFacet(first, first + 2, first + 3));
        }
    }

    public interface IExportContext
    {
        bool Start();
        void Finish();
        bool IsCanceled();
        RenderNodeAction OnViewBegin(ViewNode node);
        void OnViewEnd(ElementId elementId);
        RenderNodeAction OnElementBegin(ElementId elementId);
        void OnElementEnd(ElementId elementId);
        RenderNodeAction OnInstanceBegin(InstanceNode node);
        void OnInstanceEnd(InstanceNode node);
        RenderNodeAction OnLinkBegin(LinkNode node);
        void OnLinkEnd(LinkNode node);
        RenderNodeAction OnFaceBegin(FaceNode node);
        void OnFaceEnd(FaceNode node);
        void OnMaterial(MaterialNode node);
        void OnPolymesh(PolymeshTopology node);
        void OnLight(LightNode node);
        void OnRPC(RPCNode node);
        void OnDaylightPortal(DaylightPortalNode node);
    }

    /// <summary>
    /// Walks a 3D view: Start; OnViewBegin; per model element of the document, in file order
    /// (hidden ones too): OnElementBegin, then for a family instance OnInstanceBegin / box in
    /// symbol coordinates / OnInstanceEnd, for a link instance OnLinkBegin / the linked document's
    /// elements / OnLinkEnd, else the box in model coordinates; OnElementEnd. Then OnViewEnd and
    /// Finish. A box is OnMaterial + OnPolymesh (12 triangles), or with IncludeFaces one
    /// OnFaceBegin / OnPolymesh (2 triangles) / OnFaceEnd per side. A Begin that returns Skip drops
    /// the children but its End still comes. IsCanceled is asked before each element.
    /// </summary>
    public class CustomExporter
    {
        private readonly Document m_document;
        private readonly IExportContext m_context;
        private bool m_canceled;

        public CustomExporter(Document document, IExportContext context)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (context == null) throw new ArgumentNullException("context");
            m_document = document;
            m_context = context;
            IncludeFaces = true;
            ShouldStopOnError = true;
        }

        public bool IncludeFaces { get; set; }

        /// <summary>
        /// True: an exception from the context ends the export (after Finish) and is rethrown.
        /// False: the element that failed is dropped (its remaining callbacks are not made) and the
        /// walk goes on with the next one.
        /// </summary>
        public bool ShouldStopOnError { get; set; }

        public void Export(View3D view)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (view.Document != m_document) throw new ArgumentException("The view does not belong to the exporter's document.", "view");
            m_canceled = false;
            if (!m_context.Start()) return;
            try
            {
                if (m_context.OnViewBegin(new ViewNode(view)) == RenderNodeAction.Proceed) WalkDocument(m_document);
                m_context.OnViewEnd(view.Id);
            }
            finally
            {
                m_context.Finish();
            }
        }

        private void WalkDocument(Document document)
        {
            foreach (Element element in document.ModelElements)
            {
                if (m_canceled || (m_canceled = m_context.IsCanceled())) return;
                try
                {
                    WalkElement(element);
                }
                catch (Exception ex) when (!ShouldStopOnError)
                {
                    System.Diagnostics.Trace.WriteLine("CustomExporter: element " + element.Id + " dropped: " + ex);
                }
            }
        }

        private void WalkElement(Element element)
        {
            if (m_context.OnElementBegin(element.Id) == RenderNodeAction.Proceed)
            {
                FamilyInstance instance = element as FamilyInstance;
                RevitLinkInstance link = element as RevitLinkInstance;
                if (instance != null)
                {
                    InstanceNode node = new InstanceNode(instance.Symbol.Family.Name, instance.Symbol.Id, instance.InstanceTransform);
                    if (m_context.OnInstanceBegin(node) == RenderNodeAction.Proceed) WalkBox(element);
                    m_context.OnInstanceEnd(node);
                }
                else if (link != null)
                {
                    LinkNode node = new LinkNode(link.Name, link.GetTypeId(), link.LinkTransform, link.LinkDocument);
                    if (m_context.OnLinkBegin(node) == RenderNodeAction.Proceed) WalkDocument(link.LinkDocument);
                    m_context.OnLinkEnd(node);
                }
                else WalkBox(element);
            }
            m_context.OnElementEnd(element.Id);
        }

        private void WalkBox(Element element)
        {
            Material material = element.Document.GetElement(element.MaterialId) as Material;
            m_context.OnMaterial(new MaterialNode(element.MaterialId, material != null ? material.Name : ""));
            PolymeshTopology all = new PolymeshTopology();
            for (int side = 0; side < 6; side++)
            {
                int axis = side / 2, sign = side % 2 == 0 ? -1 : 1;
                if (!IncludeFaces) { all.AddBoxFace(element.BoxMin, element.BoxMax, axis, sign); continue; }
                FaceNode face = new FaceNode();
                if (m_context.OnFaceBegin(face) == RenderNodeAction.Proceed)
                {
                    PolymeshTopology mesh = new PolymeshTopology();
                    mesh.AddBoxFace(element.BoxMin, element.BoxMax, axis, sign);
                    m_context.OnPolymesh(mesh);
                }
                m_context.OnFaceEnd(face);
            }
            if (!IncludeFaces) m_context.OnPolymesh(all);
        }
    }
}
