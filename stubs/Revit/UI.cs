// Stand-in for the Revit API (host): the UI side (Autodesk.Revit.UI, .UI.Selection) and the
// command attributes (Autodesk.Revit.Attributes). Written for this repository from the add-in's
// calls; the public constructors are what a host uses to run a command.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }

    public class UIApplication
    {
        /// <summary>activeUIDocument may be null: no document is open.</summary>
        public UIApplication(ApplicationServices.Application application, UIDocument activeUIDocument)
        {
            if (application == null) throw new ArgumentNullException("application");
            Application = application;
            ActiveUIDocument = activeUIDocument;
        }
        public ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            if (document == null) throw new ArgumentNullException("document");
            Document = document;
            Selection = new Selection.Selection(document);
        }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            if (application == null) throw new ArgumentNullException("application");
            Application = application;
        }
        public UIApplication Application { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private readonly Document m_document;
        internal Selection(Document document) { m_document = document; }

        /// <summary>The document's selected elements (its `select` lines), as a new set each time.</summary>
        public SelElementSet Elements
        {
            get
            {
                SelElementSet set = new SelElementSet();
                foreach (ElementId id in m_document.SelectedIds) set.Insert(m_document.GetElement(id));
                return set;
            }
        }
    }

    public class SelElementSet : ElementSet { internal SelElementSet() { } }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }

    public enum RegenerationOption { Automatic, Manual }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}
