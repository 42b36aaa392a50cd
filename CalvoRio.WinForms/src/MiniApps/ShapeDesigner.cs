/*
 * Hosts a shape design surface with a property grid, menus and a toolbar, and handles new, open,
 * save and close-with-prompt for design files. The constructor wires each Tools value to its menu
 * item and toolbar button through GetMenuItem and GetToolStripButton, copies the designer's
 * add-shape menu into the Shapes menu, and restores window geometry from the configuration.
 * Designer state changes flow back through UpdatePropertyGrid and UpdateUi, which enable commands
 * from the designer's selection, clipboard and dirty state. File actions use Form, which is set
 * once the control sits on a BaseForm, and they record recent files in the shared Configuration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Patterns;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Extensions;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.ShapeControls;
using Constants = CalvoRio.Core.Constants;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using StatusBar = CalvoRio.WinForms.ShapeControls.StatusBar;

namespace CalvoRio.WinForms.MiniApps
{
	public partial class ShapeDesigner : MinimalUserControl
	{
    #region Enumeration

    /// <summary>
    /// Commands that can have a menu item and a toolbar button; the constructor iterates every
    /// value, so a new value needs a case in GetMenuItem, GetToolStripButton and InitMenuItem or
    /// construction throws ArgumentOutOfRangeException.
    /// </summary>
    public enum Tools
    {
      BringToFront,
      Copy,
      Cut,
      MakeInvisible,
      New,
      Open,
      Paste,
      RecentFiles,
      Remove,
      Save,
      SaveAs,
      SendToBack,
      ShowInvisible,
    }

    #endregion

    #region Properties

    public MultiShapeDesigner Designer => _designer;

    public PanelEx DesignerHostPanel => _designerHostPanel;

    /// <summary>
    /// Set in OnParentChanged once the control is on a BaseForm; until then it is null, so
    /// OpenFile, PromptSaveFile, UpdateText and Exit need the control hosted first.
    /// </summary>
    private new BaseForm Form { get; set; }

    /// <summary>
    /// Loaded once when the control is created and written back from the form's Closing handler; it
    /// holds the recent-file list and the saved window location, size and split.
    /// </summary>
    private MiniAppConfiguration Configuration { get; } = MiniAppConfiguration.Open();

    public ToolStripMenuItem GetMenuItem(Tools tool)
    {
      switch (tool) {
      case Tools.BringToFront: return _menuBringToFront;
      case Tools.Copy: return _menuCopy;
      case Tools.Cut: return _menuCut;
      case Tools.MakeInvisible: return _menuMakeInvisible;
      case Tools.New: return _menuNew;
      case Tools.Open: return _menuOpen;
      case Tools.Paste: return _menuPaste;
      case Tools.RecentFiles: return _menuRecentFiles;
      case Tools.Remove: return _menuRemove;
      case Tools.Save: return _menuSave;
      case Tools.SaveAs: return _menuSaveAs;
      case Tools.SendToBack: return _menuSendToBack;
      case Tools.ShowInvisible: return _menuShowInvisible;
      default: throw new ArgumentOutOfRangeException(nameof(tool));
      }
    }

    /// <summary>
    /// RecentFiles has no toolbar button and yields null here, so callers that set button
    /// properties must either skip that tool or check for null.
    /// </summary>
    public ToolStripButton GetToolStripButton(Tools tool)
    {
      switch (tool) {
      case Tools.BringToFront: return _toolBringToFront;
      case Tools.Copy: return _toolCopy;
      case Tools.Cut: return _toolCut;
      case Tools.MakeInvisible: return _toolMakeInvisible;
      case Tools.New: return _toolNew;
      case Tools.Open: return _toolOpen;
      case Tools.Paste: return _toolPaste;
      case Tools.RecentFiles: return null;
      case Tools.Remove: return _toolRemove;
      case Tools.Save: return _toolSave;
      case Tools.SaveAs: return _toolSaveAs;
      case Tools.SendToBack: return _toolSendToBack;
      case Tools.ShowInvisible: return _toolShowInvisible;
      default: throw new ArgumentOutOfRangeException(nameof(tool));
      }
    }

    public MenuStrip Menu => _menu;

    public OpenFileDialog OpenFileDialog => _openFileDialog;

    public PropertyGridEx PropertyGrid => _propertyGrid;

    public SaveFileDialog SaveFileDialog => _saveFileDialog;

    public SplitContainerEx Splitter => _splitter;

    public StatusBar StatusBar => _statusBar;

    public ToolStrip ToolStrip => _toolStrip;

    #endregion

    #region Events

    /// <summary>
    /// Raised as the last step of a successful open or save action, after the recent-file list and
    /// dialog paths are updated.
    /// </summary>
    public event Action<ShapeDesigner> FileOpened;
    public event Action<ShapeDesigner> FileSaved;
    /// <summary>
    /// Raised at the end of every UpdateUi pass so a host can adjust its own controls after the
    /// built-in commands are enabled or disabled.
    /// </summary>
    public event Action<ShapeDesigner> UpdateUiState;

    #endregion

    public ShapeDesigner()
    {
      // Shape types are registered before InitializeComponent and only at run time, so the design
      // surface never loads them inside the IDE designer.
      if (Constants.IsRunMode) {
        Singleton<ShapeManager>.Instance.AddAllAssemblies();
      }

      InitializeComponent();

      // if running within the VS Designer, stop now lest we bring everything else on the form down
      if (Constants.IsDesignMode)
        return;

      BackColor = Splitter.BackColor;
      Designer.StatusBar = StatusBar;
      PropertyGrid.RefreshControl = Designer;
      // The handler answers every bind request with MissingLabel, whatever assembly and type names
      // it receives.
      Singleton<SerializationBinder>.Instance.BindType += (assemblyName, typeName) => typeof(MissingLabel);
      // Any designer change, such as selection, clipboard or content, refreshes both the property
      // grid and the enabled state of the commands.
      Designer.StateChanged += d => {
        UpdatePropertyGrid();
        UpdateUi();
      };

      void InitMenuItem(Tools tool)
      {
        ToolStripMenuItem  tsmi = GetMenuItem(tool);
        ToolStripButton        tsb = GetToolStripButton(tool);
        StandardBitmaps image;

        switch (tool) {
        case Tools.BringToFront:
          tsmi.Click += (sender, args) => { Designer.BringToFront(); };
          tsb.Click  += (sender, args) => { Designer.BringToFront(); };
          image      =  StandardBitmaps.BringToFront;
          break;

        case Tools.Copy:
          tsmi.Click += (sender, args) => { Designer.Copy(); };
          tsb.Click  += (sender, args) => { Designer.Copy(); };
          image      =  StandardBitmaps.Copy;
          break;

        case Tools.Cut:
          tsmi.Click += (sender, args) => { Designer.Cut(); };
          tsb.Click  += (sender, args) => { Designer.Cut(); };
          image      =  StandardBitmaps.Cut;
          break;

        case Tools.MakeInvisible:
          tsmi.Click += (sender, args) => { Designer.MakeInvisible(); };
          tsb.Click  += (sender, args) => { Designer.MakeInvisible(); };
          image      =  StandardBitmaps.Invisible;
          break;

        case Tools.New:
          tsmi.Click += (sender, args) => { NewDesign(); };
          tsb.Click  += (sender, args) => { NewDesign(); };
          image      =  StandardBitmaps.New;
          break;

        case Tools.Open:
          tsmi.Click += (sender, args) => { OpenDesign(); };
          tsb.Click  += (sender, args) => { OpenDesign(); };
          image      =  StandardBitmaps.Open;
          break;

        case Tools.Paste:
          tsmi.Click += (sender, args) => { Designer.Paste(); };
          tsb.Click  += (sender, args) => { Designer.Paste(); };
          image      =  StandardBitmaps.Paste;
          break;

        case Tools.RecentFiles:
          // The recent-file list manages this menu item itself; choosing an entry first asks to
          // save unsaved work and opens the file only if that prompt was not cancelled.
          Configuration.RecentFiles.MenuItem   =  tsmi;
          Configuration.RecentFiles.FileSelected += (mru, fileName) => {
            if (PromptSaveFile())
              OpenFile(fileName);
          };
          image = StandardBitmaps.Open;
          break;

        case Tools.Remove:
          tsmi.Click += (sender, args) => { Designer.RemoveChildPrompt(); };
          tsb.Click  += (sender, args) => { Designer.RemoveChildPrompt(); };
          image      =  StandardBitmaps.Delete;
          break;

        case Tools.Save:
          tsmi.Click += SaveFile;
          tsb.Click  += SaveFile;
          image      =  StandardBitmaps.Save;
          break;

        case Tools.SaveAs:
          tsmi.Click += SaveFileAs;
          tsb.Click  += SaveFileAs;
          image      =  StandardBitmaps.SaveAs;
          break;

        case Tools.SendToBack:
          tsmi.Click += (sender, args) => { Designer.SendToBack(); };
          tsb.Click  += (sender, args) => { Designer.SendToBack(); };
          image      =  StandardBitmaps.SendToBack;
          break;

        case Tools.ShowInvisible:
          tsmi.Click += (sender, args) => { Designer.ShowInvisibleChildren(); };
          tsb.Click  += (sender, args) => { Designer.ShowInvisibleChildren(); };
          image      =  StandardBitmaps.Visible;
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(tool));
        }

        // The menu item's image and its Tag text are reused for the button, so the Tag doubles as
        // the tooltip.
        tsmi.Image = StandardObjects.GetBitmap(image);

        if (tsb != null) {
          tsb.Image       = tsmi.Image;
          tsb.ToolTipText = (string)tsmi.Tag;
        }
      }

      foreach (Tools tool in Enum.GetValues(typeof(Tools))) {
        InitMenuItem(tool);
      }

      _menuExit.Image = StandardObjects.GetBitmap(StandardBitmaps.Exit);
      // The form's Closing handler asks to save.
      _menuExit.Click += (sender, args) => { Form.Close(); };

      // Copies the designer's add-shape menu two levels deep into the Shapes menu, giving each
      // copy a Tag that ShowMenuItemsInStatusBar can show.
      foreach (ToolStripMenuItemEx menuItem in Designer.DefaultContextMenuShapes.DropDownItems) {
        ToolStripMenuItemEx newMenuItem = new ToolStripMenuItemEx(menuItem) {
          Tag = string.Format(Properties.Resources.AddMenuParentFormat, menuItem.Text),
        };
        _menuShapes.DropDownItems.Add(newMenuItem);

        foreach (ToolStripMenuItemEx item in menuItem.DropDownItems) {
          newMenuItem.DropDownItems.Add(new ToolStripMenuItemEx(item) {
            Tag = string.Format(Properties.Resources.AddMenuFormat, item.Text),
          });
        }
      }

      SetFileDialogInfo();
      DesignerHostPanel.SizeChanged += (sender, args) => { CenterDesigner(); };
      Designer.SizeChanged          += (sender, args) => { CenterDesigner(); };

      // An empty saved size means no geometry was stored, so the designer defaults stay; a saved
      // split below Panel1MinSize (100), for example 80, is ignored and the default distance of
      // 298 is kept.
      if (Configuration.WindowSize != Size.Empty) {
        Location = Configuration.WindowLocation;
        Size     = Configuration.WindowSize;

        if (Configuration.WindowSplit >= Splitter.Panel1MinSize) {
          Splitter.SplitterDistance = (int)Configuration.WindowSplit;
        }
      }

      // Runs once here because StateChanged has not fired yet, so the commands and grid start out
      // matching an empty design.
      UpdateUi();
      UpdatePropertyGrid();
    }

    private void CenterDesigner()
    {
      // Centers the design surface in the right-hand splitter panel; an 800-wide designer in an
      // 892-wide panel lands at x = 46.
      Designer.Location = RectangleExtension.Align(Splitter.Panel2.ClientRectangle, Designer.ClientRectangle, ContentAlignment.MiddleCenter).Location;
    }

    protected override void OnParentChanged(EventArgs e)
    {
      if (this.FindForm() is BaseForm form) {
        Form = form;
        // Closing is cancelled when the save prompt is cancelled; geometry is stored only in the
        // Normal window state, so maximized or minimized bounds never replace the saved ones.
        Form.Closing += (sender, args) => {
                          if (!PromptSaveFile()) {
                            args.Cancel = true;
                            return;
                          }

                          if (Form.WindowState == FormWindowState.Normal) {
                            Configuration.WindowLocation = Location;
                            Configuration.WindowSize     = Size;
                            Configuration.WindowSplit    = (uint)Splitter.SplitterDistance;
                          }

                          Utility.Try(Configuration.Save, false);
                        };
      }

      base.OnParentChanged(e);
    }

    private void NewDesign()
    {
      if (PromptSaveFile()) {
        // Runs only after the save prompt allows it, so unsaved work is never cleared after a
        // Cancel.
        Designer.Clear(true);
        UpdateText();
      }
    }

    private void OpenDesign()
    {
      if (PromptSaveFile() && OpenFileDialog.ShowDialog(this) == DialogResult.OK) {
        OpenFile(OpenFileDialog.FileName);
      }
    }

    public void OpenFile(string fileName)
    {
      // The work runs under a wait cursor; a non-null result is passed to ShowException with the
      // open-error message.
      var e = Form.ShowWaitCursor(() => {
        Designer.Open(fileName);
        UpdatePropertyGrid();
        UpdateText();
        Configuration.RecentFiles.AddFile(fileName);
        UpdateFileDialogPaths();
        FileOpened?.Invoke(this);
      });
      if (e != null) {
        Form.ShowException(e, Properties.Resources.ErrorOpenShapeDesignFile);
      }
    }

    public bool PromptSaveFile()
    {
      bool result = true;

      // Prompts only when the design has children and is dirty; otherwise it returns true at once.
      if (Designer.HasChildren && Designer.IsDirty) {
        switch (Form.ShowMessageBox(Properties.Resources.PromptSaveShapeDesign, null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {
        case DialogResult.No:
          break;

        case DialogResult.Cancel:
          result = false;
          break;

        case DialogResult.Yes:
          SaveFile(this, null);
          // Yes routes through the Save handler, which opens Save As when the design has no file
          // name; if that dialog is dismissed, the design stays dirty and the result is false,
          // which blocks the caller just like Cancel.
          result = !Designer.IsDirty;
          break;
        }
      }

      return result;
    }

    public void SaveFile(string fileName)
    {
      var e = Form.ShowWaitCursor(() => {
        Designer.Save(fileName);
        UpdateText();
        Configuration.RecentFiles.AddFile(fileName);
        UpdateFileDialogPaths();
        FileSaved?.Invoke(this);
      });
      if (e != null) {
        Form.ShowException(e, Properties.Resources.ErrorSaveShapeDesignFile);
      }
    }

    private void SaveFile(object sender, EventArgs e)
    {
      // A design that was never saved or opened has no file name, so Save behaves like Save As.
      if (Designer.FileName == null) {
        SaveFileAs(sender, e);
        return;
      }

      SaveFile(Designer.FileName);
    }

    private void SaveFileAs(object sender, EventArgs e)
    {
      if (SaveFileDialog.ShowDialog(this) == DialogResult.OK) {
        SaveFile(SaveFileDialog.FileName);
      }
    }

    public void SetFileDialogInfo(string fileName = null, string defaultExtension = null, string filter = null)
    {
      // Both dialogs get the same values; each null argument falls back to the resource default,
      // as in the constructor's call with no arguments.
      OpenFileDialog.DefaultExt = SaveFileDialog.DefaultExt = defaultExtension ?? Properties.Resources.DefaultFileExtension;
      OpenFileDialog.FileName   = SaveFileDialog.FileName   = fileName         ?? Properties.Resources.DefaultFileName;
      OpenFileDialog.Filter     = SaveFileDialog.Filter     = filter           ?? Properties.Resources.DefaultFileFilter;
    }

    /// <summary>
    /// Walks the main menu recursively and, for each item whose Tag is a string, shows that text in
    /// the status bar while the item is selected; each call attaches new handlers.
    /// </summary>
    public void ShowMenuItemsInStatusBar()
    {
      void Hook(object o)
      {
        if (o is ToolStripMenuItem tsmi) {
          if (tsmi.Tag is string text) {
            tsmi.MouseEnter += (sender, args) => {
              if (tsmi.Selected)
                StatusBar.Text = text;
            };
          }

          if (tsmi.HasDropDownItems) {
            foreach (object item in tsmi.DropDownItems)
              Hook(item);
          }
        }
      }

      foreach (object o in Menu.Items) {
        Hook(o);
      }
    }

    private void UpdateFileDialogPaths()
    {
      string fileName = Designer.FileName;
      if (fileName != null) {
        // Splits the current path so both dialogs open beside it: a file at C:\d\a.shp gives the
        // file name a.shp and the initial directory C:\d.
        _openFileDialog.FileName = _saveFileDialog.FileName = Path.GetFileName(fileName);
        OpenFileDialog.InitialDirectory = SaveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
      }
    }

    private void UpdatePropertyGrid()
    {
      // Shows the selected child when there is one, otherwise the whole design shape.
      PropertyGrid.SelectedObject = Designer.HasSelected ? Designer.Selected : Designer.Shape;
    }

    private void UpdateText()
    {
      string title = Constants.AppTitle;
      if (Designer.FileName != null)
        title += $" - {Designer.FileName}";
      // The title is the application name, followed by " - " and the full path once the design has
      // a file name.
      Form.Text = title;
    }

    private void UpdateUi()
    {
      void Enable(Tools tool, bool enabled)
      {
        // Sets the menu item and the button together, so it must not be given RecentFiles, whose
        // button is null.
        GetMenuItem(tool).Enabled = GetToolStripButton(tool).Enabled = enabled;
      }

      bool hasSelected = Designer.HasSelected;

      Enable(Tools.MakeInvisible, hasSelected);
      Enable(Tools.Remove,        hasSelected);
      Enable(Tools.Cut,           hasSelected);
      Enable(Tools.Copy,          hasSelected);
      Enable(Tools.Paste,         Designer.HasClipboard);
      Enable(Tools.SendToBack,    Designer.HasOverlappedBelow);
      Enable(Tools.BringToFront,  Designer.HasOverlappedOnTop);
      Enable(Tools.SaveAs,        Designer.HasChildren);
      // Save needs both content and unsaved changes, while Save As needs only content.
      Enable(Tools.Save,          Designer.HasChildren && Designer.IsDirty);
      Enable(Tools.ShowInvisible, Designer.HasInvisibleChildren);

      UpdateUiState?.Invoke(this);
    }
  }
}
