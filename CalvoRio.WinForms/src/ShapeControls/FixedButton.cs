using System;
using System.ComponentModel;
using System.Drawing;

using CalvoRio.Core;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Shapes;

namespace CalvoRio.WinForms.ShapeControls
    {
    /// <summary>
    /// Subclasses supply an icon, a caption and a click action; the caption cannot be changed
    /// through Text.
    /// </summary>
    public abstract class FixedButton : StandardButton
        {
        protected abstract void DoWork();

        protected FixedButton(StandardBitmaps bitmap, string text)
            {
            // The icon and caption are set only at run time, so the designer shows the bare base
            // button. The base constructor already ran OnSizeChanged before Bitmap was set, so the
            // icon is fitted here once more.
            if (Constants.IsRunMode)
                {
                Bitmap = bitmap;
                Shape.TextOptions.Text = text;
                if (Height > 6)
                    {
                    Shape.ImageOptions.Image = StandardObjects.GetLargestBitmap(Bitmap, (uint)(Height - 6));
                    }
                }
            }

        private StandardBitmaps Bitmap { get; }

        /// <summary>
        /// Sealed so that every click goes to DoWork; base click handling never runs.
        /// </summary>
        protected sealed override void OnClick(EventArgs e)
            {
            DoWork();
            }

        protected override void OnSizeChanged(EventArgs e)
            {
            base.OnSizeChanged(e);
            // The icon is fitted to the height minus 6 pixels, so heights of 6 or less keep the
            // previous image.
            if (Constants.IsRunMode && Height > 6)
                {
                Shape.ImageOptions.Image = StandardObjects.GetLargestBitmap(Bitmap, (uint)(Height - 6));
                }
            }

        [Browsable(false),
            ReadOnly(true)]
        public new Shape Shape => base.Shape;

        [Browsable(false),
            ReadOnly(true)]
        public override string Text
            {
            get => Shape.TextOptions.Text;
            // Assignments are ignored so that designer or caller writes cannot replace the fixed
            // caption.
            set
                {
                // Intentionally left blank
                }
            }
        }
    }
