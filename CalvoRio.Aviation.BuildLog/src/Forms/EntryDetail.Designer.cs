namespace CalvoRio.Aviation.BuildLog.Forms
{
	partial class EntryDetail
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			CalvoRio.WinForms.ShapeControls.LargeLabel componentLabel;
			CalvoRio.WinForms.ShapeControls.LargeLabel startLabel;
			CalvoRio.WinForms.ShapeControls.LargeLabel stopLabel;
			CalvoRio.WinForms.ShapeControls.StandardButton startTimeButton;
			CalvoRio.WinForms.ShapeControls.StandardButton stopTimeButton;
			CalvoRio.WinForms.ShapeControls.StandardButton addPictureButton;
			CalvoRio.WinForms.ShapeControls.LargeLabel breakLabel;
			CalvoRio.WinForms.ShapeControls.GroupPanel notesGroup;
			CalvoRio.WinForms.ShapeControls.GroupPanel picturesGroup;
			CalvoRio.Core.Strings.Validator validator1 = new CalvoRio.Core.Strings.Validator();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryDetail));
			this._notes = new CalvoRio.WinForms.Controls.TextBoxEx();
			this._pictures = new System.Windows.Forms.FlowLayoutPanel();
			this._editPictureButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._deletePictureButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._breakButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._components = new CalvoRio.WinForms.Controls.ComboBoxEx();
			this._startDate = new CalvoRio.WinForms.Controls.DateTimePickerEx();
			this._startTime = new CalvoRio.WinForms.Controls.DateTimePickerEx();
			this._stopTime = new CalvoRio.WinForms.Controls.DateTimePickerEx();
			this._stopDate = new CalvoRio.WinForms.Controls.DateTimePickerEx();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._breakMinutes = new CalvoRio.WinForms.Controls.NumericTextBox();
			componentLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
			startLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
			stopLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
			startTimeButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			stopTimeButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			addPictureButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			breakLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
			notesGroup = new CalvoRio.WinForms.ShapeControls.GroupPanel();
			picturesGroup = new CalvoRio.WinForms.ShapeControls.GroupPanel();
			notesGroup.SuspendLayout();
			picturesGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// componentLabel
			// 
			componentLabel.Location = new System.Drawing.Point(12, 12);
			componentLabel.Name = "componentLabel";
			componentLabel.Shape.TextOptions.Text = "Component / Section Name";
			componentLabel.Size = new System.Drawing.Size(190, 22);
			// 
			// startLabel
			// 
			startLabel.Location = new System.Drawing.Point(12, 39);
			startLabel.Name = "startLabel";
			startLabel.Shape.TextOptions.Text = "Start Date / Time";
			startLabel.Size = new System.Drawing.Size(190, 22);
			// 
			// stopLabel
			// 
			stopLabel.Location = new System.Drawing.Point(12, 93);
			stopLabel.Name = "stopLabel";
			stopLabel.Shape.TextOptions.Text = "Stop Date / Time";
			stopLabel.Size = new System.Drawing.Size(190, 22);
			// 
			// startTimeButton
			// 
			startTimeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			startTimeButton.Location = new System.Drawing.Point(430, 39);
			startTimeButton.Name = "startTimeButton";
			startTimeButton.Shape.TextOptions.AllowHotKeys = true;
			startTimeButton.Shape.TextOptions.Text = "Set to &Current Date and Time";
			startTimeButton.Size = new System.Drawing.Size(243, 22);
			startTimeButton.TabIndex = 3;
			startTimeButton.TabStop = false;
			startTimeButton.Click += new System.EventHandler(this.SetStartTime);
			// 
			// stopTimeButton
			// 
			stopTimeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			stopTimeButton.Location = new System.Drawing.Point(430, 93);
			stopTimeButton.Name = "stopTimeButton";
			stopTimeButton.Shape.TextOptions.AllowHotKeys = true;
			stopTimeButton.Shape.TextOptions.Text = "Set to Current Date and &Time";
			stopTimeButton.Size = new System.Drawing.Size(243, 22);
			stopTimeButton.TabIndex = 8;
			stopTimeButton.TabStop = false;
			stopTimeButton.Click += new System.EventHandler(this.SetStopTime);
			// 
			// addPictureButton
			// 
			addPictureButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			addPictureButton.Location = new System.Drawing.Point(8, 30);
			addPictureButton.Name = "addPictureButton";
			addPictureButton.Shape.ImageOptions.OffsetX = 6;
			addPictureButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Add;
			addPictureButton.Shape.TextOptions.AllowHotKeys = true;
			addPictureButton.Shape.TextOptions.OffsetX = 10;
			addPictureButton.Shape.TextOptions.Text = "&Add New Picture...";
			addPictureButton.Size = new System.Drawing.Size(328, 26);
			addPictureButton.TabIndex = 0;
			addPictureButton.TabStop = false;
			addPictureButton.Click += new System.EventHandler(this.AddPictures);
			// 
			// breakLabel
			// 
			breakLabel.Location = new System.Drawing.Point(12, 66);
			breakLabel.Name = "breakLabel";
			breakLabel.Shape.TextOptions.Text = "Total Break Time (Minutes)";
			breakLabel.Size = new System.Drawing.Size(190, 22);
			// 
			// notesGroup
			// 
			notesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			notesGroup.Controls.Add(this._notes);
			notesGroup.Location = new System.Drawing.Point(12, 120);
			notesGroup.Name = "notesGroup";
			notesGroup.Shape.FillOptions.FillType = CalvoRio.Drawing.FillTypes.Gradient;
			notesGroup.Shape.FillOptions.PrimaryColor = System.Drawing.Color.White;
			notesGroup.Shape.FillOptions.SecondaryColor = System.Drawing.Color.Black;
			notesGroup.Size = new System.Drawing.Size(661, 184);
			notesGroup.TabIndex = 6;
			notesGroup.Text = "Notes/Description";
			// 
			// _notes
			// 
			this._notes.AcceptsReturn = true;
			this._notes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
			// picturesGroup
			// 
			picturesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			picturesGroup.Controls.Add(this._pictures);
			picturesGroup.Controls.Add(addPictureButton);
			picturesGroup.Controls.Add(this._editPictureButton);
			picturesGroup.Controls.Add(this._deletePictureButton);
			picturesGroup.Location = new System.Drawing.Point(13, 310);
			picturesGroup.Name = "picturesGroup";
			picturesGroup.Shape.FillOptions.FillType = CalvoRio.Drawing.FillTypes.Gradient;
			picturesGroup.Shape.FillOptions.PrimaryColor = System.Drawing.Color.White;
			picturesGroup.Shape.FillOptions.SecondaryColor = System.Drawing.Color.Black;
			picturesGroup.Size = new System.Drawing.Size(661, 332);
			picturesGroup.TabIndex = 10;
			picturesGroup.TabStop = false;
			picturesGroup.Text = "Pictures";
			// 
			// _pictures
			// 
			this._pictures.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._pictures.AutoScroll = true;
			this._pictures.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pictures.CausesValidation = false;
			this._pictures.Location = new System.Drawing.Point(8, 62);
			this._pictures.Name = "_pictures";
			this._pictures.Size = new System.Drawing.Size(644, 263);
			this._pictures.TabIndex = 3;
			// 
			// _editPictureButton
			// 
			this._editPictureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._editPictureButton.Location = new System.Drawing.Point(342, 30);
			this._editPictureButton.Name = "_editPictureButton";
			this._editPictureButton.Shape.ImageOptions.OffsetX = 6;
			this._editPictureButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Edit;
			this._editPictureButton.Shape.TextOptions.AllowHotKeys = true;
			this._editPictureButton.Shape.TextOptions.OffsetX = 10;
			this._editPictureButton.Shape.TextOptions.Text = "&Edit Picture...";
			this._editPictureButton.Size = new System.Drawing.Size(152, 26);
			this._editPictureButton.TabIndex = 1;
			this._editPictureButton.TabStop = false;
			this._editPictureButton.Click += new System.EventHandler(this.EditPicture);
			// 
			// _deletePictureButton
			// 
			this._deletePictureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._deletePictureButton.Location = new System.Drawing.Point(500, 30);
			this._deletePictureButton.Name = "_deletePictureButton";
			this._deletePictureButton.Shape.ImageOptions.OffsetX = 6;
			this._deletePictureButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Delete;
			this._deletePictureButton.Shape.TextOptions.AllowHotKeys = true;
			this._deletePictureButton.Shape.TextOptions.OffsetX = 10;
			this._deletePictureButton.Shape.TextOptions.Text = "&Delete Picture...";
			this._deletePictureButton.Size = new System.Drawing.Size(152, 26);
			this._deletePictureButton.TabIndex = 2;
			this._deletePictureButton.TabStop = false;
			this._deletePictureButton.Click += new System.EventHandler(this.DeletePicture);
			// 
			// _breakButton
			// 
			this._breakButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._breakButton.Location = new System.Drawing.Point(430, 66);
			this._breakButton.Name = "_breakButton";
			this._breakButton.Shape.TextOptions.AllowHotKeys = true;
			this._breakButton.Shape.TextOptions.Text = "Go On &Break";
			this._breakButton.Size = new System.Drawing.Size(243, 22);
			this._breakButton.TabIndex = 5;
			this._breakButton.TabStop = false;
			this._breakButton.Click += new System.EventHandler(this.ToggleBreakTime);
			// 
			// _components
			// 
			this._components.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._components.BackColor = System.Drawing.Color.White;
			this._components.DropDownHeight = 400;
			this._components.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this._components.ForeColor = System.Drawing.Color.Black;
			this._components.IntegralHeight = false;
			this._components.Location = new System.Drawing.Point(208, 12);
			this._components.Name = "_components";
			this._components.Size = new System.Drawing.Size(465, 21);
			this._components.Sorted = true;
			this._components.TabIndex = 0;
			// 
			// _startDate
			// 
			this._startDate.CalendarForeColor = System.Drawing.Color.White;
			this._startDate.CalendarTitleForeColor = System.Drawing.Color.Black;
			this._startDate.CausesValidation = false;
			this._startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this._startDate.Location = new System.Drawing.Point(208, 39);
			this._startDate.MinDate = new System.DateTime(1903, 1, 1, 0, 0, 0, 0);
			this._startDate.Name = "_startDate";
			this._startDate.Size = new System.Drawing.Size(105, 20);
			this._startDate.TabIndex = 1;
			this._startDate.Value = new System.DateTime(2018, 12, 30, 14, 54, 0, 0);
			this._startDate.Leave += new System.EventHandler(this.UpdateStopDateFromStartDate);
			// 
			// _startTime
			// 
			this._startTime.CalendarForeColor = System.Drawing.Color.White;
			this._startTime.CalendarTitleForeColor = System.Drawing.Color.Black;
			this._startTime.CausesValidation = false;
			this._startTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this._startTime.Location = new System.Drawing.Point(319, 39);
			this._startTime.Name = "_startTime";
			this._startTime.ShowUpDown = true;
			this._startTime.Size = new System.Drawing.Size(105, 20);
			this._startTime.TabIndex = 2;
			this._startTime.Value = new System.DateTime(2018, 12, 30, 14, 54, 0, 0);
			this._startTime.Leave += new System.EventHandler(this.UpdateStopTimeFromStartTime);
			// 
			// _stopTime
			// 
			this._stopTime.CalendarForeColor = System.Drawing.Color.White;
			this._stopTime.CalendarTitleForeColor = System.Drawing.Color.Black;
			this._stopTime.CausesValidation = false;
			this._stopTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this._stopTime.Location = new System.Drawing.Point(319, 93);
			this._stopTime.Name = "_stopTime";
			this._stopTime.ShowUpDown = true;
			this._stopTime.Size = new System.Drawing.Size(105, 20);
			this._stopTime.TabIndex = 5;
			this._stopTime.Value = new System.DateTime(2018, 12, 30, 14, 54, 0, 0);
			// 
			// _stopDate
			// 
			this._stopDate.CalendarForeColor = System.Drawing.Color.White;
			this._stopDate.CalendarTitleForeColor = System.Drawing.Color.Black;
			this._stopDate.CausesValidation = false;
			this._stopDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this._stopDate.Location = new System.Drawing.Point(208, 93);
			this._stopDate.MinDate = new System.DateTime(1903, 1, 1, 0, 0, 0, 0);
			this._stopDate.Name = "_stopDate";
			this._stopDate.Size = new System.Drawing.Size(105, 20);
			this._stopDate.TabIndex = 4;
			this._stopDate.Value = new System.DateTime(2018, 12, 30, 14, 54, 0, 0);
			// 
			// _openFileDialog
			// 
			this._openFileDialog.FileName = "*.jpg";
			this._openFileDialog.Filter = "JPG Files|*.jpg|JPEG Files|*.jpeg|PNG Files|*.png|All Files|*.*";
			this._openFileDialog.Multiselect = true;
			this._openFileDialog.Title = "Select Picture File(s)";
			// 
			// _breakMinutes
			// 
			this._breakMinutes.BackColor = System.Drawing.Color.White;
			this._breakMinutes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._breakMinutes.Enabled = false;
			this._breakMinutes.ForeColor = System.Drawing.Color.Black;
			this._breakMinutes.Location = new System.Drawing.Point(209, 66);
			this._breakMinutes.Name = "_breakMinutes";
			this._breakMinutes.ShortcutsEnabled = false;
			this._breakMinutes.ShowContextMenu = false;
			this._breakMinutes.Size = new System.Drawing.Size(104, 20);
			validator1.AllowAll = false;
			validator1.AllowAlphaLower = false;
			validator1.AllowAlphaUpper = false;
			validator1.AllowDecimalNumbers = false;
			validator1.AllowLeadingWhiteSpace = false;
			validator1.AllowNegativeNumbers = false;
			validator1.AllowNumbers = true;
			validator1.AllowTrailingWhiteSpace = false;
			validator1.AllowUnderscores = false;
			validator1.AllowWhiteSpace = false;
			validator1.AllowZeroInFirstPosition = true;
			validator1.MaximumLength = 0;
			validator1.MinimumLength = 0;
			this._breakMinutes.StringValidator = validator1;
			this._breakMinutes.TabIndex = 3;
			this._breakMinutes.Text = "0";
			// 
			// EntryDetail
			// 
			this.ClientSize = new System.Drawing.Size(685, 694);
			this.Controls.Add(picturesGroup);
			this.Controls.Add(notesGroup);
			this.Controls.Add(this._breakButton);
			this.Controls.Add(this._breakMinutes);
			this.Controls.Add(breakLabel);
			this.Controls.Add(stopTimeButton);
			this.Controls.Add(startTimeButton);
			this.Controls.Add(this._stopTime);
			this.Controls.Add(stopLabel);
			this.Controls.Add(this._stopDate);
			this.Controls.Add(this._startTime);
			this.Controls.Add(startLabel);
			this.Controls.Add(this._startDate);
			this.Controls.Add(this._components);
			this.Controls.Add(componentLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EntryDetail";
			this.Text = "Entry Detail";
			notesGroup.ResumeLayout(false);
			notesGroup.PerformLayout();
			picturesGroup.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private CalvoRio.WinForms.Controls.ComboBoxEx _components;
		private CalvoRio.WinForms.Controls.TextBoxEx _notes;
		private CalvoRio.WinForms.Controls.DateTimePickerEx _startDate;
		private CalvoRio.WinForms.Controls.DateTimePickerEx _startTime;
		private CalvoRio.WinForms.Controls.DateTimePickerEx _stopTime;
		private CalvoRio.WinForms.Controls.DateTimePickerEx _stopDate;
		private System.Windows.Forms.FlowLayoutPanel _pictures;
		private CalvoRio.WinForms.ShapeControls.StandardButton _deletePictureButton;
		private CalvoRio.WinForms.ShapeControls.StandardButton _editPictureButton;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private CalvoRio.WinForms.Controls.NumericTextBox _breakMinutes;
		private CalvoRio.WinForms.ShapeControls.StandardButton _breakButton;
	}
}
