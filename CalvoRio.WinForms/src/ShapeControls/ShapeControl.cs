/*
 * Hosts a drawing Shape inside a WinForms control. The control copies its enabled, focus and
 * mouse-over state into the shape, forwards its text and font to it, and paints by having the
 * shape render itself. Size stays in sync both ways: resizing the control writes Shape.Rectangle,
 * and Refresh resizes the control when the shape's rectangle has changed. The generic subclass
 * creates a default T and exposes the shape with its own type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Extensions;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;
using CalvoRio.WinForms.Controls;

namespace CalvoRio.WinForms.ShapeControls
{
	public class ShapeControl : MinimalUserControl
	{
		public ShapeControl(Shape shape)
		{
			Shape = shape;
			// Shape must be assigned before this line, because setting Size raises OnSizeChanged,
			// which writes ClientRectangle into Shape.Rectangle.
			Size = Shape.Attributes.Size;
			Shape.ShouldSerializeRectangleEx = false;
			DoubleBuffered = true;
			SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public override Color BackColor
		{
			// Always reports Transparent and ignores writes, since the shape draws the whole
			// appearance.
			get { return Color.Transparent; }
			set { }
		}

		// Use the text of the shape

		[Browsable(true)]
		[ReadOnly(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			// Reads as an empty string when the shape has no TextOptions, and the setter then
			// drops the value.
			get { return Shape.TextOptions?.Text ?? ""; }
			set
			{
				if (Shape.TextOptions != null)
				{
					Shape.TextOptions.Text = value;
					Refresh();
				}
			}
		}

		// Make it browsable in designer

		[Category("Appearance")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DisplayName("Shape Object")]
		[TypeConverter(typeof(ShapeTypeConverter))]
		public Shape Shape { get; }

		// Override to use font from shape in designer

		public override Font Font
		{
			get
			{
				// Falls back to the control's own font when the shape has no TextOptions.
				return Shape.TextOptions != null ? Shape.TextOptions.Font : base.Font;
			}
			set
			{
				if (Shape.TextOptions != null)
				{
					Shape.TextOptions.Font = value;
					Refresh();
				}
				else
				{
					base.Font = value;
				}
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Only a left click triggers the shape's action, but the base handler runs for every
			// button.
			if (e.Button == MouseButtons.Left)
			{
				Shape.DoAction();
			}

			base.OnMouseClick(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// Each state handler copies the state into the shape and repaints before raising the
			// event.
			Shape.Enabled = Enabled;
			Refresh();
			base.OnEnabledChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			Shape.Focused = true;
			Refresh();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Shape.Focused = false;
			Refresh();
			base.OnLostFocus(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			Shape.MouseOver = true;
			Refresh();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Shape.MouseOver = false;
			Refresh();
			base.OnMouseLeave(e);
		}

		// This control doesn't draw its background. If anything needs to be drawn above that, use this.

		protected sealed override void OnPaint(PaintEventArgs e)
		{
			Render(e.Graphics);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Keeps the shape's bounds equal to the client area, so resizing the control drives
			// the shape's geometry.
			Shape.Rectangle = ClientRectangle;
			base.OnSizeChanged(e);
		}

		public override void Refresh()
		{
			// If the shape's rectangle differs, the control is resized instead of repainted. The
			// new Size raises OnSizeChanged, which copies ClientRectangle back, and ResizeRedraw
			// triggers the repaint.
			if (Shape.Rectangle != ClientRectangle)
			{
				Size = Shape.Rectangle.Size;
			}
			else
			{
				base.Refresh();
			}
		}

		protected virtual void Render(Graphics g)
		{
			// A rotated shape renders into its own bitmap. That bitmap is taken with StealBitmap,
			// disposed after drawing, scaled to Size and centred in the client area.
			if (Shape.Rotation > 0)
			{
				Shape.Render(null);

				using (var bitmap = Shape.StealBitmap())
				{
					if (bitmap != null)
					{
						g.DrawImage(bitmap, ClientRectangle.Align(new Rectangle(Point.Empty, bitmap.Size).Scale(Size), ContentAlignment.MiddleCenter));
					}
				}
			}
			else
			{
				// An unrotated shape draws straight onto the paint Graphics.
				Shape.Render(g);
			}
		}

		public bool ShouldSerializeShape()
		{
			// The designer calls this to decide whether Shape is written out, and the decision is
			// delegated to the shared ShouldSerializeMethods instance.
			return Singleton<ShouldSerializeMethods>.Instance.ShouldSerialize(Shape);
		}
	}

	public class ShapeControl<T> : ShapeControl where T : Shape, new()
	{
		public ShapeControl() : this(new T())
		{
		}

		public ShapeControl(T shape) : base(shape)
		{
		}

		/// <summary>
		/// Hides the base Shape with a typed view. The cast holds because both constructors pass
		/// only a T to the base.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DisplayName("Shape Object")]
		[TypeConverter(typeof(ShapeTypeConverter))]
		public new T Shape { get { return (T)base.Shape; } }
	}
}
