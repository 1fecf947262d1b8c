/*
 * Builds the update notice entirely in code: the constructor creates, places and sizes three
 * controls, takes every visible text from ExportSettingsDialog.Localize, and wires the link's
 * click to open the localized site address.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelriRo.Export.Revit {

	/// <summary>
	/// Small fixed dialog shown by the settings dialog when the update check answers another
	/// version: a line of text, a link to the site and an OK button. Texts come from the settings
	/// dialog's resources.
	/// </summary>
	public partial class NotifyUpdateForm : Form {

		public NotifyUpdateForm() {
			this.messageLabel = new Label();
			this.siteLinkLabel = new LinkLabel();
			this.okButton = new Button();
			// Layout is held off while the controls are configured, then ResumeLayout(false) and
			// PerformLayout lay the form out once.
			this.SuspendLayout();

			this.messageLabel.AutoSize = true;
			this.messageLabel.Location = new Point(12, 16);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Text = ExportSettingsDialog.Localize("NOTIFY_UPDATE_TEXT");

			this.siteLinkLabel.AutoSize = true;
			this.siteLinkLabel.Location = new Point(12, 44);
			this.siteLinkLabel.Name = "siteLinkLabel";
			// OK has tab index 0, so focus starts on it rather than on the link.
			this.siteLinkLabel.TabIndex = 1;
			this.siteLinkLabel.TabStop = true;
			this.siteLinkLabel.Text = ExportSettingsDialog.Localize("NOTIFY_UPDATE_LINK");
			this.siteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.siteLinkLabel_LinkClicked);

			// With this DialogResult, a click on OK closes a modally shown form and returns OK.
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(262, 76);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(86, 26);
			this.okButton.TabIndex = 0;
			this.okButton.Text = ExportSettingsDialog.Localize("NOTIFY_UPDATE_OK");

			this.AcceptButton = this.okButton;
			// OK is both accept and cancel button, so Enter and Esc each close the form with OK.
			this.CancelButton = this.okButton;
			this.ClientSize = new Size(360, 114);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.siteLinkLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotifyUpdateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = ExportSettingsDialog.Localize("NOTIFY_UPDATE_TITLE");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void siteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// The address is its own resource entry, separate from the link's text. Process.Start
			// hands the string to the shell, which opens it.
			System.Diagnostics.Process.Start(ExportSettingsDialog.Localize("NOTIFY_UPDATE_URL"));
		}

		private Label messageLabel;
		private LinkLabel siteLinkLabel;
		private Button okButton;
	}
}
