/*
 * Drives the add-in's external command the way the host does, and checks the settings dialog
 * against stored preferences. Execute reads the add-in manifest next to the test assembly, loads
 * the class it names and runs it. Meanwhile a Windows Forms timer records and closes every window
 * that opens, so each test row can compare the recorded titles with localized keys. The dialog
 * test first writes preferences under a registry key, then builds the dialog over StandInExporter
 * and checks what it shows. It removes the key in a finally block. The class joins the "Native
 * file formats" collection, whose tests run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using TelriRo.Export.Revit;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace TelriRo.Tests
{
    [Collection("Native file formats")]
    public class CommandTests
    {
        /// <summary>
        /// Returns fixed values: StartExport does nothing and reports NothingDone, and GetVersion's
        /// string is the text the dialog test expects in versionLabel.
        /// </summary>
        private sealed class StandInExporter : ITelriRoExporter
        {
            public ExportResult StartExport(string path, ExportSettings exportData) { return ExportResult.NothingDone; }
            public string GetSceneName() { return "scene"; }
            public string GetVersion() { return "v9.8.7"; }
        }

        /// <summary>
        /// Runs the command as the host does, created from the class the manifest beside TelriRo.dll
        /// names, answering every window it opens by closing it; the
        /// titles of those windows are returned in order.
        /// </summary>
        private static Result Execute(string model, List<string> answered)
        {
            RevitApplication application = new RevitApplication();
            UIDocument active = null;
            // With no model the UIDocument stays null, so the command runs with no active
            // document; otherwise ExportRun writes the model text to a fresh temp folder and its
            // model.txt is opened as the active document.
            if (model != null)
            {
                ExportRun run = new ExportRun(model);
                active = new UIDocument(application.OpenDocumentFile(Path.Combine(run.Folder, "model.txt")));
            }
            // This is the Windows Forms timer, so Tick runs on the test thread only while a
            // message loop pumps, which is while the command shows a modal window; every 300 ms it
            // closes whatever is open.
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                // OpenForms is copied into a list first because closing a form removes it from
                // that collection, which would break the enumeration.
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    answered.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                string folder = Path.GetDirectoryName(new System.Uri(typeof(CommandTests).Assembly.CodeBase).LocalPath);
                // Single throws unless exactly one AddIn element has Type "Command"; its Assembly
                // and FullClassName elements then pick the DLL and the class, and GetType with
                // true throws if that class is missing.
                XElement addIn = XDocument.Load(Path.Combine(folder, "TelriRo.addin")).Root.Elements("AddIn").Single(element => (string)element.Attribute("Type") == "Command");
                Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
                IExternalCommand command = (IExternalCommand)System.Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));
                string message = string.Empty;
                return command.Execute(new ExternalCommandData(new UIApplication(application, active)), ref message, new ElementSet());
            }
            finally
            {
                // Stopping in finally keeps the timer from closing forms in later tests even when
                // the command throws.
                timer.Stop();
            }
        }

        /// <summary>
        /// Each row's model sets whether the document is saved and which view is active; the
        /// expected titles are Localize keys joined by '|', so the last row expects two windows, in
        /// that order, before the command reports Cancelled.
        /// </summary>
        [Theory]
        [InlineData(null, "DLG_OPEN_DOCUMENT_TITLE")]
        [InlineData("saved yes\nview floorplan\n", "DLG_OPEN_3DVIEW_TITLE")]
        [InlineData("saved no\nview 3d\n", "DLG_SAVE_DOCUMENT_TITLE|$this.Text")]
        public void ExecuteAnswersEachStateOfTheHostAndIsCancelled(string model, string windows)
        {
            List<string> answered = new List<string>();
            Assert.Equal(Result.Cancelled, Execute(model, answered));
            Assert.Equal(windows.Split('|').Select(ExportSettingsDialog.Localize), answered);
        }

        [Fact]
        public void DialogShowsLocalizedItemsVersionStoredPreferencesAndDummyRule()
        {
            // SetValue stores the ints as DWORD values and the float and bools as their string
            // text; the dialog reads these when built, so ExportContent 1 picks the second item,
            // Selection.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Telriro\RevitExporter"))
            {
                key.SetValue("ExportContent", 1);
                key.SetValue("ExportTextures", 2);
                key.SetValue("CollapseMode", 0);
                key.SetValue("ExportDetail", 0);
                key.SetValue("convertToDummy", true);
                key.SetValue("exportVegetation", false);
                key.SetValue("MinimalSize", 0.75f);
            }
            try
            {
                using (ExportSettingsDialog dialog = new ExportSettingsDialog(new StandInExporter()))
                {
                    Assert.Equal(new object[] { "Visible elements", "Selection" }, dialog.ExportContent.Items.Cast<object>());
                    Assert.Equal("Selection", dialog.ExportContent.SelectedItem);
                    Assert.Equal("Embed in the file", dialog.ExportTextures.SelectedItem);
                    Assert.Equal("By category", dialog.CollapseMode.SelectedItem);
                    Assert.Equal("Coarse", dialog.ExportDetail.SelectedItem);
                    Assert.Equal("v9.8.7", dialog.Controls.Find("versionLabel", true)[0].Text);
                    Assert.Equal("0.75", dialog.Controls.Find("MinimalSize", true)[0].Text);
                    Assert.False(((CheckBox)dialog.Controls.Find("exportVegetation", true)[0]).Checked);

                    CheckBox dummy = (CheckBox)dialog.Controls.Find("convertToDummy", true)[0];
                    ComboBox[] combos = { dialog.CollapseMode, dialog.ExportTextures, dialog.ExportDetail };
                    // With convertToDummy stored as true, the collapse, texture and detail combos
                    // start disabled and are enabled by unchecking it, while ExportContent stays
                    // enabled either way.
                    Assert.All(combos, c => Assert.False(c.Enabled));
                    dummy.Checked = false;
                    Assert.All(combos, c => Assert.True(c.Enabled));
                    Assert.True(dialog.ExportContent.Enabled);
                }
            }
            finally
            {
                // Deleting the whole key in finally leaves no preferences behind for later runs,
                // even after a failed assertion.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Telriro\RevitExporter");
            }
        }
    }
}
