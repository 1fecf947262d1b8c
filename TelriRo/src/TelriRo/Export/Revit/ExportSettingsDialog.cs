/*
 * Collects export options, restores them from a per-user registry key when the dialog is built,
 * writes them back when Export is pressed, then asks for a target file and passes that path plus
 * an ExportSettings object to the exporter. The constructor fills the combo boxes with localized
 * entries, reapplies a chosen culture to the top-level controls, shows the exporter version and
 * compares it with a remote version string fetched once per process. On Export, a worker thread
 * pauses briefly and then uses Invoke to run RunExport on the UI thread. UpdateProgress routes
 * progress values the same way, and ShowExportResult re-enables the button when the export
 * finishes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;


namespace TelriRo.Export.Revit {

	public partial class ExportSettingsDialog : Form {


        /// <summary>
        /// Constructor for main windows dialog
        /// </summary>
        /// <param name="exporter">Revit COM Implementation</param>
        public ExportSettingsDialog(ITelriRoExporter exporter){
            // InitializeComponent has to run first, because the combo boxes filled below are
            // created there.
            InitializeComponent();

            if (!this.DesignMode) {
                // The order of the entries matters: the restored SelectedIndex values and the enum
                // casts in ExportButton_Click both index into these lists.
                this.ExportDetail.Items.AddRange(new object[] {
                    Localize("ExportDetail.Items"),
                    Localize("ExportDetail.Items1")});

                // 
                // ExportContent
                // 
                this.ExportContent.Items.AddRange(new object[] {
                    Localize("ExportContent.Items"),
                    Localize("ExportContent.Items1")});
                // 
                // ExportTextures
                // 
                this.ExportTextures.Items.AddRange(new object[] {
                    Localize("ExportTextures.Items"),
                    Localize("ExportTextures.Items1"),
                    Localize("ExportTextures.Items2")});

                this.CollapseMode.Items.AddRange(new object[] {
                    Localize("CollapseMode.Items"),
                    Localize("CollapseMode.Items1"),
                    Localize("CollapseMode.Items2")});
            }

            // Localize each label
            foreach (Control control in this.Controls) {
                // Only direct children of the form are visited, so controls inside panels, such as
                // versionLabel and linkLabel1, keep the culture applied by InitializeComponent.
                // When language is empty, nothing is reapplied.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportSettingsDialog));
                if (language != string.Empty){resources.ApplyResources(control, control.Name,
                        new System.Globalization.CultureInfo(language));}
            }

            this.exporter = exporter;

            try {
                // If anything in this try block throws, the remaining steps are skipped and the
                // designer defaults stay, including the visible progress bar at 90.
                this.versionLabel.Text = this.exporter.GetVersion();

                // load registry settings

                object readRegString;

                // Check for plugin update
                string version = CheckForUpdate("http://plugin.vendor.example/revit/version.php");
                // An empty string means the version fetch failed or returned nothing. Any other
                // text that is not exactly equal to the exporter's version opens the update notice
                // modally before the dialog appears.
                if (version != string.Empty) {
                    if (version.CompareTo(this.exporter.GetVersion()) != 0) {
                        NotifyUpdateForm notifyUpdateForm = new NotifyUpdateForm();
                        notifyUpdateForm.ShowDialog(this);
                    }
                }

                // The designer sets the bar to 90, so it is reset and hidden until an export
                // starts.
                this.progressBar1.Value = 0;
                this.progressBar1.Visible = false;

                // set default value for the preference
                RegistryKey settingsK = Registry.CurrentUser.CreateSubKey(@"Software\Telriro\RevitExporter");

                int exportContentIndex;
                // CreateSubKey opens the key or creates it if missing, so on first use every
                // GetValue returns its default. ExportContent starts at 0, and the three combo
                // boxes below start at index 1.
                exportContentIndex = (int)settingsK.GetValue("ExportContent", 0);
                ExportContent.SelectedIndex = exportContentIndex;


                ExportTextures.SelectedIndex = (int)settingsK.GetValue("ExportTextures", 1);
                CollapseMode.SelectedIndex = (int)settingsK.GetValue("CollapseMode", 1);
                ExportDetail.SelectedIndex = (int)settingsK.GetValue("ExportDetail", 1);

                // SetValue stores a bool as the text "True" or "False", which Convert.ToBoolean
                // reads back. A missing value keeps the designer's checkbox state.
                readRegString = settingsK.GetValue("convertToDummy");
                if (readRegString != null) {
                    this.convertToDummyCheckBox.Checked = Convert.ToBoolean(readRegString);
                }

                // Setting Checked above only raises CheckedChanged when the value changes, so
                // CollapseMode is synced explicitly here.
                this.CollapseMode.Enabled = !this.convertToDummyCheckBox.Checked;

                readRegString = settingsK.GetValue("IncludeLinkedFiles");
                if (readRegString != null) {
                    this.IncludeLinkedFiles.Checked = Convert.ToBoolean(readRegString);
                }
                
                readRegString = settingsK.GetValue("exportVegetation");
                if (readRegString != null) {
                    this.exportVegetationCheckBox.Checked = Convert.ToBoolean(readRegString);
                }

                readRegString = settingsK.GetValue("MinimalSize");
                if (readRegString != null) {
                    // The float stored by ExportButton_Click comes back as text, is parsed to a
                    // float, and is then turned back into text by concatenating it with an empty
                    // string.
                    this.minimalSizeTextBox.Text = Convert.ToSingle(readRegString) + "";
                }

                settingsK.Close();
            } catch (Exception e) {
            }
        }

        internal string GetOutputPath() {
            return selectedFile;
        }

        internal void SetOutputPath(string value) {
            selectedFile = value;
        }

        /// <summary>
        /// The result is cached in the static latestVersion, so only calls made while the cache is
        /// empty reach the network. A timeout of 1000 ms, a WebException or a non-OK status leaves
        /// the cache empty, so the next call tries again.
        /// </summary>
        public static string CheckForUpdate(string url) {
            if (latestVersion == string.Empty) {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = 1000;

                try {
                    if (request != null) {
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                            if (response.StatusCode == HttpStatusCode.OK) {
                                using (Stream stream = response.GetResponseStream()) {
                                    StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
                                    // The whole response body, decoded as UTF-8, becomes the
                                    // version string.
                                    latestVersion = reader.ReadToEnd();


                                }
                            }
                        }
                    }
                } catch (WebException e) {
                    // WE DONT HAVE AN INTERNET CONNECTION OR THE URL IS NOT REACHABLE
                }
            }

            return latestVersion;
        }

        /// <summary>
        /// Switches the thread's UI culture to language so that ResourceManager resolves the key in
        /// that culture, then restores the previous culture. Returns an empty string if an
        /// exception is thrown.
        /// </summary>
        internal static string Localize(string key) {
            try {
                System.Globalization.CultureInfo prevCulture = Thread.CurrentThread.CurrentUICulture;
	                if (language != string.Empty)
	                {
		                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
	                }

                System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(ExportSettingsDialog));
                string text = manager.GetString(key);
                Thread.CurrentThread.CurrentUICulture = prevCulture;
                return text;
            } catch (Exception ex) {
            }
            return string.Empty;
        }

        private void onlineHelpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// The help address is a resource string, so it can differ per language.
			System.Diagnostics.Process.Start(Localize("help"))
			;
		}
		
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			System.Diagnostics.Process.Start("http://vendor.example/");
		}

        private void convertToDummyCheckBox_CheckedChanged(object sender, EventArgs e) {
			// Dummy conversion disables the three combo boxes whose settings it replaces.
			CollapseMode.Enabled = !this.convertToDummyCheckBox.Checked;
			ExportTextures.Enabled = !this.convertToDummyCheckBox.Checked;
			ExportDetail.Enabled = !this.convertToDummyCheckBox.Checked;
        }

        private void ExportButton_Click(object sender, EventArgs e) {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            exportSettings = new ExportSettings();
            try {

                // Opens the key for writing. The constructor has already created it, so it exists
                // at this point.
                RegistryKey settingsK = Registry.CurrentUser.OpenSubKey(@"Software\Telriro\RevitExporter", true);
                exportSettings.CollapseMode = (ExportSettings.CollapseStrategy)CollapseMode.SelectedIndex;

                float f;
                // The invariant culture is tried first, so "0.2" parses; otherwise the current
                // culture is tried, so "0,2" parses under a comma-decimal culture. If both fail,
                // MinimalSize is neither set nor saved.
                if (float.TryParse(minimalSizeTextBox.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)
                    || float.TryParse(minimalSizeTextBox.Text, out f)
                    ) {
                    exportSettings.MinimalSize = f;
                    settingsK.SetValue("MinimalSize", exportSettings.MinimalSize);
                }

                exportSettings.ExportContent = (ExportSettings.ExportContentKind)ExportContent.SelectedIndex;
                settingsK.SetValue("ExportContent", ExportContent.SelectedIndex);
                exportSettings.ExportTextures = (ExportSettings.TextureExportKind)ExportTextures.SelectedIndex;
                settingsK.SetValue("ExportTextures", ExportTextures.SelectedIndex);
                exportSettings.ExportDetail = (ExportSettings.DetailLevel)ExportDetail.SelectedIndex;

                exportSettings.ConvertToDummy = this.convertToDummyCheckBox.Checked;
                settingsK.SetValue("convertToDummy", exportSettings.ConvertToDummy);

                exportSettings.SetIncludeLinkedFiles(this.IncludeLinkedFiles.Checked);
                settingsK.SetValue("IncludeLinkedFiles", exportSettings.GetIncludeLinkedFiles());
                exportSettings.SetExportVegetation(this.exportVegetationCheckBox.Checked);
                settingsK.SetValue("exportVegetation", exportSettings.GetExportVegetation());
                // A disabled CollapseMode means dummy conversion is on, so the strategy is forced
                // to Application. The registry still stores the visible index at 479.
                if (!this.CollapseMode.Enabled) {
                    exportSettings.CollapseMode = ExportSettings.CollapseStrategy.Application;
                }

                settingsK.SetValue("ExportDetail", this.ExportDetail.SelectedIndex);
                settingsK.SetValue("CollapseMode", this.CollapseMode.SelectedIndex);

                settingsK.Close();
            }
            catch (Exception) {

            }
            selectedFile = string.Empty;

            // This plain filter stays in place if the localized lookups below throw.
            saveFileDialog.Filter = "Telriro file|*.fbx";
            try {
                saveFileDialog.FileName = this.exporter.GetSceneName();
                saveFileDialog.Title = Localize("DLG_SAVEFILE_TITLE");
                saveFileDialog.Filter = Localize("DLG_SAVEFILE_FILTER");
            } catch (Exception) { }


            DialogResult dialogResult = saveFileDialog.ShowDialog();

            // FileName is read even when the dialog is cancelled. Only OK with a non-empty path
            // starts an export.
            this.selectedFile = saveFileDialog.FileName;
            if (dialogResult == DialogResult.OK)

            {
                if (selectedFile != string.Empty) {
                    this.ExportButton.Enabled = false;
                    this.progressBar1.Visible = true;

                    // The worker thread only waits and then calls back into the UI thread, so
                    // StartExport itself runs on the UI thread.
                    this.exportThread = new Thread(new ThreadStart(WaitAndExport));
                    this.exportThread.Start();
                }
            }
        }

        private void WaitAndExport() {
            // The 100 ms pause lets the UI thread return from the click handler and paint the
            // disabled button and the visible progress bar before the export blocks it.
            Thread.Sleep(100);
            this.Invoke(new Action(RunExport));
        }

        /// <summary>
        /// Only AllDone sets DialogResult to OK, which closes the modal dialog. Any other result
        /// shows a message and leaves the dialog open, with Export enabled again so the user can
        /// retry.
        /// </summary>
        private void ShowExportResult(ExportResult result) {
            this.ExportButton.Enabled = true;
            this.progressBar1.Visible = false;
            if (result == ExportResult.AllDone) {
                MessageBox.Show(this, Localize("DLG_RESULTS_SUCCESS"), Localize("DLG_RESULTS_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            } else if (result == ExportResult.NothingDone) {
                MessageBox.Show(Localize("DLG_RESULTS_NOTHING"), Localize("DLG_RESULTS_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            } else {
                MessageBox.Show(Localize("DLG_RESULTS_ERROR"), Localize("DLG_RESULTS_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        internal void UpdateProgress(int i) {
            ProgressUpdater progressUpdater = new ProgressUpdater();
            progressUpdater.value = i;
            progressUpdater.owner = this;
            // Called while RunExport holds the UI thread. Invoke from that same thread runs Apply
            // right away, so the bar updates during the export.
            this.Invoke(new Action(progressUpdater.Apply));
        }

        private void RunExport() {
            ExportResult result;
            result = exporter.StartExport(selectedFile, exportSettings);
            ShowExportResult(result);
        }

        /// <summary>
        /// Language ISO code. When empty, the native Revit language is chosen
        /// </summary>
        internal static string language = string.Empty;

        /// <summary>
        /// Static, so one fetched version is shared by every instance of the dialog.
        /// </summary>
        private static string latestVersion = string.Empty;
        private string selectedFile = string.Empty;

        private Thread exportThread;
        ExportSettings exportSettings;
        private ITelriRoExporter exporter;

        /// <summary>
        /// Carries the owner dialog and the target value into the delegate that Invoke runs.
        /// </summary>
        private sealed class ProgressUpdater {
            public ExportSettingsDialog owner;
            public int value;

            public void Apply() {
                // Skips repaint when the value has not changed, and ignores values above 100, the
                // bar's maximum by default.
                if (owner.progressBar1.Value == value || value > 100) {
                    return;
                }
                owner.progressBar1.Value = value;
                owner.Invalidate();
                // Refresh paints immediately, because the UI thread stays busy exporting and would
                // not process queued paint messages until it finished.
                owner.Refresh();
            }
        }
    }
}
