using CalvoRio.WinForms.Forms;

namespace CalvoRio.WinForms.ShapeControls
    {
    partial class GroupPanel
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._header = new LargeLabel();
            this.SuspendLayout();
            // 
            // _header
            // 
            this._header.Location = new System.Drawing.Point(0, 0);
            this._header.Name = "_header";
            this._header.Size = new System.Drawing.Size(320, 24);
            this._header.Text = null;
            this.Controls.Add(this._header);
            // 
            // GroupPanel
            // 
            this.Name = "GroupPanel";
            this.Size = new System.Drawing.Size(320, 192);
            this.ResumeLayout(false);

        }

        #endregion
        }
    }
