using System;
using System.Windows.Forms;
using System.Drawing;

namespace TelriRo.Export.Revit
{
	partial class ExportSettingsDialog
	{

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSettingsDialog));
			ExportButton = new System.Windows.Forms.Button();
            onlineHelpLinkLabel = new System.Windows.Forms.LinkLabel();
            logoPanel = new System.Windows.Forms.Panel();
            this.versionLabel = new System.Windows.Forms.Label();
			progressBar1 = new System.Windows.Forms.ProgressBar();
			ExportContent = new System.Windows.Forms.ComboBox();
			label4 = new System.Windows.Forms.Label();
			ExportTextures = new System.Windows.Forms.ComboBox();
			label1 = new System.Windows.Forms.Label();
			IncludeLinkedFiles = new System.Windows.Forms.CheckBox();
            convertToDummyCheckBox = new System.Windows.Forms.CheckBox();
			ExportDetail = new System.Windows.Forms.ComboBox();
			CollapseMode = new System.Windows.Forms.ComboBox();
			label6 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			minimalSizeTextBox = new System.Windows.Forms.TextBox();
			label8 = new System.Windows.Forms.Label();
			exportVegetationCheckBox = new System.Windows.Forms.CheckBox();
			this.linePanel01 = new System.Windows.Forms.Panel();
			bottomPanel = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			logoPanel.SuspendLayout();
			bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ExportButton
			// 
			resources.ApplyResources(ExportButton, "ExportButton");
			ExportButton.Name = "ExportButton";
			ExportButton.UseVisualStyleBackColor = true;
			ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// LogoPanel
			// 
			logoPanel.Controls.Add(this.versionLabel);
			logoPanel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(logoPanel, "LogoPanel");
			logoPanel.Name = "LogoPanel";
			// 
			// versionLabel
			// 
			resources.ApplyResources(this.versionLabel, "versionLabel");
			this.versionLabel.BackColor = System.Drawing.Color.Transparent;
			this.versionLabel.ForeColor = System.Drawing.Color.Black;
			this.versionLabel.Name = "versionLabel";
			// 
			// onlineHelplinkLabel
			// 
			resources.ApplyResources(onlineHelpLinkLabel, "onlineHelplinkLabel");
			onlineHelpLinkLabel.LinkColor = System.Drawing.Color.Black;
			onlineHelpLinkLabel.Name = "onlineHelplinkLabel";
			onlineHelpLinkLabel.TabStop = true;
			onlineHelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onlineHelpLinkLabel_LinkClicked);
            // 
            // progressBar1
            // 
            resources.ApplyResources(progressBar1, "ProgressBar");
			progressBar1.Name = "ProgressBar";
			progressBar1.Value = 90;
			// 
            // ExportContent
            // 
            ExportContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ExportContent.DropDownWidth = 160;
			ExportContent.FormattingEnabled = true;
			resources.ApplyResources(ExportContent, "ExportContent");
			ExportContent.Name = "ExportContent";
			// 
			// label4
			// 
			resources.ApplyResources(label4, "label4");
			label4.BackColor = System.Drawing.Color.Transparent;
			label4.Name = "label4";
			// 
			// ExportTextures
			// 
			ExportTextures.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ExportTextures.DropDownWidth = 160;
			ExportTextures.FormattingEnabled = true;
			resources.ApplyResources(ExportTextures, "ExportTextures");
			ExportTextures.Name = "ExportTextures";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.Name = "label1";
			// 
			// IncludeLinkedFiles
			// 
			resources.ApplyResources(IncludeLinkedFiles, "IncludeLinkedFiles");
			IncludeLinkedFiles.BackColor = System.Drawing.Color.Transparent;
			IncludeLinkedFiles.Checked = true;
			IncludeLinkedFiles.Name = "IncludeLinkedFiles";
			IncludeLinkedFiles.UseVisualStyleBackColor = false;
			// 
			// convertToDummyCheckBox
			// 
            resources.ApplyResources(convertToDummyCheckBox, "convertToDummy");
            convertToDummyCheckBox.BackColor = System.Drawing.Color.Transparent;
            convertToDummyCheckBox.Name = "convertToDummy";
            convertToDummyCheckBox.UseVisualStyleBackColor = false;
			convertToDummyCheckBox.CheckedChanged += new System.EventHandler(this.convertToDummyCheckBox_CheckedChanged);
			// 
			// ExportDetail
			// 
            ExportDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ExportDetail.DropDownWidth = 160;
			ExportDetail.FormattingEnabled = true;
			resources.ApplyResources(ExportDetail, "ExportDetail");
			ExportDetail.Name = "ExportDetail";
			// 
			// CollapseMode
			// 
            CollapseMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CollapseMode.DropDownWidth = 160;
			CollapseMode.FormattingEnabled = true;
			resources.ApplyResources(CollapseMode, "CollapseMode");
			CollapseMode.Name = "CollapseMode";
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.BackColor = System.Drawing.Color.Transparent;
			label6.Name = "label6";
			// 
			// label5
			// 
			label5.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			// 
			// label3
			// 
			label3.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
			// 
			// MinimalSize
			// 
			resources.ApplyResources(minimalSizeTextBox, "MinimalSize");
            minimalSizeTextBox.Name = "MinimalSize";
			minimalSizeTextBox.Text = "0.2";
			// 
			// label8
			// 
            resources.ApplyResources(label8, "label8");
			label8.BackColor = System.Drawing.Color.Transparent;
            label8.Name = "label8";
			// 
			// exportVegetation
			// 
            resources.ApplyResources(exportVegetationCheckBox, "exportVegetation");
            exportVegetationCheckBox.BackColor = System.Drawing.Color.Transparent;
            exportVegetationCheckBox.Name = "exportVegetation";
            exportVegetationCheckBox.UseVisualStyleBackColor = false;
            exportVegetationCheckBox.Checked = true;
			// 
			// linePanel01
			// 
			this.linePanel01.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.linePanel01, "LinePanel01");
			this.linePanel01.Name = "LinePanel01";
			// 
			// BottomPanel
			// 
			bottomPanel.BackColor = System.Drawing.Color.Black;
			bottomPanel.Controls.Add(this.linkLabel1);
			resources.ApplyResources(bottomPanel, "BottomPanel");
			bottomPanel.Name = "BottomPanel";
			// 
			// panel1
			// 
			panel1.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(panel1, "panel1");
			panel1.Name = "panel1";
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "telriRolinkLabel");
			this.linkLabel1.LinkColor = System.Drawing.Color.White;
			this.linkLabel1.Name = "telriRolinkLabel";
			this.linkLabel1.TabStop = true;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// ExportSettingsDialog
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label8);
			this.Controls.Add(onlineHelpLinkLabel);
			this.Controls.Add(ExportDetail);
			this.Controls.Add(this.convertToDummyCheckBox);
			this.Controls.Add(panel1);
			this.Controls.Add(bottomPanel);
			this.Controls.Add(this.linePanel01);
			this.Controls.Add(logoPanel);
			this.Controls.Add(this.exportVegetationCheckBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(CollapseMode);
			this.Controls.Add(label6);
			this.Controls.Add(minimalSizeTextBox);
			this.Controls.Add(label5);
			this.Controls.Add(IncludeLinkedFiles);
			this.Controls.Add(ExportTextures);
			this.Controls.Add(label1);
			this.Controls.Add(ExportContent);
			this.Controls.Add(progressBar1);
			this.Controls.Add(ExportButton);
			this.Controls.Add(label4);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportSettingsDialog";
			logoPanel.ResumeLayout(false);
			bottomPanel.ResumeLayout(false);
			bottomPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.Button ExportButton;
		private System.Windows.Forms.ProgressBar progressBar1;
		public System.Windows.Forms.ComboBox ExportContent;
		public System.Windows.Forms.ComboBox ExportTextures;
		private System.Windows.Forms.CheckBox IncludeLinkedFiles;
		private System.Windows.Forms.TextBox minimalSizeTextBox;
		public System.Windows.Forms.ComboBox CollapseMode;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.CheckBox exportVegetationCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private Panel logoPanel;
		private Panel linePanel01;
		private Panel bottomPanel;
		private Panel panel1;
		private System.Windows.Forms.CheckBox convertToDummyCheckBox;
        private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.LinkLabel onlineHelpLinkLabel;
		public System.Windows.Forms.ComboBox ExportDetail;
		private System.Windows.Forms.Label label8;
	}
}
