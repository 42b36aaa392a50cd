// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace CalvoRio.Drawing
{
    /// <summary>
    /// An off-screen Graphics for an area of a target, in the target's coordinates. Dispose copies
    /// what was drawn onto the target in one step; pixels not drawn leave the target unchanged.
    /// </summary>
    public class DoubleBufferedGraphics : IDisposable
    {
        private readonly Bitmap _buffer;
        private readonly Graphics _target;
        private readonly Rectangle _area;
        private readonly bool _copyOnDispose;

        /// <param name="matchTarget">Draw with the target's smoothing, text and interpolation settings.</param>
        /// <param name="copyOnDispose">Copy the buffer to the target on Dispose; otherwise it is dropped.</param>
        public DoubleBufferedGraphics(Graphics target, Rectangle area, bool matchTarget, bool copyOnDispose)
        {
            _target = target;
            _area = area;
            _copyOnDispose = copyOnDispose;
            // The buffer starts transparent, so only what the caller draws covers the target.
            _buffer = new Bitmap(Math.Max(1, area.Width), Math.Max(1, area.Height), PixelFormat.Format32bppArgb);
            Graphics = Graphics.FromImage(_buffer);
            Graphics.TranslateTransform(-area.X, -area.Y);

            if (matchTarget)
            {
                Graphics.SmoothingMode = target.SmoothingMode;
                Graphics.TextRenderingHint = target.TextRenderingHint;
                Graphics.InterpolationMode = target.InterpolationMode;
                Graphics.PixelOffsetMode = target.PixelOffsetMode;
            }
        }

        /// <summary>
        /// Draw here; coordinates are those of the target.
        /// </summary>
        public Graphics Graphics { get; }

        public void Dispose()
        {
            Graphics.Dispose();
            if (_copyOnDispose)
            {
                var mode = _target.CompositingMode;
                _target.CompositingMode = CompositingMode.SourceOver;
                _target.DrawImage(_buffer, new Rectangle(_area.Location, _buffer.Size), 0, 0, _buffer.Width, _buffer.Height, GraphicsUnit.Pixel);
                _target.CompositingMode = mode;
            }

            _buffer.Dispose();
        }
    }
}
