namespace CalvoRio.WinForms.MiniApps
{
  partial class ShapeDesigner
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this._menuNew = new System.Windows.Forms.ToolStripMenuItem();
      this._menuOpen = new System.Windows.Forms.ToolStripMenuItem();
      this._menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStrip = new System.Windows.Forms.ToolStrip();
      this._toolNew = new System.Windows.Forms.ToolStripButton();
      this._toolOpen = new System.Windows.Forms.ToolStripButton();
      this._toolSave = new System.Windows.Forms.ToolStripButton();
      this._toolSaveAs = new System.Windows.Forms.ToolStripButton();
      this._toolCut = new System.Windows.Forms.ToolStripButton();
      this._toolCopy = new System.Windows.Forms.ToolStripButton();
      this._toolPaste = new System.Windows.Forms.ToolStripButton();
      this._toolRemove = new System.Windows.Forms.ToolStripButton();
      this._toolBringToFront = new System.Windows.Forms.ToolStripButton();
      this._toolSendToBack = new System.Windows.Forms.ToolStripButton();
      this._toolMakeInvisible = new System.Windows.Forms.ToolStripButton();
      this._toolShowInvisible = new System.Windows.Forms.ToolStripButton();
      this._statusBar = new CalvoRio.WinForms.ShapeControls.StatusBar();
      this._splitter = new CalvoRio.WinForms.Controls.SplitContainerEx();
      this._propertyGrid = new CalvoRio.WinForms.Controls.PropertyGridEx();
      this._designerHostPanel = new CalvoRio.WinForms.Controls.PanelEx();
      this._designer = new CalvoRio.WinForms.ShapeControls.MultiShapeDesigner();
      this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this._menu = new System.Windows.Forms.MenuStrip();
      this._menuFile = new System.Windows.Forms.ToolStripMenuItem();
      this._menuSave = new System.Windows.Forms.ToolStripMenuItem();
      this.menuFileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._menuRecentFiles = new System.Windows.Forms.ToolStripMenuItem();
      this.menuFileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this._menuExit = new System.Windows.Forms.ToolStripMenuItem();
      this._menuEdit = new System.Windows.Forms.ToolStripMenuItem();
      this._menuCut = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuCopy = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuPaste = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuRemove = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this.menuEditSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._menuBringToFront = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuSendToBack = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuMakeInvisible = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuShowInvisible = new CalvoRio.WinForms.Controls.ToolStripMenuItemEx();
      this._menuShapes = new System.Windows.Forms.ToolStripMenuItem();
      System.Windows.Forms.ToolStripLabel toolSpacer1 = new System.Windows.Forms.ToolStripLabel();
      System.Windows.Forms.ToolStripSeparator toolSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      System.Windows.Forms.ToolStripSeparator toolSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitter)).BeginInit();
      this._splitter.Panel1.SuspendLayout();
      this._splitter.Panel2.SuspendLayout();
      this._splitter.SuspendLayout();
      this._designerHostPanel.SuspendLayout();
      this._menu.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolSpacer1
      // 
      toolSpacer1.AutoSize = false;
      toolSpacer1.BackColor = System.Drawing.Color.Transparent;
      toolSpacer1.Name = "toolSpacer1";
      toolSpacer1.Size = new System.Drawing.Size(4, 36);
      // 
      // toolSeparator1
      // 
      toolSeparator1.Name = "toolSeparator1";
      toolSeparator1.Size = new System.Drawing.Size(6, 39);
      // 
      // toolSeparator2
      // 
      toolSeparator2.Name = "toolSeparator2";
      toolSeparator2.Size = new System.Drawing.Size(6, 39);
      // 
      // _menuNew
      // 
      this._menuNew.Name = "_menuNew";
      this._menuNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
      this._menuNew.Size = new System.Drawing.Size(334, 22);
      this._menuNew.Tag = "Start a New Design";
      this._menuNew.Text = "Start a &New Design";
      // 
      // _menuOpen
      // 
      this._menuOpen.Name = "_menuOpen";
      this._menuOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
      this._menuOpen.Size = new System.Drawing.Size(334, 22);
      this._menuOpen.Tag = "Open an Existing Design";
      this._menuOpen.Text = "&Open an Existing Design...";
      // 
      // _menuSaveAs
      // 
      this._menuSaveAs.Name = "_menuSaveAs";
      this._menuSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
      this._menuSaveAs.Size = new System.Drawing.Size(334, 22);
      this._menuSaveAs.Tag = "Save the Design Using a Different Name";
      this._menuSaveAs.Text = "Save the Design Using &a Different Name...";
      // 
      // _toolStrip
      // 
      this._toolStrip.AllowMerge = false;
      this._toolStrip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._toolStrip.AutoSize = false;
      this._toolStrip.Dock = System.Windows.Forms.DockStyle.None;
      this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
      this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolSpacer1,
            this._toolNew,
            this._toolOpen,
            this._toolSave,
            this._toolSaveAs,
            toolSeparator1,
            this._toolCut,
            this._toolCopy,
            this._toolPaste,
            this._toolRemove,
            toolSeparator2,
            this._toolBringToFront,
            this._toolSendToBack,
            this._toolMakeInvisible,
            this._toolShowInvisible});
      this._toolStrip.Location = new System.Drawing.Point(0, 24);
      this._toolStrip.Name = "_toolStrip";
      this._toolStrip.Size = new System.Drawing.Size(1202, 39);
      this._toolStrip.TabIndex = 3;
      // 
      // _toolNew
      // 
      this._toolNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolNew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolNew.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolNew.Name = "_toolNew";
      this._toolNew.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolOpen
      // 
      this._toolOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolOpen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolOpen.Name = "_toolOpen";
      this._toolOpen.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolSave
      // 
      this._toolSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolSave.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolSave.Name = "_toolSave";
      this._toolSave.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolSaveAs
      // 
      this._toolSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolSaveAs.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolSaveAs.Name = "_toolSaveAs";
      this._toolSaveAs.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolCut
      // 
      this._toolCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolCut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolCut.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolCut.Name = "_toolCut";
      this._toolCut.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolCopy
      // 
      this._toolCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolCopy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolCopy.Name = "_toolCopy";
      this._toolCopy.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolPaste
      // 
      this._toolPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolPaste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolPaste.Name = "_toolPaste";
      this._toolPaste.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolRemove
      // 
      this._toolRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolRemove.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolRemove.Name = "_toolRemove";
      this._toolRemove.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolBringToFront
      // 
      this._toolBringToFront.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolBringToFront.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolBringToFront.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolBringToFront.Name = "_toolBringToFront";
      this._toolBringToFront.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolSendToBack
      // 
      this._toolSendToBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolSendToBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolSendToBack.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolSendToBack.Name = "_toolSendToBack";
      this._toolSendToBack.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolMakeInvisible
      // 
      this._toolMakeInvisible.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolMakeInvisible.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolMakeInvisible.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolMakeInvisible.Name = "_toolMakeInvisible";
      this._toolMakeInvisible.Size = new System.Drawing.Size(23, 36);
      // 
      // _toolShowInvisible
      // 
      this._toolShowInvisible.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolShowInvisible.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._toolShowInvisible.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolShowInvisible.Name = "_toolShowInvisible";
      this._toolShowInvisible.Size = new System.Drawing.Size(23, 36);
      // 
      // _statusBar
      // 
      this._statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._statusBar.Location = new System.Drawing.Point(0, 744);
      this._statusBar.Name = "_statusBar";
      this._statusBar.Size = new System.Drawing.Size(1200, 20);
      // 
      // _splitter
      // 
      this._splitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._splitter.BackColor = System.Drawing.Color.Silver;
      this._splitter.Location = new System.Drawing.Point(3, 66);
      this._splitter.Name = "_splitter";
      // 
      // _splitter.Panel1
      // 
      this._splitter.Panel1.Controls.Add(this._propertyGrid);
      this._splitter.Panel1MinSize = 100;
      // 
      // _splitter.Panel2
      // 
      this._splitter.Panel2.Controls.Add(this._designerHostPanel);
      this._splitter.Panel2MinSize = 100;
      this._splitter.Size = new System.Drawing.Size(1194, 675);
      this._splitter.SplitterDistance = 298;
      this._splitter.TabIndex = 1;
      // 
      // _propertyGrid
      // 
      this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyGrid.HelpHeight = 54;
      this._propertyGrid.Location = new System.Drawing.Point(0, 0);
      this._propertyGrid.Name = "_propertyGrid";
      this._propertyGrid.RefreshControl = null;
      this._propertyGrid.Size = new System.Drawing.Size(298, 675);
      this._propertyGrid.TabIndex = 5;
      // 
      // _designerHostPanel
      // 
      this._designerHostPanel.AutoScroll = true;
      this._designerHostPanel.BackColor = System.Drawing.Color.MidnightBlue;
      this._designerHostPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this._designerHostPanel.Controls.Add(this._designer);
      this._designerHostPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._designerHostPanel.Location = new System.Drawing.Point(0, 0);
      this._designerHostPanel.Name = "_designerHostPanel";
      this._designerHostPanel.Size = new System.Drawing.Size(892, 675);
      this._designerHostPanel.TabIndex = 0;
      // 
      // _designer
      // 
      this._designer.Location = new System.Drawing.Point(46, 98);
      this._designer.Name = "_designer";
      this._designer.Size = new System.Drawing.Size(800, 480);
      this._designer.StatusBar = null;
      this._designer.TabIndex = 1;
      // 
      // _openFileDialog
      // 
      this._openFileDialog.Title = "Open Design";
      // 
      // _saveFileDialog
      // 
      this._saveFileDialog.Title = "Save Design";
      // 
      // _menu
      // 
      this._menu.AutoSize = false;
      this._menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuFile,
            this._menuEdit,
            this._menuShapes});
      this._menu.Location = new System.Drawing.Point(0, 0);
      this._menu.Name = "_menu";
      this._menu.Size = new System.Drawing.Size(1200, 24);
      this._menu.TabIndex = 4;
      this._menu.Text = "menuMain";
      // 
      // _menuFile
      // 
      this._menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuNew,
            this._menuOpen,
            this._menuSave,
            this._menuSaveAs,
            this.menuFileSeparator1,
            this._menuRecentFiles,
            this.menuFileSeparator2,
            this._menuExit});
      this._menuFile.Name = "_menuFile";
      this._menuFile.Size = new System.Drawing.Size(37, 20);
      this._menuFile.Tag = "Instrument File and Deployment Operations";
      this._menuFile.Text = "&File";
      // 
      // _menuSave
      // 
      this._menuSave.Name = "_menuSave";
      this._menuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
      this._menuSave.Size = new System.Drawing.Size(334, 22);
      this._menuSave.Tag = "Save the Design";
      this._menuSave.Text = "&Save the Design";
      // 
      // menuFileSeparator1
      // 
      this.menuFileSeparator1.Name = "menuFileSeparator1";
      this.menuFileSeparator1.Size = new System.Drawing.Size(331, 6);
      // 
      // _menuRecentFiles
      // 
      this._menuRecentFiles.Name = "_menuRecentFiles";
      this._menuRecentFiles.Size = new System.Drawing.Size(334, 22);
      this._menuRecentFiles.Tag = "Open a Recently Used Design";
      this._menuRecentFiles.Text = "Open Recent Design";
      // 
      // menuFileSeparator2
      // 
      this.menuFileSeparator2.Name = "menuFileSeparator2";
      this.menuFileSeparator2.Size = new System.Drawing.Size(331, 6);
      // 
      // _menuExit
      // 
      this._menuExit.Name = "_menuExit";
      this._menuExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
      this._menuExit.Size = new System.Drawing.Size(334, 22);
      this._menuExit.Tag = "Exit the Designer";
      this._menuExit.Text = "E&xit the Designer";
      // 
      // _menuEdit
      // 
      this._menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuCut,
            this._menuCopy,
            this._menuPaste,
            this._menuRemove,
            this.menuEditSeparator1,
            this._menuBringToFront,
            this._menuSendToBack,
            this._menuMakeInvisible,
            this._menuShowInvisible});
      this._menuEdit.Name = "_menuEdit";
      this._menuEdit.Size = new System.Drawing.Size(39, 20);
      this._menuEdit.Tag = "Edit Controls and Instruments";
      this._menuEdit.Text = "&Edit";
      // 
      // _menuCut
      // 
      this._menuCut.Name = "_menuCut";
      this._menuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
      this._menuCut.Size = new System.Drawing.Size(303, 22);
      this._menuCut.Tag = "Remove the Selected Shape or Control But Keep it on the Clipboard";
      this._menuCut.Text = "Cu&t";
      // 
      // _menuCopy
      // 
      this._menuCopy.Name = "_menuCopy";
      this._menuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
      this._menuCopy.Size = new System.Drawing.Size(303, 22);
      this._menuCopy.Tag = "Copy the Selected Shape or Control to the Clipboard";
      this._menuCopy.Text = "&Copy";
      // 
      // _menuPaste
      // 
      this._menuPaste.Name = "_menuPaste";
      this._menuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
      this._menuPaste.Size = new System.Drawing.Size(303, 22);
      this._menuPaste.Tag = "Paste the Shape or Control on the Clipboard into the Design";
      this._menuPaste.Text = "&Paste";
      // 
      // _menuRemove
      // 
      this._menuRemove.Name = "_menuRemove";
      this._menuRemove.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
      this._menuRemove.Size = new System.Drawing.Size(303, 22);
      this._menuRemove.Tag = "Remove the Selected Shape or Control";
      this._menuRemove.Text = "&Remove";
      // 
      // menuEditSeparator1
      // 
      this.menuEditSeparator1.Name = "menuEditSeparator1";
      this.menuEditSeparator1.Size = new System.Drawing.Size(300, 6);
      // 
      // _menuBringToFront
      // 
      this._menuBringToFront.Name = "_menuBringToFront";
      this._menuBringToFront.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
      this._menuBringToFront.Size = new System.Drawing.Size(303, 22);
      this._menuBringToFront.Tag = "Bring the Selected Shape or Control to the Front";
      this._menuBringToFront.Text = "Bring to &Front";
      // 
      // _menuSendToBack
      // 
      this._menuSendToBack.Name = "_menuSendToBack";
      this._menuSendToBack.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
      this._menuSendToBack.Size = new System.Drawing.Size(303, 22);
      this._menuSendToBack.Tag = "Send the Selected Shape or Control to the Back";
      this._menuSendToBack.Text = "Send to &Back";
      // 
      // _menuMakeInvisible
      // 
      this._menuMakeInvisible.Name = "_menuMakeInvisible";
      this._menuMakeInvisible.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
      this._menuMakeInvisible.Size = new System.Drawing.Size(303, 22);
      this._menuMakeInvisible.Tag = "Make Selected Shape or Control Invisible";
      this._menuMakeInvisible.Text = "Make Invisible (Temporarily Hide)";
      // 
      // _menuShowInvisible
      // 
      this._menuShowInvisible.Name = "_menuShowInvisible";
      this._menuShowInvisible.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H)));
      this._menuShowInvisible.Size = new System.Drawing.Size(303, 22);
      this._menuShowInvisible.Tag = "Show Invisible (Previously Hidden) Shapes or Controls";
      this._menuShowInvisible.Text = "S&how Invisible Shapes and Controls";
      // 
      // _menuShapes
      // 
      this._menuShapes.Name = "_menuShapes";
      this._menuShapes.Size = new System.Drawing.Size(56, 20);
      this._menuShapes.Tag = "Add New Shapes and Controls to the Design";
      this._menuShapes.Text = "&Shapes";
      // 
      // ShapeDesigner
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._menu);
      this.Controls.Add(this._statusBar);
      this.Controls.Add(this._toolStrip);
      this.Controls.Add(this._splitter);
      this.Name = "ShapeDesigner";
      this.Size = new System.Drawing.Size(1200, 764);
      this._toolStrip.ResumeLayout(false);
      this._toolStrip.PerformLayout();
      this._splitter.Panel1.ResumeLayout(false);
      this._splitter.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitter)).EndInit();
      this._splitter.ResumeLayout(false);
      this._designerHostPanel.ResumeLayout(false);
      this._menu.ResumeLayout(false);
      this._menu.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private CalvoRio.WinForms.ShapeControls.StatusBar _statusBar;
    private CalvoRio.WinForms.Controls.SplitContainerEx _splitter;
    private CalvoRio.WinForms.Controls.PropertyGridEx _propertyGrid;
    private CalvoRio.WinForms.Controls.PanelEx _designerHostPanel;
    private CalvoRio.WinForms.ShapeControls.MultiShapeDesigner _designer;
    private System.Windows.Forms.OpenFileDialog _openFileDialog;
    private System.Windows.Forms.SaveFileDialog _saveFileDialog;
    private System.Windows.Forms.ToolStripButton _toolNew;
    private System.Windows.Forms.ToolStripButton _toolOpen;
    private System.Windows.Forms.ToolStripButton _toolSave;
    private System.Windows.Forms.ToolStripButton _toolSaveAs;
    private System.Windows.Forms.ToolStripButton _toolCut;
    private System.Windows.Forms.ToolStripButton _toolCopy;
    private System.Windows.Forms.ToolStripButton _toolPaste;
    private System.Windows.Forms.ToolStripButton _toolRemove;
    private System.Windows.Forms.ToolStripButton _toolBringToFront;
    private System.Windows.Forms.ToolStripButton _toolSendToBack;
    private System.Windows.Forms.ToolStripButton _toolShowInvisible;
    private System.Windows.Forms.MenuStrip _menu;
    private System.Windows.Forms.ToolStripMenuItem _menuSave;
    private System.Windows.Forms.ToolStripMenuItem _menuEdit;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuCut;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuCopy;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuPaste;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuRemove;
    private System.Windows.Forms.ToolStripSeparator menuEditSeparator1;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuBringToFront;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuSendToBack;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuShowInvisible;
    private System.Windows.Forms.ToolStripMenuItem _menuShapes;
    private System.Windows.Forms.ToolStripMenuItem _menuFile;
    private System.Windows.Forms.ToolStrip _toolStrip;
    private System.Windows.Forms.ToolStripMenuItem _menuNew;
    private System.Windows.Forms.ToolStripMenuItem _menuOpen;
    private System.Windows.Forms.ToolStripMenuItem _menuSaveAs;
    private System.Windows.Forms.ToolStripSeparator menuFileSeparator1;
    private System.Windows.Forms.ToolStripMenuItem _menuExit;
    private System.Windows.Forms.ToolStripButton _toolMakeInvisible;
    private CalvoRio.WinForms.Controls.ToolStripMenuItemEx _menuMakeInvisible;
    private System.Windows.Forms.ToolStripMenuItem _menuRecentFiles;
    private System.Windows.Forms.ToolStripSeparator menuFileSeparator2;
  }
}
