/*
 * Modal dialog that shows one Picture's image and notes and lets the user pick a different image
 * file. The two-argument constructor first runs the parameterless one through this(), so the
 * controls exist before it copies the picture's path and notes into them. FindPicture swaps only
 * the displayed location, using an OpenFileDialog borrowed from the caller. OnClosing copies the
 * displayed location and the notes text back into the bound Picture when the result is OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Properties;
using CalvoRio.Core;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.ShapeControls;

namespace CalvoRio.Aviation.BuildLog.Forms
{
    // ReSharper disable once UnusedType.Global
    internal class PictureDetail : ModalForm
    {
        // ReSharper disable once NotAccessedField.Local
        private IContainer components;
        /// <summary>
        /// Holds the pending file path in ImageLocation. OnClosing reads this value, not the
        /// Picture's FilePath.
        /// </summary>
        private PictureBoxEx _picture;
        /// <summary>
        /// MaxLength 65000 caps how much text can be typed, so it caps what OnClosing can write
        /// into the notes.
        /// </summary>
        private TextBoxEx _notes;

        public PictureDetail()
        {
            // Must run before the run-mode block, because MinimumSize copies the Size that
            // InitializeComponent sets.
            InitializeComponent();

            // Run-time setup is skipped in the designer, where no log or shortcuts exist.
            if (Constants.IsRunMode)
            {
                // The designed size becomes the smallest size, so resizing cannot crowd the
                // anchored controls.
                MinimumSize = Size;
                // The sender and event args are ignored by FindPicture, so this shortcut acts the
                // same as a click.
                AddKeyboardShortcut(Keys.F | Keys.Alt, () => FindPicture(this, EventArgs.Empty));
            }
        }

        /// <summary>
        /// Binds the dialog to the picture being edited. The picture itself changes only when the
        /// dialog closes with OK.
        /// </summary>
        public PictureDetail(Picture picture, OpenFileDialog openFileDialog) : this()
        {
            // Only this constructor sets the two get-only properties, and both FindPicture and an
            // OK close dereference them.
            Picture = picture;
            OpenFileDialog = openFileDialog;
            // Loading by location lets an unreadable or missing file show the ErrorImage rather
            // than throw here.
            _picture.ImageLocation = picture.FilePath;
            _notes.Text = picture.Notes;
        }

        /// <summary>
        /// Used by both the button and Alt+F. Only the shown image changes here; the picture's
        /// FilePath is set on OK close.
        /// </summary>
        private void FindPicture(object sender, EventArgs e)
        {
            // The dialog is shared with the caller, so its Multiselect setting is saved and
            // restored afterwards.
            var multi = OpenFileDialog.Multiselect;
            // With a single selection, FileName holds exactly one path.
            OpenFileDialog.Multiselect = false;

            if (OpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // On cancel the previous location stays, so an OK close writes back whatever was
                // shown before.
                _picture.ImageLocation = OpenFileDialog.FileName;
            }

            // Restored on both OK and cancel, so the caller's setting is kept.
            OpenFileDialog.Multiselect = multi;
        }

        /// <summary>
        /// Owned by the caller. Dispose here releases only components, not this dialog.
        /// </summary>
        private OpenFileDialog OpenFileDialog { get; }
        private Picture Picture { get; }

        /// <summary>
        /// Writes the edits back only on OK. Any other close leaves the picture as it was.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // If no new file was chosen, this writes back the path loaded in the constructor.
                Picture.FilePath = _picture.ImageLocation;
                // GetText may turn an empty box into null, which the encoded notes store as no
                // bytes.
                Picture.Notes = GetText(_notes);
            }

            // Runs on every path, so base closing behaviour happens whether or not edits were
            // copied.
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes components only when disposing and when it is non-null. The base call then
            // releases the form's controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PictureDetail));
            this._notes = new CalvoRio.WinForms.Controls.TextBoxEx();
            this._picture = new CalvoRio.WinForms.Controls.PictureBoxEx();
            this.aboutButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
            this.columnHeader34 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader35 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader36 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader37 = new System.Windows.Forms.ColumnHeader();
            this.openLogButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
            this.noFileLabel = new CalvoRio.WinForms.Controls.LabelEx();
            this.leftArrow = new CalvoRio.WinForms.Controls.PictureBoxEx();
            this.columnHeader38 = new System.Windows.Forms.ColumnHeader();
            this.findPictureButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
            this.notesGroup = new CalvoRio.WinForms.ShapeControls.GroupPanel();
            ((System.ComponentModel.ISupportInitialize)(this.leftArrow)).BeginInit();
            this.notesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picture)).BeginInit();
            this.SuspendLayout();
            // 
            // aboutButton
            // 
            this.aboutButton.Location = new System.Drawing.Point(0, 0);
            this.aboutButton.Name = "aboutButton";
            this.aboutButton.Size = new System.Drawing.Size(100, 100);
            // 
            // openLogButton
            // 
            this.openLogButton.Location = new System.Drawing.Point(0, 0);
            this.openLogButton.Name = "openLogButton";
            this.openLogButton.Size = new System.Drawing.Size(100, 100);
            // 
            // noFileLabel
            // 
            this.noFileLabel.Location = new System.Drawing.Point(0, 0);
            this.noFileLabel.Name = "noFileLabel";
            this.noFileLabel.Size = new System.Drawing.Size(100, 23);
            // 
            // leftArrow
            // 
            this.leftArrow.Location = new System.Drawing.Point(0, 0);
            this.leftArrow.Name = "leftArrow";
            this.leftArrow.Size = new System.Drawing.Size(100, 50);
            this.leftArrow.TabIndex = 0;
            this.leftArrow.TabStop = false;
            // 
            // findPictureButton
            // 
            this.findPictureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.findPictureButton.Location = new System.Drawing.Point(12, 501);
            this.findPictureButton.Name = "findPictureButton";
            this.findPictureButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.AviationInfoPNG16;
            this.findPictureButton.Shape.TextOptions.AllowHotKeys = true;
            this.findPictureButton.Shape.TextOptions.Text = "&Find or Replace Picture...";
            this.findPictureButton.Size = new System.Drawing.Size(432, 28);
            this.findPictureButton.Click += new System.EventHandler(this.FindPicture);
            // 
            // notesGroup
            // 
            this.notesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.notesGroup.Controls.Add(this._notes);
            this.notesGroup.Location = new System.Drawing.Point(12, 300);
            this.notesGroup.Name = "notesGroup";
            this.notesGroup.Shape.FillOptions.FillType = CalvoRio.Drawing.FillTypes.Linear;
            this.notesGroup.Shape.FillOptions.PrimaryColor = System.Drawing.Color.White;
            this.notesGroup.Shape.FillOptions.SecondaryColor = System.Drawing.Color.Black;
            this.notesGroup.Size = new System.Drawing.Size(661, 184);
            this.notesGroup.TabIndex = 0;
            this.notesGroup.Text = "Notes/Description";
            // 
            // _notes
            // 
            this._notes.AcceptsReturn = true;
            this._notes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._notes.BackColor = System.Drawing.Color.White;
            this._notes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._notes.ForeColor = System.Drawing.Color.Black;
            this._notes.Location = new System.Drawing.Point(1, 24);
            this._notes.MaxLength = 65000;
            this._notes.Multiline = true;
            this._notes.Name = "_notes";
            this._notes.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._notes.Size = new System.Drawing.Size(659, 159);
            this._notes.TabIndex = 0;
            // 
            // _picture
            // 
            this._picture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._picture.ErrorImage = global::CalvoRio.Aviation.BuildLog.Properties.Resources.ImageMissing;
            this._picture.InitialImage = global::CalvoRio.Aviation.BuildLog.Properties.Resources.ImageMissing;
            this._picture.Location = new System.Drawing.Point(12, 13);
            this._picture.Name = "_picture";
            this._picture.Size = new System.Drawing.Size(661, 281);
            this._picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._picture.TabIndex = 0;
            this._picture.TabStop = false;
            // 
            // PictureDetail
            // 
            this.ClientSize = new System.Drawing.Size(684, 541);
            this.Controls.Add(this.notesGroup);
            this.Controls.Add(this.findPictureButton);
            this.Controls.Add(this._picture);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PictureDetail";
            this.Text = "Picture Details";
            ((System.ComponentModel.ISupportInitialize)(this.leftArrow)).EndInit();
            this.notesGroup.ResumeLayout(false);
            this.notesGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picture)).EndInit();
            this.ResumeLayout(false);

        }

        #region ignored

#pragma warning disable 169
        private StandardButton aboutButton;
        private ColumnHeader columnHeader34;
        private ColumnHeader columnHeader35;
        private ColumnHeader columnHeader36;
        private ColumnHeader columnHeader37;
        private StandardButton openLogButton;
        private LabelEx noFileLabel;
        private PictureBoxEx leftArrow;
        private ColumnHeader columnHeader38;
        /// <summary>
        /// Its Click is wired to FindPicture in InitializeComponent.
        /// </summary>
        private StandardButton findPictureButton;
        /// <summary>
        /// Hosts _notes and is anchored to the bottom, so the notes area stays below the stretching
        /// picture.
        /// </summary>
        private GroupPanel notesGroup;
#pragma warning restore 169

        #endregion
    }
}
