/*
 * An interactive WinForms editor for a container of shapes, where users select, move, resize, add,
 * remove, reorder, hide, copy and paste child shapes by mouse, keyboard and context menu. A mouse
 * press starts one MouseOperation: a sizer, a drag-drop or a rubberband. Its Stopped handlers
 * apply the result, then dispose and clear the operation. Mutating methods run inside
 * SuspendEventsWhile, whose nesting counter holds back Refresh and StateChanged until the
 * outermost call ends. Setting Selected moves the dotted highlight and recomputes the overlapping
 * shapes that decide which reorder actions are offered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.IO;
using CalvoRio.Core.Patterns;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Extensions;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;
using Message = System.Windows.Forms.Message;
using Resources = CalvoRio.WinForms.Properties.Resources;

namespace CalvoRio.WinForms.ShapeControls
{
  [SuppressMessage( "ReSharper", "PossiblyImpureMethodCallOnReadonlyVariable" )]
  [SuppressMessage( "ReSharper", "ParameterTypeCanBeEnumerable.Local" )]
  [SuppressMessage( "ReSharper", "AccessToModifiedClosure" )]
  public class MultiShapeDesigner : ShapeControl<MultiShapeContainer>, IDirtyObject
  {
    /// <summary>
    /// Cached by ClipboardDataFormat on first use and shared by every designer instance.
    /// </summary>
    private static string      _clipboardFormat;
    private        bool        _isDirty;
    private        Shape       _selected;
    /// <summary>
    /// Nesting counter behind SuspendEvents, so nested SuspendEventsWhile calls keep notifications
    /// suppressed until the outermost one finishes.
    /// </summary>
    private readonly BalancedCount _suspendCount = new BalancedCount();

    public MultiShapeDesigner()
    {
      Shape.ShouldSerializeRectangleEx = true;

      // In design mode the menu is never built, so DefaultContextMenu stays null; OnMouseDown
      // checks for that before using it.
      if (Constants.IsDesignMode)
        return;

      // ReSharper disable once PossiblyImpureMethodCallOnReadonlyVariable
      DefaultContextMenu = new ContextMenuStrip();
      var items          = DefaultContextMenu.Items;

      // OnMouseDown finds these items again by their text through GetItem to toggle visibility, so
      // each resource text must be unique in the menu.
      items.Add(new ToolStripMenuItemEx(Resources.Cut, StandardObjects.GetBitmap(StandardBitmaps.Cut), delegate { Cut(); }));
      items.Add(new ToolStripMenuItemEx(Resources.Copy, StandardObjects.GetBitmap(StandardBitmaps.Copy), delegate { Copy(); }));
      items.Add(new ToolStripMenuItemEx(Resources.Paste, StandardObjects.GetBitmap(StandardBitmaps.Paste), delegate { Paste(ContextMenuLocation); }));
      items.Add(new ToolStripMenuItemEx(Resources.Remove, StandardObjects.GetBitmap(StandardBitmaps.Delete), delegate { RemoveChildPrompt(); }));
      items.Add(new ToolStripMenuItemEx(Resources.BringToFront, StandardObjects.GetBitmap(StandardBitmaps.BringToFront), delegate { BringToFront(); }));
      items.Add(new ToolStripMenuItemEx(Resources.SendToBack, StandardObjects.GetBitmap(StandardBitmaps.SendToBack), delegate { SendToBack(); }));
      items.Add(new ToolStripMenuItemEx(Resources.MakeInvisible, StandardObjects.GetBitmap(StandardBitmaps.Invisible), delegate { MakeInvisible(); }));
      items.Add(new ToolStripMenuItemEx(Resources.ShowInvisible, StandardObjects.GetBitmap(StandardBitmaps.Visible), delegate { ShowInvisibleChildren(); }));

      DefaultContextMenuShapes = new ToolStripMenuItemEx(Resources.Add, StandardObjects.GetBitmap(StandardBitmaps.Add));
      items.Add(DefaultContextMenuShapes);

      // Define child submenu items from ShapeAttribute information
      const int shapeIconSize = 16;

      // Holds the group submenu most recently created by the Enum callback; shapes reported with a
      // null group name are added to that last group.
      ToolStripMenuItemEx groupItemParent = null;
      // A 16x16 rectangle at the origin, used to render each shape type's menu icon through
      // Screenshot.
      var r = new Rectangle(Point.Empty, new Size(shapeIconSize, shapeIconSize));

      Singleton<ShapeManager>.Instance.Enum((attributes, groupName, shortName) =>
      {
        if (groupName != null)
        {
          groupItemParent = new ToolStripMenuItemEx(groupName);
          DefaultContextMenuShapes.DropDownItems.Add(groupItemParent);
        }
        var icon = attributes.CreateShape();
        icon.Rectangle = r;
        var item = new ToolStripMenuItemEx(shortName, Screenshot(icon), delegate(object sender, EventArgs e)
        {
          // When the item is clicked from the context menu, the new shape keeps its default size
          // and its top-left goes where the menu was opened; otherwise AddChild(ShapeAttributes)
          // centres it.
          if (ContextMenuLocation.HasValue)
          {
            var toAdd = ((ShapeAttributes)((ToolStripMenuItemEx)sender).Tag).CreateShape();
            toAdd.Rectangle = new Rectangle(ContextMenuLocation.Value, toAdd.Rectangle.Size);
            AddChild(toAdd);
          }
          else
            AddChild(attributes);
        })
        { Tag = attributes };

        groupItemParent.DropDownItems.Add(item);
      });
    }

    /// <summary>
    /// Returns the added shape, or null without changes if it is already in the list. Selecting it
    /// recomputes overlaps through the Selected setter; otherwise they are recomputed here. One
    /// StateChange fires at the end.
    /// </summary>
    public Shape AddChild(Shape child, bool select = true)
    {
      if (!Shape.Shapes.Contains(child))
        SuspendEventsWhile(delegate
        {
          Shape.Shapes.Add(child);

          // ReSharper disable once ImplicitlyCapturedClosure
          if (@select)
            Selected = child;
          else
            UpdateOverlappingChildren();

          IsDirty = true;
        });
      else
        child = null;

      return child;
    }

    public Shape AddChild(ShapeAttributes attributes, bool select = true)
    {
      var shape = attributes.CreateShape();
      // Centres the default-size rectangle inside the container's rectangle with MiddleCenter
      // alignment before adding.
      shape.Rectangle = Shape.Rectangle.Align(shape.Rectangle, ContentAlignment.MiddleCenter);

      return AddChild(shape, @select);
    }

    public void BringToFront()
    {
      ChangeRenderOrder(true);
    }

    /// <summary>
    /// List order is render order, and a higher index is treated as on top. Overlap arrays are
    /// computed before removal, but indices are looked up after it, so they match the shortened
    /// list. Precondition: the needed array is non-null; the context menu hides the matching item
    /// otherwise.
    /// </summary>
    private void ChangeRenderOrder(bool bringToFront)
    {
      CheckSelected();

      SuspendEventsWhile(delegate
      {
        Shape.Shapes.Remove(Selected);

        var overlapped = bringToFront ? OverlappedOnTop : OverlappedBelow;
        // Example: [A,S,B,C] with S overlapping B and C gives OverlappedOnTop [B,C]; after
        // removing S, C is at 1, so S goes in at 2, giving [A,B,C,S]. Sending back [A,B,S] with
        // OverlappedBelow [A,B] inserts at A's index 0, giving [S,A,B].
        var index      = bringToFront ? Shape.Shapes.IndexOf(overlapped[overlapped.Length - 1]) + 1 : Shape.Shapes.IndexOf(overlapped[0]);
        Shape.Shapes.Insert(index, Selected);

        UpdateOverlappingChildren();
        IsDirty = true;
      });
    }

    public void CheckClipboard()
    {
      if (!HasClipboard)
        throw new InvalidOperationException("The Clipboard is empty.");
    }

    public void CheckSerializer()
    {
      if (Serializer == null)
        throw new InvalidOperationException("The Serializer is null.");
    }

    public void CheckSelected()
    {
      if (Selected == null)
        throw new InvalidOperationException("No shapes are selected.");
    }


    /// <summary>
    /// Ends any running gesture before the shapes go away. Open passes false because it sets its
    /// own size from the loaded file.
    /// </summary>
    public void Clear(bool setSizeToDefault = true)
    {
      SuspendEventsWhile(delegate
      {
        EndMouseOperation();
        Shape.Clear();
        FileName = null;
        Selected = null;
        if (setSizeToDefault)
          Size = Shape.Attributes.Size;
        IsDirty          = false;
      });
    }

    /// <summary>
    /// Derived from the application title with spaces removed, so designers in the same application
    /// share one clipboard format.
    /// </summary>
    private static   string ClipboardDataFormat => _clipboardFormat ?? (_clipboardFormat = Constants.AppTitle.Replace( " ", null ) + "ClipboardDataFormat");

    /// <summary>
    /// Set only while the context menu is open; the Paste and add-shape handlers use it as the
    /// target point.
    /// </summary>
    private Point? ContextMenuLocation { get; set; }

    /// <summary>
    /// Packs the selected shape first, then every shape EnumChildren reports for it; Paste treats
    /// index 0 as the shape to position.
    /// </summary>
    public string Copy()
    {
      CheckSerializer();

      var multiShape   = new MultiShapeContainer();
      multiShape.Shapes.Add(Selected);

      Shape.EnumChildren(Selected, child=>
      {
        multiShape.Shapes.Add(child);
        return true;
      });

      var success = false;
      var data    = Serializer.ToString( multiShape );
      var format  = ClipboardDataFormat;

      // Clipboard.SetData throws while another process holds the clipboard, so up to ten attempts
      // are made, 100 ms apart. The method returns null if all of them fail.
      for (var attempt=0; attempt<10; attempt++)
      {
        try
        {
          Clipboard.SetData(format, data);
          success = true;
          // Notifies listeners so items that depend on HasClipboard can be refreshed.
          StateChange();
        }
        catch
        {
          Thread.Sleep(100);
          continue;
        }

        break;
      }

      if (!success)
        return null;

      return data;
    }

    public string Cut()
    {
      string result = null;
      // The selection is removed only when the copy reached the clipboard, and the suspension
      // yields a single state change.
      SuspendEventsWhile(delegate
      {
        result = Copy();
        if (result != null)
          RemoveChild();
      });

      return result;
    }

    [Browsable( false )]
    [ReadOnly( true )]
    public ContextMenuStrip DefaultContextMenu { get; set; }

    [Browsable( false )]
    public ToolStripMenuItemEx DefaultContextMenuShapes { get; }

    public void EndMouseOperation()
    {
      MouseOperation?.Stop( false );
    }

    [Browsable( false )]
    public string FileName { get; private set; }

    [Browsable(false)]
    public bool HasChildren => Shape.Shapes.Count > 0;

    [Browsable( false )]
    public bool HasClipboard => Clipboard.GetData( ClipboardDataFormat ) != null;

    [Browsable(false)]
    public bool HasInvisibleChildren
    {
      get
      {
        var result = false;

        // Returning !result stops the walk as soon as one hidden shape is found.
        Shape.EnumChildren(s =>
        {
          if (!s.Visible)
            result = true;

          return !result;
        });

        return result;
      }
    }

    [Browsable( false )]
    public bool HasOverlappedBelow => OverlappedBelow != null;

    [Browsable( false )]
    public bool HasOverlappedOnTop => OverlappedOnTop != null;

    [Browsable(false)]
    public bool HasSelected => Selected != null;

    [Browsable( false )]
    [ReadOnly( true )]
    public bool IsDirty
    {
      get => _isDirty;
      set
      {
        // A real change notifies listeners; setting true when already dirty only repaints, and
        // setting false when already clean does nothing.
        if (Utility.SetValue(ref _isDirty, value))
          StateChange();
        else if (value)
          Refresh();
      }
    }

    [Browsable(false)]
    private bool IsMouseBusy => MouseOperation != null;

    /// <summary>
    /// Hit-tests a 4-pixel band inside the selected shape's border, only for sizeable shapes of at
    /// least 12x12. Example: a selection at (10,10) sized 100x50 gives Right 110 and Top 10, so
    /// mouse (108,12) yields Up plus Right. Points in the interior yield None.
    /// </summary>
    public SizeModes IsSizeable( Point ptMouse )
    {
      var result = SizeModes.None;

      if (Selected != null && Selected.Attributes.CanSize)
      {
        var sel = Selected.Rectangle;
        // Rectangle.Contains excludes the right and bottom edges, so the band lies just inside
        // them.
        if (sel.Width >= 12 && sel.Height >= 12 && sel.Contains(ptMouse))
        {
          var left  = ptMouse.X <= sel.Left + 4;
          var right = ptMouse.X >= (sel.Right - 4);

          if (ptMouse.Y <= sel.Top + 4)
          {
            result = SizeModes.Up;
            if (left)
              result = result.Add(SizeModes.Left);
            else if (right)
              result = result.Add(SizeModes.Right);
          }
          else if (ptMouse.Y >= (sel.Bottom - 4))
          {
            result = SizeModes.Down;
            if (left)
              result = result.Add(SizeModes.Left);
            else if (right)
              result = result.Add(SizeModes.Right);
          }
          else if (left)
            result = SizeModes.Left;
          else if (right)
            result = SizeModes.Right;
        }
      }

      return result;
    }

    public void MakeInvisible()
    {
      CheckSelected();

      Selected.Visible = false;
      // Clearing the selection repaints and raises StateChanged through the Selected setter.
      Selected         = null;
    }

    /// <summary>
    /// Clamps the new top-left so the shape stays inside the control and writes the clamped value
    /// back through ref for callers' status text. Example: Width 300, shape width 80, requested X
    /// 250 becomes 220; negative values become 0. Descendants move by the same offset.
    /// </summary>
    public void MoveChild( ref Point location, Shape child = null )
    {
      if (child == null)
      {
        CheckSelected();
        child = Selected;
      }

      var oldLoc = child.Rectangle.Location;

      location.X = Math.Max(0, location.X);
      location.Y = Math.Max(0, location.Y);

      // This clamp runs after the zero clamp, so a shape wider than the control ends at a negative
      // X.
      if (location.X + child.Rectangle.Width > Width)
        location.X = Width - child.Rectangle.Width;

      if (location.Y + child.Rectangle.Height > Height)
        location.Y = Height - child.Rectangle.Height;

      if (location != oldLoc)
      {
        var offset = new Point(location.X - oldLoc.X, location.Y - oldLoc.Y);
        Shape.EnumChildren(child, c => 
        { c.Rectangle    = new Rectangle(c.Rectangle.Left + offset.X, c.Rectangle.Top + offset.Y, 
                                         c.Rectangle.Width, c.Rectangle.Height); return true; });

        child.Rectangle = new Rectangle(location, child.Rectangle.Size);

        UpdateOverlappingChildren();
        IsDirty = true;
      }
    }
    /// <summary>
    /// The running gesture; null when idle, cleared by the last Stopped handler added in
    /// OnMouseDown.
    /// </summary>
    private MouseOperation MouseOperation { get; set; }

    public event Action<MultiShapeDesigner, IEnumerable<string>> MouseStatusChanged;

    protected override void OnMouseDown( MouseEventArgs e )
    {
      // Finds a top-level menu item by its displayed text; every top-level item is a
      // ToolStripMenuItemEx, so the cast holds.
      ToolStripMenuItemEx GetItem(string s)
      {
        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (ToolStripMenuItemEx item in DefaultContextMenu.Items)
          if (item.Text == s)
            return item;

        return null;
      }

      base.OnMouseDown( e );

      SetMouseStatus( e.Location );

      // While a gesture runs, further presses only update the status text.
      if (IsMouseBusy)
        return;

      if (e.Button == MouseButtons.Left)
      {
        var sizeMode = IsSizeable( e.Location );
        // A press in the resize band takes priority over dragging or selecting.
        if (sizeMode != SizeModes.None && HasSelected)
        {
          MouseOperation = new ShapeSizer(this, e.Location, Selected, sizeMode, (sender, mouseLocation) => { SetMouseStatus( mouseLocation ); Refresh(); });
          MouseOperation.Stopped += (sender, success) =>
          {
            var sizer    = (ShapeSizer)sender;
            var selected = Selected;
            // A cancelled resize puts back the starting location and size. The shape is marked
            // dirty only if the location or size differs from where the resize started.
            if (!success)
              selected.Rectangle = sizer.StartingRectangle;
            else if (selected.Rectangle.Location != sizer.StartingRectangle.Location ||
                     selected.Rectangle.Size != sizer.StartingRectangle.Size)
              IsDirty = true;
          };
        }
        else if (SelectChildAt( e.Location ))
        {
          // The drag image is a snapshot of the selected shape and its children. On success the
          // drop point goes through MoveChild, so it is clamped to the control.
          MouseOperation = new MouseDragDrop(this, e.Location, Selected.Rectangle, Screenshot(), (sender, mouseLocation) => SetMouseStatus( mouseLocation, ((MouseDragDrop)sender).DragImageLocation ));
          MouseOperation.Stopped += (sender, success) =>
          {
            if (success)
            {
              var pt = ((MouseDragDrop)sender).DragImageLocation;
              MoveChild( ref pt );
            }
          };
        }
        else
        {
          // A press on empty space has already cleared the selection in SelectChildAt, so a band
          // that encloses nothing leaves nothing selected.
          MouseOperation = new Rubberband( this, e.Location, (sender, mouseLocation) => SetMouseStatus( mouseLocation, rubberBandSize: ((Rubberband)sender).LastRectangle.Size ));
          MouseOperation.Stopped += (sender, success) =>
          {
            if (success)
            {
              var children = Shape.FindChildrenIn( ((Rubberband)sender).LastRectangle );
              // When several shapes lie inside the band, the last one returned is selected.
              if (children != null)
                Selected = children[children.Length - 1];
            }
          };
        }

        // Added after the gesture-specific handler, so multicast order applies the gesture result
        // before the operation is disposed and cleared.
        MouseOperation.Stopped += (sender, success) =>
        {
          MouseOperation.Dispose();
          MouseOperation = null;
          Cursor         = Cursors.Default;

          Refresh();
        };
      }
      else if (e.Button == MouseButtons.Right)
      {
        // Selects the shape under the pointer, or clears the selection, before deciding which
        // items to show.
        SelectChildAt( e.Location );

        if (DefaultContextMenu != null)
        {
          var cut  = GetItem(Resources.Cut);
          var copy = GetItem(Resources.Copy);

          cut.Visible = copy.Visible =
          GetItem(Resources.Remove).Visible =
          GetItem(Resources.MakeInvisible).Visible = HasSelected;

          GetItem(Resources.Paste).Visible          = HasClipboard;
          GetItem(Resources.SendToBack).Visible     = HasOverlappedBelow;
          GetItem(Resources.BringToFront).Visible   = HasOverlappedOnTop;
          GetItem(Resources.ShowInvisible).Visible  = HasInvisibleChildren;

          ContextMenuLocation = e.Location;
          DefaultContextMenu.Show( this, e.Location );
          // Pumps messages until the menu closes, then clears ContextMenuLocation so it is set
          // only while the menu is open.
          while (DefaultContextMenu.Visible)
            Application.DoEvents();
          ContextMenuLocation = null;
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove( e );

      if (IsMouseBusy)
        return;

      SetMouseStatus( e.Location );
      // Shows a resize cursor over the border band and the default cursor elsewhere.
      var sizeMode = IsSizeable( e.Location );
      Cursor       = ShapeSizer.SizeModeToCursor( sizeMode );
    }

    public void Open(string fileName)
    {
      // Loading happens before Clear, so a failed read throws and leaves the current content
      // untouched.
      var container = Serializer.FromFile<MultiShapeContainer>( fileName );

      SuspendEventsWhile(delegate
      {
        Clear( false );
        Shape.Shapes = container.Shapes;
        Size         = container.Rectangle.Size;
        FileName     = fileName;
        IsDirty      = false;
      });
    }

    [Browsable(false)]
    public Shape[] OverlappedBelow { get; private set; }

    [Browsable(false)]
    public Shape[] OverlappedOnTop { get; private set; }

    /// <summary>
    /// Deserialized shapes are new instances, so one clipboard copy can be pasted many times. Every
    /// shape is appended on top, then the first one is placed at the given point or the client
    /// centre, with clamping, and the rest move by the same offset.
    /// </summary>
    public void Paste(Point? location = null)
    {
      CheckClipboard();
      CheckSerializer();

      var container = Serializer.FromString<MultiShapeContainer>( (string) Clipboard.GetData(ClipboardDataFormat) );
      var top       = container.Shapes[0];
      Shape.Shapes.AddRange( container.Shapes );

      SuspendEventsWhile(delegate
      {
        var pt = location ?? ClientRectangle.Center();
        MoveChild( ref pt, top );

        IsDirty  = true;
        Selected = top;
      });
    }

    protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
    {
      var handled = false;
      var xDelta  = 0;
      var yDelta  = 0;

      switch (keyData)
      {
        case Keys.Down:  yDelta = 1; break;
        case Keys.Left:  xDelta = -1; break;
        case Keys.Right: xDelta = 1; break;
        case Keys.Up:    yDelta = -1; break;
      }
      if (xDelta != 0 || yDelta != 0)
      {
        // During a gesture the arrow keys move the system cursor one pixel at a time.
        if (IsMouseBusy)
        {
          handled                  = true;
          Cursor.Position = new Point(Cursor.Position.X + xDelta, Cursor.Position.Y + yDelta);
        }
        else if (HasSelected)
        {
          // With no gesture, the arrow keys nudge the selected shape one pixel through MoveChild,
          // and the status text shows the clamped position.
          handled       = true;
          var pos         = Selected.Rectangle.Location;
          pos.X += xDelta;
          pos.Y += yDelta;
          MoveChild( ref pos );

          SetMouseStatus(PointToClient( Cursor.Position ), pos);
        }
      }
      else if (!IsMouseBusy)
      {
        // Tab and Shift+Tab cycle the selection in render order only when no gesture is running.
        switch (keyData)
        {
          case Keys.Tab: handled = true; SelectNextChild(); break;
          case Keys.Tab | Keys.Shift: handled = true; SelectPreviousChild(); break;
        }
      }

      // Keys handled here are not passed to the base implementation.
      return handled || base.ProcessCmdKey( ref msg, keyData );
    }

    public override void Refresh()
    {
      // Suppressed while events are suspended; the StateChange at the end of SuspendEventsWhile
      // repaints once.
      if (!SuspendEvents)
        base.Refresh();
    }

    /// <summary>
    /// Removes the selected child
    /// </summary>
    public Shape RemoveChild(bool removeChildren = true)
    {
      var result = Selected;

      // With removeChildren false, only the selected shape leaves the list and its children stay.
      SuspendEventsWhile(delegate
      {
        if (removeChildren)
          Shape.EnumChildren(Selected, s =>
          {
            Shape.Shapes.Remove(s);
            return true;
          });

        Shape.Shapes.Remove(result);
        Selected = null;
        IsDirty  = true;
      });

      return result;
    }

    /// <summary>
    /// Yes removes the shape and its children. No removes only the shape, and only when it has
    /// children, so for a childless shape No does nothing. The result is the removed shape or null;
    /// the hosting form must be a BaseForm.
    /// </summary>
    public Shape RemoveChildPrompt()
    {
      Shape result    = null;
      var    children = SelectedHasChildren;

      var prompt = Resources.PromptRemoveShapeFormat;
      if (children)
        prompt = string.Format( Resources.PromptRemoveChildrenFormat, Selected.Attributes.ShortName );
      else
        prompt = string.Format( prompt, Selected.Attributes.ShortName );

      switch (((BaseForm)FindForm()).ShowMessageBox( prompt, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question ))
      {
        case DialogResult.Yes:    result = RemoveChild();                     break;
        case DialogResult.No:     if (children) result = RemoveChild( false ); break;
        case DialogResult.Cancel: break;
      }

      return result;
    }

    public void Save(string fileName = null)
    {
      // Writes to the given name or the current FileName; FileName changes only when a new name is
      // passed. If the write throws, IsDirty stays as it was.
      Serializer.ToFile( Shape, fileName ?? FileName );
      if (fileName != null)
        FileName = fileName;
      IsDirty    = false;
    }

    public Bitmap Screenshot()
    {
      CheckSelected();
      return Screenshot( Selected );
    }

    /// <summary>
    /// Returns a new bitmap sized to the shape, which the caller owns. The transform maps the
    /// shape's top-left to (0,0); for example, a shape at (40,30) sized 100x60 fills a 100x60
    /// bitmap. Children render after the shape, and anything outside its bounds is clipped.
    /// </summary>
    public Bitmap Screenshot(Shape shape)
    {
      var result = new Bitmap( shape.Rectangle.Width, shape.Rectangle.Height );
      using (var ig = Graphics.FromImage( result ))
      using (var m = new Matrix())
      {
        m.Translate( -shape.Rectangle.Left, -shape.Rectangle.Top );
        ig.Transform = m;
        shape.Render( ig );

        Shape.EnumChildren(shape, s =>
        {
          s.Render( ig );
          return true;
        }, false );
      }

      return result;
    }
    [Browsable( false )]
    [ReadOnly( true )]
    public Shape Selected
    {
      get => _selected;
      // Moves the HighlightBorder subscription from the old shape to the new one, so only the
      // selected shape draws the dotted frame. Assigning the current shape again does nothing.
      set
      {
        var oldShape = _selected;
        if (Utility.SetValue(ref _selected, value))
        {
          if (oldShape != null)
            oldShape.PostRender -= HighlightBorder;

          if (value != null)
            value.PostRender += HighlightBorder;
          UpdateOverlappingChildren();
          StateChange();
        }
      }
    }

    /// <summary>
    /// Runs after the shape renders, as a PostRender handler, and draws a 2-pixel dotted black
    /// frame on the shape's rectangle.
    /// </summary>
    private static void HighlightBorder(Shape shape, Graphics g, GraphicsPath path)
    {
      using (var pen = new Pen( Brushes.Black, 2 ) { DashStyle = DashStyle.Dot })
        g.DrawRectangle( pen, shape.Rectangle );
    }

    [Browsable( false )]
    public bool SelectedHasChildren
    {
      get
      {
        var result = false;

        // The walk stops at the first child found, so the result only says whether any child
        // exists.
        if (HasSelected)
          Shape.EnumChildren(Selected, notUsed =>
          {
            result = true;
            return !result;
          });

        return result;
      }
    }
    /// <summary>
    /// Clears the selection when no shape is at the point.
    /// </summary>
    public bool SelectChildAt(Point pt)
    {
      Selected = Shape.FindChildAt( pt );

      return Selected != null;
    }

    public void SelectNextChild()
    {
      // Wraps to the first shape after the last one or when nothing is selected; with three
      // shapes, index 2 goes to 0.
      if (HasChildren)
      {
        if (Selected == null || Selected == Shape.Shapes[Shape.Shapes.Count - 1])
          Selected = Shape.Shapes[0];
        else
          Selected = Shape.Shapes[Shape.Shapes.IndexOf(Selected) + 1];
      }
    }

    public void SelectPreviousChild()
    {
      // Wraps to the last shape before the first one or when nothing is selected.
      if (HasChildren)
      {
        if (Selected == null || Selected == Shape.Shapes[0])
          Selected = Shape.Shapes[Shape.Shapes.Count - 1];
        else
          Selected = Shape.Shapes[Shape.Shapes.IndexOf(Selected) - 1];
      }
    }

    public void SendToBack()
    {
      ChangeRenderOrder( false );
    }
    /// <summary>
    /// Shared by all designers. Copy and Paste check it through CheckSerializer, while Open and
    /// Save call it without that check.
    /// </summary>
    [Browsable( false )]
    [ReadOnly( true )]
    public static ISerializer Serializer { get; set; }

    /// <summary>
    /// Does nothing when neither a status bar nor a listener is present. shapePosition overrides
    /// the stored location during drags and nudges, and a rubberband size is appended when given.
    /// </summary>
    private void SetMouseStatus( Point mouse, Point? shapePosition = null, Size? rubberBandSize = null )
    {
      var handler = MouseStatusChanged;
      if (handler == null && StatusBar == null)
        return;

      var msgs = new List<string> { string.Format( Resources.MouseLocationFormat, mouse.X, mouse.Y ) };

      if (HasSelected)
      {
        var selected = Selected;
        msgs.Add( string.Format( Resources.ShapeNameFormat, selected.Attributes.ShortName ) );
        msgs.Add( string.Format( Resources.ShapeLocationFormat,
                                 shapePosition?.X ?? selected.Rectangle.Location.X,
                                 shapePosition?.Y ?? selected.Rectangle.Location.Y ) );
        msgs.Add( string.Format( Resources.ShapeSizeFormat, selected.Rectangle.Size.Width, selected.Rectangle.Size.Height ) );
      }

      if (rubberBandSize.HasValue)
        msgs.Add( string.Format( Resources.SelectionSizeFormat, rubberBandSize.Value.Width, rubberBandSize.Value.Height ) );

      StatusBar?.SetMultiPart( msgs, "  |  " );
      handler?.Invoke( this, msgs );
    }

    /// <summary>
    /// Makes any hidden children visible
    /// </summary>
    /// <returns>True if any shape was changed</returns>
    public bool ShowInvisibleChildren()
    {
      var result = false;

      // The callback always returns true, so every hidden shape becomes visible; IsDirty is not
      // changed.
      Shape.EnumChildren(s =>
      {
        if (!s.Visible)
          s.Visible = result = true;

        return true;
      });

      if (result)
        StateChange();

      return result;
    }

    private void StateChange()
    {
      // Suppressed while events are suspended; SuspendEventsWhile calls it again once the count
      // reaches zero.
      if (!SuspendEvents)
      {
        Refresh();
        StateChanged?.Invoke( this );
      }
    }

    public event Action<MultiShapeDesigner> StateChanged;
    public StatusBar StatusBar { get; set; }

    /// <summary>
    /// Not a flag: true increments and false decrements, so each true must be paired with a false.
    /// </summary>
    private bool SuspendEvents
    {
      get => _suspendCount.Count > 0;
      set
      {
        if (value)
          _suspendCount.Increment();
        else
          _suspendCount.Decrement();
      }
    }

    private void SuspendEventsWhile( Action callback )
    {
      // The finally block keeps the count balanced on exceptions. The closing StateChange runs
      // only after a normal return and only at the outermost level.
      SuspendEvents = true;
      try
      {
        callback();
      }
      finally
      {
        SuspendEvents = false;
      }
      if (!SuspendEvents)
        StateChange();
    }

    /// <summary>
    /// Splits the shapes whose rectangles intersect the selected one by list position. Lower
    /// indices count as below and higher ones as on top; for example, [A,S,B] with both overlapping
    /// S gives below [A] and above [B]. An empty side is left null.
    /// </summary>
    private void UpdateOverlappingChildren()
    {
      OverlappedOnTop = OverlappedBelow = null;
      if (Selected != null)
      {
        var below = new List<Shape>();
        var above = new List<Shape>();
        var rect  = Selected.Rectangle;
        var idx   = Shape.Shapes.IndexOf( Selected );
        for (int i = 0; i < Shape.Shapes.Count; i++)
        {
          var child = Shape.Shapes[i];
          if (child != Selected && rect.IntersectsWith( child.Rectangle ))
          {
            if (i < idx)
              below.Add( child );
            else
              above.Add( child );
          }
        }

        if (below.Count > 0)
          OverlappedBelow = below.ToArray();
        if (above.Count > 0)
          OverlappedOnTop = above.ToArray();
      }
    }
  }
}
