using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.ShapeControls;

namespace CalvoRio.WinForms.Forms
{
    partial class About
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CalvoRio.WinForms.Controls.LabelEx _copyright;
        private CalvoRio.WinForms.Controls.LabelEx _appTitleAndVersion;
        private CalvoRio.WinForms.Controls.PictureBoxEx _logo;
        private CalvoRio.WinForms.ShapeControls.GroupPanel _licenseGroup;
        private CalvoRio.WinForms.Controls.TextBoxEx _licenseAgreement;
        CalvoRio.WinForms.ShapeControls.DonationButton _donationButton;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this._copyright = new LabelEx();
            this._appTitleAndVersion = new LabelEx();
            this._logo = new CalvoRio.WinForms.Controls.PictureBoxEx();
            this._licenseGroup = new GroupPanel();
            this._licenseAgreement = new TextBoxEx();
            this._donationButton = new CalvoRio.WinForms.ShapeControls.DonationButton();
            System.Windows.Forms.Panel logoPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label _allRightsReserved = new System.Windows.Forms.Label();
            CalvoRio.WinForms.Controls.WebLinkLabel webLinkLabel = new CalvoRio.WinForms.Controls.WebLinkLabel();
            CalvoRio.WinForms.ShapeControls.StandardButton checkForUpdatesButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
            logoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._logo)).BeginInit();
            this._licenseGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // logoPanel
            // 
            resources.ApplyResources(logoPanel, "logoPanel");
            logoPanel.BackColor = System.Drawing.Color.White;
            logoPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            logoPanel.CausesValidation = false;
            logoPanel.Controls.Add(_allRightsReserved);
            logoPanel.Controls.Add(this._copyright);
            logoPanel.Controls.Add(this._appTitleAndVersion);
            logoPanel.Controls.Add(this._logo);
            logoPanel.Name = "logoPanel";
            // 
            // _allRightsReserved
            // 
            _allRightsReserved.CausesValidation = false;
            resources.ApplyResources(_allRightsReserved, "_allRightsReserved");
            _allRightsReserved.Name = "_allRightsReserved";
            // 
            // _copyright
            // 
            resources.ApplyResources(this._copyright, "_copyright");
            this._copyright.Name = "_copyright";
            // 
            // _appTitleAndVersion
            // 
            resources.ApplyResources(this._appTitleAndVersion, "_appTitleAndVersion");
            this._appTitleAndVersion.Name = "_appTitleAndVersion";
            // 
            // _logo
            // 
            resources.ApplyResources(this._logo, "_logo");
            this._logo.Name = "_logo";
            this._logo.TabStop = false;
            // 
            // webLinkLabel
            // 
            resources.ApplyResources(webLinkLabel, "webLinkLabel");
            webLinkLabel.BackColor = System.Drawing.Color.Transparent;
            webLinkLabel.Name = "webLinkLabel";
            webLinkLabel.TabStop = true;
            webLinkLabel.Url = "vendor-site.example";
            // 
            // checkForUpdatesButton
            // 
            resources.ApplyResources(checkForUpdatesButton, "checkForUpdatesButton");
            checkForUpdatesButton.Name = "checkForUpdatesButton";
            checkForUpdatesButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.SoftwareUpdates;
            checkForUpdatesButton.Shape.TextOptions.Text = "Check Online for Software Updates...";
            checkForUpdatesButton.Click += new System.EventHandler(ShowSoftwareUpdate);
            // 
            // _licenseGroup
            // 
            this._licenseGroup.Controls.Add(this._licenseAgreement);
            resources.ApplyResources(this._licenseGroup, "_licenseGroup");
            this._licenseGroup.Name = "_licenseGroup";
            // 
            // _licenseAgreement
            // 
            resources.ApplyResources(this._licenseAgreement, "_licenseAgreement");
            this._licenseAgreement.BackColor = System.Drawing.Color.White;
            this._licenseAgreement.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._licenseAgreement.ForeColor = System.Drawing.Color.Black;
            this._licenseAgreement.Name = "_licenseAgreement";
            this._licenseAgreement.ReadOnly = true;
            this._licenseAgreement.ShortcutsEnabled = false;
            // 
            // _donationButton
            // 
            resources.ApplyResources(this._donationButton, "_donationButton");
            this._donationButton.Name = "_donationButton";
            // 
            // About
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._donationButton);
            this.Controls.Add(checkForUpdatesButton);
            this.Controls.Add(this._licenseGroup);
            this.Controls.Add(webLinkLabel);
            this.Controls.Add(logoPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "About";
            this.ShowCancelButton = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            logoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._logo)).EndInit();
            this._licenseGroup.ResumeLayout(false);
            this._licenseGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
