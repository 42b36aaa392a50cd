/*
 * Implements mouse-driven interactions on a WinForms control, plus a recent-files menu helper.
 * MouseOperation hooks the control's MouseMove, MouseUp and KeyDown events and captures the mouse.
 * It ends through Stop: mouse-up or Return counts as success, while Escape or disposal counts as a
 * cancel. ShapeSizer drags a Shape's edges within min/max limits and an optional aspect ratio,
 * MouseDragDrop paints a dragged image over a hatched screenshot, and Rubberband draws a dashed
 * selection box. The screenshot extensions copy the control's on-screen pixels.
 * MostRecentlyUsedFileList keeps a capped, case-insensitively de-duplicated list that it mirrors
 * into a menu's drop-down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Extensions;
using CalvoRio.Drawing.Shapes;

namespace CalvoRio.WinForms
{
	internal class ShapeSizer : MouseOperation
	{
		/// <summary>
		/// Snaps the start point onto the edge being dragged. For example, with SizeModes.Top, a
		/// rectangle Top of 40 and a mouse y of 43, y becomes 40 and the cursor jumps there, so
		/// later deltas are measured from the edge itself.
		/// </summary>
		public ShapeSizer(Control control, Point mouseLocation, Shape shape, SizeModes sizeMode, Action<MouseOperation, Point> hotTrackingCallback)
			: base(control, mouseLocation, hotTrackingCallback)
		{
			Mode = sizeMode;
			Shape = shape;
			StartingRectangle = shape.Rectangle;

			var x = mouseLocation.X;
			var y = mouseLocation.Y;
			if(sizeMode.Contains(SizeModes.Top))
			{
				y = StartingRectangle.Top;
			}
			else if(sizeMode.Contains(SizeModes.Bottom))
			{
				y = StartingRectangle.Bottom;
			}
			if(sizeMode.Contains(SizeModes.Left))
			{
				x = StartingRectangle.Left;
			}
			else if(sizeMode.Contains(SizeModes.Right))
			{
				x = StartingRectangle.Right;
			}
			if(Shape.Attributes.Options.Contains(ShapeControlOptions.KeepAspect))
			{
				var maxWidth = 0;
				var maxHeight = 0;
				// KeepAspect only applies to single-edge modes. For corner modes AspectRatio stays
				// null, so MaxSize also stays null.
				if(sizeMode == SizeModes.Bottom || sizeMode == SizeModes.Top)
				{
					// Worked example: a 100x50 shape at Left 20 in a 320-wide container gives
					// AspectRatio 2, maxWidth 300 and maxHeight 150.
					AspectRatio = (float)StartingRectangle.Width / StartingRectangle.Height;
					var heightMod = (float)StartingRectangle.Height / StartingRectangle.Width;
					maxWidth = Container.Width - StartingRectangle.Left;
					maxHeight = (int)(maxWidth * heightMod);
				}
				else if(sizeMode == SizeModes.Left || sizeMode == SizeModes.Right)
				{
					// Here the ratio is inverted (height over width) because OnMouseMove derives
					// yMove from xMove for horizontal edges.
					AspectRatio = (float)StartingRectangle.Height / StartingRectangle.Width;
					var widthMod = (float)StartingRectangle.Width / StartingRectangle.Height;
					maxHeight = Container.Height - StartingRectangle.Top;
					maxWidth = (int)(maxHeight * widthMod);
				}
				if(AspectRatio != null)
				{
					MaxSize = new Size(maxWidth, maxHeight);
				}
			}
			if(x != mouseLocation.X || y != mouseLocation.Y)
			{
				//Adjust the mouse to the edge being sized
				StartingPoint = new Point(x, y);
				// While MouseBusy is set, OnMouseMove returns early, so the cursor reposition is
				// not treated as a user drag.
				MouseBusy = true;
				Cursor.Position = Container.PointToScreen(StartingPoint);
				MouseBusy = false;
			}
		}

		private float? AspectRatio { get; }

		private Size? MaxSize { get; }

		private Shape Shape { get; }

		public Rectangle StartingRectangle { get; }

		private SizeModes Mode { get; }

		private bool MouseBusy { get; }

		/// <summary>
		/// Deltas are always taken from StartingPoint and applied to StartingRectangle, not
		/// accumulated, so each move recomputes the rectangle from the original. The mouse is first
		/// clamped to the container's bounds.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(MouseBusy)
			{
				return;
			}
			var mouseLocation = new Point(Math.Min(Math.Max(0, e.X), Container.Width), Math.Min(Math.Max(0, e.Y), Container.Height));
			var xMove = mouseLocation.X - StartingPoint.X;
			var yMove = mouseLocation.Y - StartingPoint.Y;
			if(xMove == 0 && yMove == 0)
			{
				//Nothing to do
				return;
			}

			var rectangle = StartingRectangle;
			var attributes = Shape.Attributes;
			var mode = Mode;
			if(AspectRatio != null)
			{
				//We're preserving the aspect ratio of the object
				//Adjust xMove or yMove to make that happen
				if(Mode == SizeModes.Bottom || Mode == SizeModes.Top)
				{
					//All movement is based on the change in 'y'
					xMove = (int)(yMove * AspectRatio.Value);
					// The second edge moves with the first to keep the ratio. For example,
					// dragging Bottom down 10 with ratio 2 gives an xMove of 20 on the right edge.
					// For Top, an upward yMove of -10 is negated to +20, so the shape still grows
					// rightward.
					mode = mode.Add(SizeModes.Right);
					if(Mode == SizeModes.Top)
					{
						xMove = -xMove;
					}
				}
				else
				{
					//All movement is based on the change in 'x'
					yMove = (int)(xMove * AspectRatio.Value);
					mode = mode.Add(SizeModes.Bottom);
					if(Mode == SizeModes.Left)
					{
						// Example: Left moved by -10 with ratio 0.5 gives a yMove of -5, which is
						// negated to +5, so the bottom edge grows as the left edge moves out.
						yMove = -yMove;
					}
				}
			}
			if(mode.Contains(SizeModes.Top))
			{
				// The top is held at least MinimumSize.Height above the bottom. For example, with
				// Bottom 200, min 20 and a proposed top of 190, the result is 180. If the height
				// would exceed MaximumSize.Height, the top is pulled back down.
				var nextTop = Math.Min(rectangle.Top + yMove, rectangle.Bottom - attributes.MinimumSize.Height);
				if(rectangle.Bottom - nextTop > attributes.MaximumSize.Height)
				{
					//Makes it look like we're hitting a wall
					nextTop = rectangle.Bottom - attributes.MaximumSize.Height;
				}
				rectangle = Rectangle.FromLTRB(rectangle.Left, nextTop, rectangle.Right, rectangle.Bottom);
			}
			else if(mode.Contains(SizeModes.Bottom))
			{
				// The maximum limit is applied first and the minimum after, so the minimum wins if
				// they conflict. The result is also capped at the container height.
				var nextBottom = Math.Min(rectangle.Bottom + yMove, rectangle.Top + attributes.MaximumSize.Height);
				if(nextBottom - rectangle.Top < attributes.MinimumSize.Height)
				{
					//Makes it look like we're hitting a wall
					nextBottom = rectangle.Top + attributes.MinimumSize.Height;
				}
				rectangle = Rectangle.FromLTRB(rectangle.Left, rectangle.Top, rectangle.Right, Math.Min(Container.Height, nextBottom));
			}
			if(mode.Contains(SizeModes.Left))
			{
				var nextLeft = Math.Min(rectangle.Left + xMove, rectangle.Right - attributes.MinimumSize.Width);
				if(rectangle.Right - nextLeft > attributes.MaximumSize.Width)
				{
					//Makes it look like we're hitting a wall
					nextLeft = rectangle.Right - attributes.MaximumSize.Width;
				}
				rectangle = Rectangle.FromLTRB(nextLeft, rectangle.Top, rectangle.Right, rectangle.Bottom);
			}
			else if(mode.Contains(SizeModes.Right))
			{
				var nextRight = Math.Min(rectangle.Right + xMove, rectangle.Left + attributes.MaximumSize.Width);
				if(nextRight - rectangle.Left < attributes.MinimumSize.Width)
				{
					//Makes it look like we're hitting a wall
					nextRight = rectangle.Left + attributes.MinimumSize.Width;
				}
				rectangle = Rectangle.FromLTRB(rectangle.Left, rectangle.Top, Math.Min(Container.Width, nextRight), rectangle.Bottom);
			}
			// If the aspect-derived MaxSize is exceeded, the size is forced to MaxSize and the
			// location is left unchanged, which keeps the shape from sliding. Size and location
			// are written to Shape.Rectangle in separate steps for this reason.
			var set = true;
			if(MaxSize != null)
			{
				if(rectangle.Size.Width > MaxSize.Value.Width || rectangle.Size.Height > MaxSize.Value.Height)
				{
					rectangle.Size = MaxSize.Value;
					set = false;
				}
			}
			if(set)
			{
				//Only update the location if we're not hitting a wall
				Shape.Rectangle = new Rectangle(rectangle.Location, Shape.Rectangle.Size);
			}
			Shape.Rectangle = new Rectangle(Shape.Rectangle.Location, rectangle.Size);
		}
		/// <summary>
		/// Single edges map to the NS/WE arrows. Corners map as Top+Left or Bottom+Right to NWSE,
		/// and Top+Right or Bottom+Left to NESW. Any other combination returns the default cursor.
		/// </summary>
		public static Cursor SizeModeToCursor(SizeModes mode)
		{
			Cursor cursor = Cursors.Default;
			switch(mode)
			{
				case SizeModes.Top:
				case SizeModes.Bottom:
					cursor = Cursors.SizeNS;
					break;
				case SizeModes.Left:
				case SizeModes.Right:
					cursor = Cursors.SizeWE;
					break;
				default:
					if(mode.Contains(SizeModes.Top))
					{
						cursor = (mode.Contains(SizeModes.Left) ? Cursors.SizeNWSE : Cursors.SizeNESW);
					}
					else if(mode.Contains(SizeModes.Bottom))
					{
						cursor = (mode.Contains(SizeModes.Left) ? Cursors.SizeNESW : Cursors.SizeNWSE);
					}
					break;
			}
			return cursor;
		}
	}

	public static class WinFormExtensions
	{
		//Snapshot the screen of a control
		private static Bitmap Screenshot(this Control c, Rectangle? captureArea, Rectangle? removeArea)
		{
			Bitmap image = null;
			// The capture area is in client coordinates and defaults to the whole client
			// rectangle. When the area is not valid, the method returns null and the caller gets
			// no bitmap.
			Rectangle r = (captureArea ?? c.ClientRectangle);
			if(r.IsValid())
			{
				image = new Bitmap(r.Width, r.Height);
				using(var g = Graphics.FromImage(image))
				{
					// CopyFromScreen copies the actual screen pixels, so any window overlapping
					// the control is captured too. The image starts at Point.Empty, so removeArea
					// is drawn in bitmap coordinates.
					g.CopyFromScreen(c.PointToScreen(r.Location), Point.Empty, r.Size, CopyPixelOperation.SourceCopy);
					if(removeArea != null && removeArea.Value.IsValid())
					{
						using(HatchBrush hatchArea = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.LightGray))
						{
							g.FillRectangle(hatchArea, removeArea.Value);
						}
					}
				}
			}
			return image;
		}

		public static Bitmap Screenshot(this Control c, Rectangle? area = null)
		{
			return Screenshot(c, area, null);
		}

		public static Bitmap ScreenshotRemove(this Control c, Rectangle remove)
		{
			return Screenshot(c, null, remove);
		}
	}

	public class MostRecentlyUsedFileList
	{
		/// <summary>
		/// Values below 1 throw, so Trim always leaves at least one entry.
		/// </summary>
		public MostRecentlyUsedFileList(int maxFiles = 8)
		{
			if(maxFiles < 1)
			{
				throw new ArgumentOutOfRangeException();
			}
			List = new List<string>();
			MaxFiles = maxFiles;
		}
		public const string DefaultSerializationName = "MRU";

		public void AddFile(string fileName)
		{
			StringExtension.StringOrNull(ref fileName, true, true);
			// The new name goes to the front, and an older duplicate is found by skipping index 0
			// and comparing case-insensitively. For example, adding "a.txt" to [b.txt, A.TXT]
			// gives [a.txt, b.txt, A.TXT], then index 2 is removed to give [a.txt, b.txt]. Trim
			// then drops the oldest entries beyond MaxFiles.
			List.Insert(0, fileName);
			var existingIndex = IndexOfFile(fileName, true);
			if(existingIndex != -1)
			{
				List.RemoveAt(existingIndex);
			}
			Trim();
			UpdateMenuItem();
		}

		public void Deserialize(System.Runtime.Serialization.SerializationInfo info, string name = DefaultSerializationName, bool throwIfNotFound = false)
		{
			// Any exception, such as a missing key or a wrong type, is swallowed unless
			// throwIfNotFound is set.
			try
			{
				List = (List<string>)info.GetValue(name, typeof(List<string>));
				Trim();
				UpdateMenuItem();
			}
			catch
			{
				if(throwIfNotFound)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Visits names from most to least recent and stops as soon as the callback returns false.
		/// </summary>
		public void EnumFiles(Func<string, bool> callback)
		{
			foreach(var item in List)
			{
				if(!callback(item))
				{
					//Stop
					break;
				}
			}
		}

		public event Action<MostRecentlyUsedFileList, string> FileSelected;

		/// <summary>
		/// The file name comes from the Tag set in UpdateMenuItem. A click is ignored when nothing
		/// subscribes to FileSelected.
		/// </summary>
		private void HandleMenuItemClick(object sender, EventArgs e)
		{
			var fileSelected = FileSelected;
			if(fileSelected != null)
			{
				var fileName = ((ToolStripMenuItem)sender).Tag as string;
				if(!StringExtension.StringOrNull(ref fileName, true, false))
				{
					throw new InvalidOperationException("The menu item Tag property does not specify a file name string.");
				}
				fileSelected(this, fileName);
			}
		}

		private int IndexOfFile(string fileName, bool skipFirst)
		{
			var index = -1;
			for(int i = skipFirst ? 1 : 0; i < List.Count; i++)
			{
				if(string.Equals(fileName, List[i], StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					break;
				}
			}
			return index;
		}

		private List<string> List { get; set; }

		private int MaxFiles { get; }

		private ToolStripMenuItem _menuItem;
		public ToolStripMenuItem MenuItem
		{
			get { return _menuItem; }
			set
			{
				if(Utility.SetValue(ref _menuItem, value))
				{
					UpdateMenuItem();
				}
			}
		}

		public bool RemoveFile(string fileName)
		{
			var existingIndex = IndexOfFile(fileName, false);
			if(existingIndex > -1)
			{
				List.RemoveAt(existingIndex);
				UpdateMenuItem();
			}
			return existingIndex > -1;
		}

		public void Serialize(System.Runtime.Serialization.SerializationInfo info, string name = DefaultSerializationName)
		{
			info.AddValue(name, List);
		}

		//Removes files from the list that don't exist
		public void Scrub()
		{
			var count = 0;
			var max = List.Count;
			var scrubbed = false;
			// After a removal, count and max both step back, so the item that shifted into the
			// vacated slot is checked next. For example, in [x, gone, y], "gone" is removed and
			// "y" is then tested at index 1.
			while(count < max)
			{
				if(!System.IO.File.Exists(List[count]))
				{
					List.RemoveAt(count);
					scrubbed = true;
					count--;
					max--;
				}
				count++;
			}
			if(scrubbed)
			{
				UpdateMenuItem();
			}
		}

		private void Trim()
		{
			var count = List.Count;
			if(count > MaxFiles)
			{
				List.RemoveRange(MaxFiles, count - MaxFiles);
			}
		}

		/// <summary>
		/// Rebuilds the whole drop-down on each call. Labels are numbered from 1 with a leading
		/// '&amp;', which makes the digit the item's access key. The parent item is disabled when
		/// the list is empty.
		/// </summary>
		public void UpdateMenuItem()
		{
			if(MenuItem == null)
			{
				return;
			}
			var items = MenuItem.DropDownItems;
			items.Clear();
			var index = 0;
			EnumFiles((fileName) =>
			{
				items.Add(new ToolStripMenuItem(string.Format("&{0} {1}", ++index, fileName), null, HandleMenuItemClick) { Tag = fileName });
				return true;
			});
			MenuItem.Enabled = items.Count > 0;
		}
	}

	public class MouseDragDrop : MouseOperation
	{
		//dragImage is an option to reduce Screen captures when using a panel.... there's a LOT of panels!
		public MouseDragDrop(Control container, Point mouseLocation, Rectangle dragArea, Bitmap dragImage = null, Action<MouseOperation, Point> hotTrackingCallback = null) : base(container, mouseLocation, hotTrackingCallback)
		{
			// CaptureOffset keeps the grab point fixed relative to the image while dragging. The
			// background screenshot hatches out the original area, so the item appears lifted from
			// its place.
			CaptureOffset = new Point(mouseLocation.X - dragArea.Left, mouseLocation.Y - dragArea.Top);
			// A caller-supplied bitmap is also disposed in Disposing, so passing it in hands over
			// ownership.
			DragImage = dragImage ?? container.Screenshot(dragArea);
			DragImageLocation = dragArea.Location;
			Screenshot = container.ScreenshotRemove(dragArea);
		}

		private Point CaptureOffset { get; }

		protected override void Disposing()
		{
			// DragImage is released before base.Disposing calls Stop(false), so OnStopped and
			// Stopped handlers see it as null when the operation ends through disposal.
			DragImage?.Dispose();
			DragImage = null;
			base.Disposing();
		}

		private Bitmap DragImage { get; set; }

		public Point DragImageLocation { get; private set; }

		protected override void OnMouseMove(MouseEventArgs e)
		{
			//Determine new XY of dragImage
			Point dragImageLocation = new Point(e.Location.X - CaptureOffset.X, e.Location.Y - CaptureOffset.Y);
			// The image is kept fully inside the container. The Min calls run last, so they win
			// when the image is larger than the container. Example: a 400-wide container, a
			// 100-wide image, mouse x 390 and offset 10 give 380, which is clamped to 300.
			dragImageLocation.X = Math.Max(0, dragImageLocation.X);
			dragImageLocation.Y = Math.Max(0, dragImageLocation.Y);
			dragImageLocation.X = Math.Min(Container.Width - DragImage.Width, dragImageLocation.X);
			dragImageLocation.Y = Math.Min(Container.Height - DragImage.Height, dragImageLocation.Y);
			// Redraws only when the position changes, repainting the full background and then the
			// image on top of it.
			if(DragImageLocation != dragImageLocation)
			{
				//Draw
				using(var g = Container.CreateGraphics())
				using(var w = new DoubleBufferedGraphics(g, new Rectangle(0, 0, Screenshot.Width, Screenshot.Height), true, true))
				{
					w.Graphics.DrawImage(Screenshot, 0, 0);
					w.Graphics.DrawImage(DragImage, dragImageLocation);
				}
				DragImageLocation = dragImageLocation;
			}
		}
	}

	//Abstract class for any mouse operation
	//Subscribe to Stopped to handle when the op completes
	//The op is canceled if Escape is invoked and success is passed as `false`
	public abstract class MouseOperation : DisposableObject
	{
		protected MouseOperation(Control container, Point mouseLocation, Action<MouseOperation, Point> hotTrackingCallback = null)
		{
			Container = container;
			StartingPoint = mouseLocation;
			HotTrackingCallback = hotTrackingCallback;
			//Hook events
			container.MouseMove += OnMouseMove;
			container.MouseUp += OnMouseUp;
			container.KeyDown += OnKeyDown;
			//Enable capture to global mouse messages
			container.Capture = true;
		}

		protected Control Container { get; }

		/// <summary>
		/// Disposing before a normal finish reports a cancel. After Stop has already run, this call
		/// does nothing.
		/// </summary>
		protected override void Disposing()
		{
			Stop(false);
		}

		private Action<MouseOperation, Point> HotTrackingCallback { get; }

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Return:
					Stop();
					break;
				case Keys.Escape:
					Stop(false);
					break;
			}
		}
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// The subclass updates its state first, then the hot-tracking callback receives the
			// raw, unclamped mouse location.
			OnMouseMove(e);
			HotTrackingCallback?.Invoke(this, e.Location);
		}
		protected abstract void OnMouseMove(MouseEventArgs e);
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			// Any button release ends the operation as a success.
			Stop();
		}

		//Can be overridden... can call via base.OnStopped(success)
		protected virtual void OnStopped(bool success)
		{
		}

		private Bitmap _screenshot;
		protected Bitmap Screenshot
		{
			// The whole client area is captured lazily on first read and kept until Stop clears
			// it. Subclasses that draw before reading it would capture their own drawing.
			get
			{
				if(_screenshot == null)
				{
					_screenshot = Container.Screenshot();
				}
				return _screenshot;
			}
			set
			{
				var screenShot = _screenshot;
				// The replaced bitmap is disposed, so anything holding the old Screenshot must not
				// use it after the property is reassigned.
				if(Utility.SetValue(ref _screenshot, value))
				{
					screenShot?.Dispose();
				}
			}
		}
		protected Point StartingPoint { get; set; }

		public void Stop(bool success = true)
		{
			// Stop runs only once, so the first call decides the success value. OnStopped and
			// Stopped run after the events are unhooked but before Screenshot is released, so
			// handlers can still read the screenshot.
			if(!StopCalled)
			{
				StopCalled = true;  //OnStopped can call Stop(), so guard against recursion
									//unhook events
				Container.MouseMove -= OnMouseMove;
				Container.MouseUp -= OnMouseUp;
				Container.KeyDown -= OnKeyDown;
				Container.Capture = false;
				OnStopped(success);
				Stopped?.Invoke(this, success);
				Screenshot = null;
			}
		}

		private bool StopCalled { get; set; }

		public event Action<MouseOperation, bool> Stopped;
	}

	public class Rubberband : MouseOperation
	{
		public Rubberband(Control control, Point mouseLocation, Action<MouseOperation, Point> hotTracking = null) : this(control, mouseLocation, Color.Black, hotTracking)
		{
		}

		public Rubberband(Control control, Point mouseLocation, Color lineColor, Action<MouseOperation, Point> hotTracking = null) : base(control, mouseLocation, hotTracking)
		{
			LineOptions.PrimaryColor = lineColor;
		}

		public Rectangle LastRectangle { get; private set; }

		private BorderOptions LineOptions { get; } = new BorderOptions();

		protected override void OnMouseMove(MouseEventArgs e)
		{
			var lastRectangle = LastRectangle;
			// Normalize lets the box be dragged in any direction from StartingPoint.
			LastRectangle = Rectangle.FromLTRB(StartingPoint.X, StartingPoint.Y, e.X, e.Y).Normalize();
			using(var g = Container.CreateGraphics())
			using(var w = new DoubleBufferedGraphics(g, Container.ClientRectangle, true, true))
			{
				// The previous box is erased by redrawing that region from the screenshot,
				// inflated by 1 pixel to cover the pen's outline. On the first move LastRectangle
				// is still empty, so nothing is erased.
				if(!lastRectangle.IsEmpty)
				{
					lastRectangle.Inflate(1, 1);
					w.Graphics.DrawImage(Screenshot, lastRectangle, lastRectangle, GraphicsUnit.Pixel);
				}
				if(LastRectangle.IsValid())
				{
					LineOptions.UseSolidPen(pen =>
					{
						pen.DashStyle = DashStyle.Dash;
						w.Graphics.DrawRectangle(pen, LastRectangle);
					});
				}
			}
		}
	}
}
