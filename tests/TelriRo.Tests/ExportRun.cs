using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TelriRo.Export.Revit;

namespace TelriRo.Tests
{
    /// <summary>
    /// A model written into a new folder and exported from there. It stands where Execute stands:
    /// it sets what Execute sets, opens the dialog's window and calls the public StartExport.
    /// </summary>
    internal sealed class ExportRun
    {
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "telriro-" + Guid.NewGuid().ToString("N"));
        internal string Scene;
        internal Document Doc;

        internal ExportRun(string model)
        {
            Directory.CreateDirectory(Folder);
            System.IO.File.WriteAllText(Path.Combine(Folder, "model.txt"), model);
        }

        internal string File(string name, int bytes = 0)
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        internal ExportResult Export(ExportSettings settings)
        {
            string output = Path.Combine(Folder, "out", "scene.fbx");
            Directory.CreateDirectory(Path.GetDirectoryName(output));
            ExportResult result = Open().StartExport(output, settings);
            Scene = System.IO.File.Exists(output) ? System.IO.File.ReadAllText(output) : null;
            return result;
        }

        /// <summary>
        /// What Execute sets before the dialog starts an export; the dialog's window is opened so
        /// that progress can be shown in it.
        /// </summary>
        internal TelriroExporter Open()
        {
            Application application = new Application();
            Doc = application.OpenDocumentFile(Path.Combine(Folder, "model.txt"));
            TelriroExporter exporter = new TelriroExporter();
            Set(exporter, "m_application", application);
            Set(exporter, "m_uidoc", new UIDocument(Doc));
            Set(exporter, "m_doc", Doc);
            ExportSettingsDialog dialog = new ExportSettingsDialog(exporter);
            IntPtr handle = dialog.Handle;
            Set(exporter, "m_exportDialog", dialog);
            return exporter;
        }

        internal static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
