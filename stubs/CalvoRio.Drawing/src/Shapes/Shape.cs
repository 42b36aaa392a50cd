// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using CalvoRio.Drawing.Extensions;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// Base of every shape: a rectangle with option sets (fill, border, icon, text) that it draws
    /// into the Graphics it is given. A shape never moves or resizes itself.
    /// </summary>
    [Serializable]
    public abstract class Shape : IDisposable
    {
        [NonSerialized]
        private Bitmap _bitmap;

        /// <summary>
        /// Starts at (0, 0) with the type's default size and a copy of its default fill.
        /// </summary>
        protected Shape()
        {
            Rectangle = new Rectangle(Point.Empty, Attributes.Size);
            FillOptions = Attributes.FillOptions?.Clone<FillOptions>();
        }

        /// <summary>
        /// What the shape's type declares about itself.
        /// </summary>
        [Browsable(false)]
        public abstract ShapeAttributes Attributes { get; }

        /// <summary>
        /// Bounds in the parent's coordinates, kept exactly as set.
        /// </summary>
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Whether designer code writes Rectangle out.
        /// </summary>
        [Browsable(false)]
        public bool ShouldSerializeRectangleEx { get; set; } = true;

        /// <summary>
        /// The caption; null for none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextOptions TextOptions { get; set; }

        /// <summary>
        /// The icon; null for none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageOptions ImageOptions { get; set; }

        /// <summary>
        /// The background; null for none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillOptions FillOptions { get; set; }

        /// <summary>
        /// The outline; null for none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BorderOptions BorderOptions { get; set; }

        /// <summary>
        /// True when a border is drawn.
        /// </summary>
        [Browsable(false)]
        public bool HasBorder => BorderOptions != null && BorderOptions.Width > 0;

        /// <summary>
        /// False draws the disabled look.
        /// </summary>
        [Browsable(false)]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Draws a focus cue on shapes that can be clicked.
        /// </summary>
        [Browsable(false)]
        public bool Focused { get; set; }

        /// <summary>
        /// Draws the hover look on shapes that can be clicked.
        /// </summary>
        [Browsable(false)]
        public bool MouseOver { get; set; }

        /// <summary>
        /// Hidden shapes are skipped by their container when it renders and finds.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Clips the drawing to the outline.
        /// </summary>
        [Browsable(false)]
        public bool UseClipper { get; set; } = true;

        /// <summary>
        /// Clockwise rotation about the centre, in degrees.
        /// </summary>
        public float Rotation { get; set; }

        /// <summary>
        /// Raised after the shape has drawn itself, with the Graphics and the outline.
        /// </summary>
        [field: NonSerialized]
        public event Action<Shape, Graphics, GraphicsPath> PostRender;

        /// <summary>
        /// A text-only shape, for drawing a caption.
        /// </summary>
        public static Shape CreateForText(Rectangle rectangle, string text, Font font, Color color, ContentAlignment alignment, bool allowHotKeys, bool useClipper, float rotation)
        {
            return new TextShape
            {
                Rectangle = rectangle,
                UseClipper = useClipper,
                Rotation = rotation,
                TextOptions = new TextOptions { Text = text, Font = font, PrimaryColor = color, Alignment = alignment, AllowHotKeys = allowHotKeys },
            };
        }

        /// <summary>
        /// The shape's own click action; none by default.
        /// </summary>
        public virtual void DoAction()
        {
        }

        /// <summary>
        /// Draws the shape at Rectangle under g's transform, then raises PostRender. With a null g
        /// the shape, rotated, is drawn into a bitmap of its own that StealBitmap hands over.
        /// </summary>
        public void Render(Graphics g)
        {
            if (g == null)
            {
                RenderToBitmap();
                return;
            }

            var r = Rectangle;
            if (!r.IsValid())
            {
                return;
            }

            var state = g.Save();
            try
            {
                if (Rotation != 0f)
                {
                    var cx = r.Left + r.Width / 2f;
                    var cy = r.Top + r.Height / 2f;
                    g.TranslateTransform(cx, cy);
                    g.RotateTransform(Rotation);
                    g.TranslateTransform(-cx, -cy);
                }

                using (var outline = CreateOutline())
                {
                    var drawState = g.Save();
                    if (UseClipper)
                    {
                        g.SetClip(outline, CombineMode.Intersect);
                    }
                    Draw(g, outline);
                    g.Restore(drawState);

                    PostRender?.Invoke(this, g, outline);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Hands over the bitmap of the last Render(null), which the caller then owns; null when
        /// there is none.
        /// </summary>
        public Bitmap StealBitmap()
        {
            var bitmap = _bitmap;
            _bitmap = null;
            return bitmap;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bitmap?.Dispose();
                _bitmap = null;
            }
        }

        public bool ShouldSerializeRectangle()
        {
            return ShouldSerializeRectangleEx;
        }

        public bool ShouldSerializeTextOptions()
        {
            return TextOptions != null;
        }

        public bool ShouldSerializeImageOptions()
        {
            return ImageOptions != null;
        }

        public bool ShouldSerializeFillOptions()
        {
            return FillOptions != null;
        }

        public bool ShouldSerializeBorderOptions()
        {
            return BorderOptions != null;
        }

        public bool ShouldSerializeRotation()
        {
            return Rotation != 0f;
        }

        /// <summary>
        /// Shapes that can be clicked show hover and focus.
        /// </summary>
        protected virtual bool IsInteractive => false;

        /// <summary>
        /// False keeps the caption undrawn.
        /// </summary>
        protected virtual bool DrawsText => true;

        /// <summary>
        /// The outline of the shape, in the shape's coordinates.
        /// </summary>
        protected virtual GraphicsPath CreateOutline()
        {
            var path = new GraphicsPath();
            path.AddRectangle(Rectangle);
            return path;
        }

        /// <summary>
        /// Draws fill, hover, icon, caption, border and focus cue, skipping the option sets that are
        /// null.
        /// </summary>
        protected virtual void Draw(Graphics g, GraphicsPath outline)
        {
            var r = Rectangle;

            if (FillOptions != null)
            {
                var brushArea = r;
                brushArea.Inflate(1, 1);
                var mode = FillOptions.FillType == FillTypes.Linear ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
                using (var brush = new LinearGradientBrush(brushArea, Look(FillOptions.PrimaryColor), Look(FillOptions.SecondaryColor), mode))
                {
                    g.FillPath(brush, outline);
                }
            }

            if (IsInteractive && Enabled && MouseOver)
            {
                using (var hover = new SolidBrush(Color.FromArgb(48, SystemColors.Highlight)))
                {
                    g.FillPath(hover, outline);
                }
            }

            // Content keeps clear of the border, with 2 more pixels at the sides.
            var border = HasBorder ? BorderOptions.Width : 0;
            var content = Rectangle.Inflate(r, -border - 2, -border);
            var textArea = content;

            var image = ImageOptions == null ? null
                : ImageOptions.StandardImage != StandardBitmaps.None ? StandardObjects.GetLargestBitmap(ImageOptions.StandardImage, (uint)Math.Max(1, content.Height))
                : ImageOptions.Image;
            if (image != null)
            {
                var imageArea = content.Align(new Rectangle(Point.Empty, image.Size), ImageOptions.Alignment);
                imageArea.Offset(ImageOptions.OffsetX, 0);
                if (Enabled)
                {
                    g.DrawImage(image, imageArea);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, image, imageArea.X, imageArea.Y, Color.Transparent);
                }

                // A caption beside a left-aligned icon starts to its right.
                if (RectangleExtension.Horizontal(ImageOptions.Alignment) == StringAlignment.Near)
                {
                    textArea = Rectangle.FromLTRB(imageArea.Right, content.Top, content.Right, content.Bottom);
                }
            }

            if (DrawsText && !string.IsNullOrEmpty(TextOptions?.Text))
            {
                textArea.Offset(TextOptions.OffsetX, 0);
                using (var format = CreateFormat(TextOptions))
                using (var brush = new SolidBrush(Enabled ? TextOptions.PrimaryColor : SystemColors.GrayText))
                {
                    g.DrawString(TextOptions.Text, TextOptions.Font, brush, textArea, format);
                }
            }

            if (HasBorder)
            {
                float w = BorderOptions.Width;
                using (var pen = new Pen(Look(BorderOptions.PrimaryColor), w))
                {
                    g.DrawRectangle(pen, r.X + w / 2f, r.Y + w / 2f, r.Width - w, r.Height - w);
                }
            }

            if (IsInteractive && Enabled && Focused)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(content, 1, 1));
            }
        }

        /// <summary>
        /// The colour as drawn: greyed when disabled.
        /// </summary>
        private Color Look(Color color)
        {
            if (Enabled)
            {
                return color;
            }

            var grey = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
            grey = grey + (255 - grey) / 3;
            return Color.FromArgb(color.A, grey, grey, grey);
        }

        private static StringFormat CreateFormat(TextOptions options)
        {
            return new StringFormat
            {
                HotkeyPrefix = options.AllowHotKeys ? HotkeyPrefix.Show : HotkeyPrefix.None,
                Trimming = StringTrimming.EllipsisCharacter,
                Alignment = RectangleExtension.Horizontal(options.Alignment),
                LineAlignment = RectangleExtension.Vertical(options.Alignment),
            };
        }

        private void RenderToBitmap()
        {
            _bitmap?.Dispose();
            _bitmap = null;

            var r = Rectangle;
            if (!r.IsValid())
            {
                return;
            }

            // The bitmap holds the rotated shape's bounding box, centred.
            var radians = Rotation * Math.PI / 180.0;
            var cos = Math.Abs(Math.Cos(radians));
            var sin = Math.Abs(Math.Sin(radians));
            var width = Math.Max(1, (int)Math.Ceiling(r.Width * cos + r.Height * sin));
            var height = Math.Max(1, (int)Math.Ceiling(r.Width * sin + r.Height * cos));

            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.TranslateTransform(width / 2f - (r.Left + r.Width / 2f), height / 2f - (r.Top + r.Height / 2f));
                Render(g);
            }
            _bitmap = bitmap;
        }
    }
}
