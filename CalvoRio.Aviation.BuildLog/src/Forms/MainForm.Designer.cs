namespace CalvoRio.Aviation.BuildLog.Forms
{
	partial class MainForm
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
			CalvoRio.WinForms.ShapeControls.StandardButton openLogButton;
			CalvoRio.WinForms.ShapeControls.AboutButton aboutButton;
			System.Windows.Forms.ColumnHeader componentColumn;
			System.Windows.Forms.ColumnHeader dateColumn;
			System.Windows.Forms.ColumnHeader totalTimeColumn;
			System.Windows.Forms.ColumnHeader workingTimeColumn;
			System.Windows.Forms.ColumnHeader breakTimeColumn;
			System.Windows.Forms.ColumnHeader picturesColumn;
			System.Windows.Forms.ColumnHeader notesColumn;
			this._fileName = new CalvoRio.WinForms.Controls.LabelEx();
			this._entries = new CalvoRio.WinForms.Controls.ListViewEx();
			this._addEntryButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._editEntryButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._deleteEntryButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._reportButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openLogButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
			aboutButton = new CalvoRio.WinForms.ShapeControls.AboutButton();
			componentColumn = new System.Windows.Forms.ColumnHeader();
			dateColumn = new System.Windows.Forms.ColumnHeader();
			totalTimeColumn = new System.Windows.Forms.ColumnHeader();
			workingTimeColumn = new System.Windows.Forms.ColumnHeader();
			breakTimeColumn = new System.Windows.Forms.ColumnHeader();
			picturesColumn = new System.Windows.Forms.ColumnHeader();
			notesColumn = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// openLogButton
			// 
			openLogButton.Location = new System.Drawing.Point(12, 12);
			openLogButton.Name = "openLogButton";
			openLogButton.Shape.ImageOptions.OffsetX = 6;
			openLogButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Open;
			openLogButton.Shape.TextOptions.AllowHotKeys = true;
			openLogButton.Shape.TextOptions.OffsetX = 10;
			openLogButton.Shape.TextOptions.Text = "&Open Log...";
			openLogButton.Size = new System.Drawing.Size(150, 28);
			openLogButton.TabStop = false;
			openLogButton.Click += new System.EventHandler(this.OpenLog);
			// 
			// _fileName
			// 
			this._fileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._fileName.Location = new System.Drawing.Point(168, 12);
			this._fileName.Name = "_fileName";
			this._fileName.Size = new System.Drawing.Size(610, 28);
			this._fileName.Text = "No log file is open";
			this._fileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// aboutButton
			// 
			aboutButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			aboutButton.Location = new System.Drawing.Point(784, 12);
			aboutButton.Name = "aboutButton";
			aboutButton.Size = new System.Drawing.Size(104, 28);
			aboutButton.TabStop = false;
			// 
			// _entries
			// 
			this._entries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._entries.BackColor = System.Drawing.Color.White;
			this._entries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			componentColumn,
			dateColumn,
			totalTimeColumn,
			workingTimeColumn,
			breakTimeColumn,
			picturesColumn,
			notesColumn});
			this._entries.HideSelection = false;
			this._entries.Location = new System.Drawing.Point(12, 46);
			this._entries.MultiSelect = false;
			this._entries.Name = "_entries";
			this._entries.ShowGroups = false;
			this._entries.Size = new System.Drawing.Size(876, 504);
			this._entries.TabIndex = 0;
			this._entries.UseCompatibleStateImageBehavior = false;
			this._entries.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SortByColumn);
			this._entries.ItemActivate += new System.EventHandler(this.EditEntry);
			this._entries.SelectedIndexChanged += new System.EventHandler(this.SetUiState);
			// 
			// componentColumn
			// 
			componentColumn.Text = "Component";
			componentColumn.Width = 160;
			// 
			// dateColumn
			// 
			dateColumn.Text = "Date";
			dateColumn.Width = 130;
			// 
			// totalTimeColumn
			// 
			totalTimeColumn.Text = "Total Time";
			totalTimeColumn.Width = 90;
			// 
			// workingTimeColumn
			// 
			workingTimeColumn.Text = "Working Time";
			workingTimeColumn.Width = 100;
			// 
			// breakTimeColumn
			// 
			breakTimeColumn.Text = "Break Time";
			breakTimeColumn.Width = 90;
			// 
			// picturesColumn
			// 
			picturesColumn.Text = "Pictures";
			picturesColumn.Width = 70;
			// 
			// notesColumn
			// 
			notesColumn.Text = "Notes";
			notesColumn.Width = 230;
			// 
			// _addEntryButton
			// 
			this._addEntryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._addEntryButton.Location = new System.Drawing.Point(12, 556);
			this._addEntryButton.Name = "_addEntryButton";
			this._addEntryButton.Shape.ImageOptions.OffsetX = 6;
			this._addEntryButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Add;
			this._addEntryButton.Shape.TextOptions.AllowHotKeys = true;
			this._addEntryButton.Shape.TextOptions.OffsetX = 10;
			this._addEntryButton.Shape.TextOptions.Text = "&Add Entry...";
			this._addEntryButton.Size = new System.Drawing.Size(150, 28);
			this._addEntryButton.TabStop = false;
			this._addEntryButton.Click += new System.EventHandler(this.AddEntry);
			// 
			// _editEntryButton
			// 
			this._editEntryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._editEntryButton.Location = new System.Drawing.Point(168, 556);
			this._editEntryButton.Name = "_editEntryButton";
			this._editEntryButton.Shape.ImageOptions.OffsetX = 6;
			this._editEntryButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Edit;
			this._editEntryButton.Shape.TextOptions.AllowHotKeys = true;
			this._editEntryButton.Shape.TextOptions.OffsetX = 10;
			this._editEntryButton.Shape.TextOptions.Text = "&Edit Entry...";
			this._editEntryButton.Size = new System.Drawing.Size(150, 28);
			this._editEntryButton.TabStop = false;
			this._editEntryButton.Click += new System.EventHandler(this.EditEntry);
			// 
			// _deleteEntryButton
			// 
			this._deleteEntryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._deleteEntryButton.Location = new System.Drawing.Point(324, 556);
			this._deleteEntryButton.Name = "_deleteEntryButton";
			this._deleteEntryButton.Shape.ImageOptions.OffsetX = 6;
			this._deleteEntryButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.Delete;
			this._deleteEntryButton.Shape.TextOptions.AllowHotKeys = true;
			this._deleteEntryButton.Shape.TextOptions.OffsetX = 10;
			this._deleteEntryButton.Shape.TextOptions.Text = "&Delete Entry";
			this._deleteEntryButton.Size = new System.Drawing.Size(150, 28);
			this._deleteEntryButton.TabStop = false;
			this._deleteEntryButton.Click += new System.EventHandler(this.DeleteEntry);
			// 
			// _reportButton
			// 
			this._reportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._reportButton.Location = new System.Drawing.Point(480, 556);
			this._reportButton.Name = "_reportButton";
			this._reportButton.Shape.ImageOptions.OffsetX = 6;
			this._reportButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.ExportPNG16;
			this._reportButton.Shape.TextOptions.AllowHotKeys = true;
			this._reportButton.Shape.TextOptions.OffsetX = 10;
			this._reportButton.Shape.TextOptions.Text = "&Report / Export...";
			this._reportButton.Size = new System.Drawing.Size(170, 28);
			this._reportButton.TabStop = false;
			this._reportButton.Click += new System.EventHandler(this.ShowReport);
			// 
			// _openFileDialog
			// 
			this._openFileDialog.CheckFileExists = false;
			this._openFileDialog.FileName = "MyAircraft.xml";
			this._openFileDialog.Filter = "Build Log Files|*.xml|All Files|*.*";
			this._openFileDialog.Title = "Open a Build Log, or Name a New One";
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(900, 596);
			this.Controls.Add(this._reportButton);
			this.Controls.Add(this._deleteEntryButton);
			this.Controls.Add(this._editEntryButton);
			this.Controls.Add(this._addEntryButton);
			this.Controls.Add(this._entries);
			this.Controls.Add(aboutButton);
			this.Controls.Add(this._fileName);
			this.Controls.Add(openLogButton);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Aircraft Build Log";
			this.ResumeLayout(false);
		}

		private CalvoRio.WinForms.Controls.LabelEx _fileName;
		private CalvoRio.WinForms.Controls.ListViewEx _entries;
		private CalvoRio.WinForms.ShapeControls.StandardButton _addEntryButton;
		private CalvoRio.WinForms.ShapeControls.StandardButton _editEntryButton;
		private CalvoRio.WinForms.ShapeControls.StandardButton _deleteEntryButton;
		private CalvoRio.WinForms.ShapeControls.StandardButton _reportButton;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
	}
}
