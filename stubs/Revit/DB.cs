// Stand-in for the Revit API (host): the document and its elements (Autodesk.Revit.DB). Written
// for this repository from the add-in's calls; documents are filled by ModelReader (Model.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.DB
{
    /// <summary>An element id, compared by value; prints its integer.</summary>
    public class ElementId
    {
        private static readonly ElementId s_invalid = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public static ElementId InvalidElementId { get { return s_invalid; } }

        public static bool operator ==(ElementId a, ElementId b)
        {
            if (ReferenceEquals(a, b)) return true;
            return !ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.IntegerValue == b.IntegerValue;
        }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
        public override bool Equals(object obj) { ElementId o = obj as ElementId; return !ReferenceEquals(o, null) && o.IntegerValue == IntegerValue; }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }

    public enum BuiltInCategory { OST_Planting = -2001360 }
    public enum BuiltInParameter { BASEPOINT_ANGLETON_PARAM, BASEPOINT_EASTWEST_PARAM, BASEPOINT_NORTHSOUTH_PARAM, BASEPOINT_ELEVATION_PARAM, VIEW_PHASE, VIEW_PHASE_FILTER }
    public enum ViewType { FloorPlan, CeilingPlan, Elevation, ThreeD, Section, DrawingSheet, Schedule, DraftingView }
    public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Future, Temporary }
    public enum PhaseStatusPresentation { DontShow, ShowByCategory }

    public class Parameter
    {
        private readonly double m_double;
        private readonly ElementId m_id;
        internal Parameter(double value) { m_double = value; }
        internal Parameter(ElementId value) { m_id = value; }
        public double AsDouble() { return m_double; }
        public ElementId AsElementId() { return m_id ?? ElementId.InvalidElementId; }
    }

    public class Category
    {
        internal Category(int id, string name) { Id = new ElementId(id); Name = name; }
        public ElementId Id { get; }
        public string Name { get; }
        /// <summary>
        /// Always null in this stub, whereas in Revit a subcategory reports its parent category and
        /// only a top-level category gives null.
        /// </summary>
        public Category Parent { get { return null; } }
        /// <summary>False when the view hides this category (a negative id on a `hide` line).</summary>
        public bool get_Visible(View view) { return view == null || !view.HiddenCategoryIds.Contains(Id.IntegerValue); }
        /// <summary>
        /// Always true here, whatever the category or view; in Revit some categories do not allow
        /// their visibility to be controlled and give false.
        /// </summary>
        public bool get_AllowsVisibilityControl(View view) { return true; }
    }

    public class Categories
    {
        internal readonly Dictionary<int, Category> ById = new Dictionary<int, Category>();
        /// <summary>The category with that built-in id, or null if the document has none.</summary>
        public Category get_Item(BuiltInCategory category) { Category c; return ById.TryGetValue((int)category, out c) ? c : null; }
    }

    public class Settings
    {
        internal Settings() { Categories = new Categories(); }
        public Categories Categories { get; }
    }

    public class Location { }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point, double rotation) { Point = point; Rotation = rotation; }
        public XYZ Point { get; }
        /// <summary>Rotation about Z, in radians.</summary>
        public double Rotation { get; }
    }

    public class Color
    {
        private readonly byte[] m_rgb;
        public Color(byte red, byte green, byte blue) { m_rgb = new[] { red, green, blue }; }
        private Color() { }
        internal static Color Invalid() { return new Color(); }
        public bool IsValid { get { return m_rgb != null; } }
        public byte Red { get { return Get(0); } }
        public byte Green { get { return Get(1); } }
        public byte Blue { get { return Get(2); } }
        private byte Get(int i) { if (m_rgb == null) throw new InvalidOperationException("The color is not valid."); return m_rgb[i]; }
    }

    public class Element
    {
        internal readonly Dictionary<BuiltInParameter, Parameter> Parameters = new Dictionary<BuiltInParameter, Parameter>();
        internal ElementId TypeId = ElementId.InvalidElementId;
        internal Location LocationValue;
        // A model element is walked by CustomExporter as a box with these corners, in its own
        // coordinates (model coordinates, or symbol coordinates for a family instance).
        internal bool IsModelElement;
        internal XYZ BoxMin, BoxMax;
        internal ElementId MaterialId = ElementId.InvalidElementId;
        internal ElementOnPhaseStatus PhaseStatus = ElementOnPhaseStatus.New;

        internal Element(Document document, int id, string name)
        {
            Document = document; Id = new ElementId(id); Name = name; GroupId = ElementId.InvalidElementId;
        }

        public Document Document { get; }
        public ElementId Id { get; }
        public string Name { get; }
        public Category Category { get; internal set; }
        public ElementId GroupId { get; internal set; }
        public Location Location { get { return LocationValue; } }
        public ElementId GetTypeId() { return TypeId; }

        /// <summary>True when that view (of this element's document) hides the element.</summary>
        public bool IsHidden(View view) { return view != null && view.Document == Document && view.HiddenIds.Contains(Id.IntegerValue); }

        public bool HasPhases() { return IsModelElement; }

        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            if (!HasPhases()) throw new InvalidOperationException("The element has no phases.");
            if (!(Document.GetElement(phaseId) is Phase)) throw new ArgumentException("Not a phase id.", "phaseId");
            return PhaseStatus;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId) { Parameter p; return Parameters.TryGetValue(parameterId, out p) ? p : null; }

        /// <summary>The model-space box of a model element, null for other elements. The view is not used.</summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view) { return BoxMin == null ? null : BoundingBoxXYZ.Around(BoxMin, BoxMax, Transform.Identity); }

        public override string ToString() { return GetType().Name + " " + Id + " '" + Name + "'"; }
    }

    public class ElementType : Element { internal ElementType(Document d, int id, string name) : base(d, id, name) { } }
    public class Family : Element { internal Family(Document d, int id, string name) : base(d, id, name) { } }
    public class RevitLinkType : ElementType { internal RevitLinkType(Document d, int id, string name) : base(d, id, name) { } }
    internal class Phase : Element { internal Phase(Document d, int id, string name) : base(d, id, name) { } }

    public class FamilySymbol : ElementType
    {
        internal FamilySymbol(Document d, int id, string name, Family family) : base(d, id, name) { Family = family; }
        public Family Family { get; }
    }

    public class FamilyInstance : Element
    {
        internal Transform InstanceTransform;
        internal FamilyInstance(Document d, int id, FamilySymbol symbol) : base(d, id, symbol.Name) { Symbol = symbol; TypeId = symbol.Id; }
        public FamilySymbol Symbol { get; }
        public bool Mirrored { get; internal set; }
        /// <summary>
        /// The view argument is ignored, as in the base class, so this always gives the model-space
        /// box; in Revit, passing a view can give a box specific to that view.
        /// </summary>
        public override BoundingBoxXYZ get_BoundingBox(View view) { return BoundingBoxXYZ.Around(BoxMin, BoxMax, InstanceTransform); }
    }

    public class RevitLinkInstance : Element
    {
        internal Document LinkDocument;
        internal Transform LinkTransform;
        internal RevitLinkInstance(Document d, int id, string name, RevitLinkType type) : base(d, id, name) { TypeId = type.Id; }

        /// <summary>Union of the linked model elements' boxes, in host coordinates; null when there are none.</summary>
        public override BoundingBoxXYZ get_BoundingBox(View view)
        {
            // The view argument is also ignored here, and each linked element is asked for its box
            // with no view.
            BoundingBoxXYZ result = null;
            foreach (BoundingBoxXYZ b in LinkDocument.ModelElements.Select(e => e.get_BoundingBox(null)).Where(b => b != null))
                result = BoundingBoxXYZ.Union(result, BoundingBoxXYZ.Around(b.Min, b.Max, LinkTransform));
            return result;
        }
    }

    public class Material : Element
    {
        internal Material(Document d, int id, string name) : base(d, id, name) { Color = Color.Invalid(); AppearanceAssetId = ElementId.InvalidElementId; }
        public Color Color { get; internal set; }
        /// <summary>0 (opaque) .. 100 (fully transparent).</summary>
        public int Transparency { get; internal set; }
        public ElementId AppearanceAssetId { get; internal set; }
    }

    public class AppearanceAssetElement : Element
    {
        private readonly Asset m_asset;
        internal AppearanceAssetElement(Document d, int id, Asset asset) : base(d, id, asset.Name) { m_asset = asset; }
        public Asset GetRenderingAsset() { return m_asset; }
    }

    public class View : Element
    {
        internal readonly HashSet<int> HiddenIds = new HashSet<int>(), HiddenCategoryIds = new HashSet<int>();
        internal View(Document d, int id, string name, ViewType type) : base(d, id, name) { ViewType = type; }
        public ViewType ViewType { get; }
    }

    public class View3D : View { internal View3D(Document d, int id, string name) : base(d, id, name, ViewType.ThreeD) { } }

    public class PhaseFilter : Element
    {
        internal readonly Dictionary<ElementOnPhaseStatus, PhaseStatusPresentation> Presentation = new Dictionary<ElementOnPhaseStatus, PhaseStatusPresentation>();
        internal PhaseFilter(Document d, int id, string name) : base(d, id, name) { }
        public PhaseStatusPresentation GetPhaseStatusPresentation(ElementOnPhaseStatus status)
        {
            PhaseStatusPresentation p;
            return Presentation.TryGetValue(status, out p) ? p : PhaseStatusPresentation.ShowByCategory;
        }
    }

    public class BasePoint : Element
    {
        internal BasePoint(Document d, int id, string name, bool shared) : base(d, id, name) { IsShared = shared; }
        /// <summary>True for the survey point, false for the project base point.</summary>
        public bool IsShared { get; }
    }

    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }
        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        /// <summary>Radians.</summary>
        public double Angle { get; set; }
    }

    public class ProjectLocation : Element
    {
        internal ProjectPosition Position = new ProjectPosition(0, 0, 0, 0);
        internal ProjectLocation(Document d, int id, string name) : base(d, id, name) { }

        /// <summary>The stored position (that of the internal origin) moved by the point, rotated by Angle.</summary>
        public ProjectPosition get_ProjectPosition(XYZ point)
        {
            XYZ p = Transform.CreateRotation(XYZ.BasisZ, Position.Angle).OfPoint(point);
            return new ProjectPosition(Position.EastWest + p.X, Position.NorthSouth + p.Y, Position.Elevation + p.Z, Position.Angle);
        }
    }

    public class ElementSetIterator
    {
        private readonly List<Element> m_items;
        private int m_index = -1;
        internal ElementSetIterator(List<Element> items) { m_items = items; }
        public bool MoveNext() { return ++m_index < m_items.Count; }
        public object Current { get { return m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : throw new InvalidOperationException("The iterator is not on an element."); } }
    }

    public class ElementSet : IEnumerable
    {
        internal readonly List<Element> Items = new List<Element>();
        public ElementSet() { }
        public int Size { get { return Items.Count; } }
        public bool IsEmpty { get { return Items.Count == 0; } }
        public bool Insert(Element element) { if (element == null || Contains(element)) return false; Items.Add(element); return true; }
        /// <summary>Same document and same id.</summary>
        public bool Contains(Element element) { return element != null && Items.Any(e => e.Document == element.Document && e.Id == element.Id); }
        public ElementSetIterator ForwardIterator() { return new ElementSetIterator(Items); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>Only passed along (the add-in does not read it).</summary>
    public class CategorySet { public CategorySet() { } }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> m_elements;
        private bool m_filtered;

        /// <summary>Every element of the document.</summary>
        public FilteredElementCollector(Document document)
        {
            if (document == null) throw new ArgumentNullException("document");
            m_elements = document.AllElements;
        }

        /// <summary>The elements the view shows: the model elements of its document (hidden ones included).</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            if (!(document.GetElement(viewId) is View)) throw new ArgumentException("viewId is not a view of this document.", "viewId");
            m_elements = document.ModelElements;
        }

        public FilteredElementCollector OfClass(Type type) { return Filter(e => type.IsInstanceOfType(e)); }
        public FilteredElementCollector WhereElementIsNotElementType() { return Filter(e => !(e is ElementType)); }
        public IList<Element> ToElements() { return Evaluate(); }
        public IEnumerator<Element> GetEnumerator() { return Evaluate().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        private FilteredElementCollector Filter(Func<Element, bool> keep) { m_elements = m_elements.Where(keep); m_filtered = true; return this; }

        private List<Element> Evaluate()
        {
            // As in Revit, a collector must have a filter before it is read.
            if (!m_filtered) throw new InvalidOperationException("The collector does not have a filter applied.");
            return m_elements.ToList();
        }
    }

    public class Transaction
    {
        private readonly Document m_doc;
        private bool m_started;
        public Transaction(Document document) { if (document == null) throw new ArgumentNullException("document"); m_doc = document; }

        /// <summary>
        /// The name is accepted but never stored or used, and this returns nothing; in Revit, Start
        /// returns a TransactionStatus and the name is what the undo list shows.
        /// </summary>
        public void Start(string name)
        {
            if (m_started || m_doc.InTransaction) throw new InvalidOperationException("A transaction is already open on the document.");
            m_started = m_doc.InTransaction = true;
        }

        /// <summary>
        /// Commit likewise returns nothing here, where Revit returns a TransactionStatus; it only
        /// clears the open flag and records no changes.
        /// </summary>
        public void Commit()
        {
            if (!m_started) throw new InvalidOperationException("The transaction has not been started.");
            m_started = m_doc.InTransaction = false;
        }
    }

    public class Document
    {
        private readonly Dictionary<int, Element> m_byId = new Dictionary<int, Element>();
        private readonly int m_hash;
        internal readonly List<Element> AllElements = new List<Element>(), ModelElements = new List<Element>();
        internal readonly List<ElementId> SelectedIds = new List<ElementId>();
        internal bool InTransaction;

        internal Document(string sourcePath)
        {
            SourcePath = PathName = sourcePath;
            Settings = new Settings();
            // FNV-1a over the model file's path: the same value for this document on every run.
            uint h = 2166136261;
            foreach (char c in sourcePath) { h ^= c; h *= 16777619; }
            m_hash = (int)(h & 0x7fffffff);
        }

        /// <summary>Full path of the model file this document was read from.</summary>
        internal string SourcePath { get; }
        /// <summary>Empty when the document was never saved.</summary>
        public string PathName { get; internal set; }
        public View ActiveView { get; internal set; }
        public Settings Settings { get; }
        public ProjectLocation ActiveProjectLocation { get; internal set; }

        public Element GetElement(ElementId id) { Element e; return id != null && m_byId.TryGetValue(id.IntegerValue, out e) ? e : null; }

        internal T Add<T>(T element, bool model = false) where T : Element
        {
            if (m_byId.ContainsKey(element.Id.IntegerValue)) throw new ArgumentException("Duplicate element id " + element.Id);
            m_byId.Add(element.Id.IntegerValue, element);
            AllElements.Add(element);
            if (model) { element.IsModelElement = true; ModelElements.Add(element); }
            return element;
        }

        public override int GetHashCode() { return m_hash; }
    }
}
