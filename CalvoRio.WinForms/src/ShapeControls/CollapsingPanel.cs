/*
 * Group panel whose header holds an arrow button that folds the panel down to its header strip and
 * opens it again. Setting IsOpen resizes the panel, swaps the arrow image, runs the OpenChanged
 * hook and then raises IsOpenChanged. OnSizeChanged copies Height into OpenHeight only while the
 * panel is open, and reopening restores that stored height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalvoRio.Core;
using CalvoRio.Drawing;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class CollapsingPanel : GroupPanel
        {
        private const int CollapseButtonSize = 19;

        private const int EdgeOffset = 3;

        private bool _isOpen = true;

        public event Action<CollapsingPanel> IsOpenChanged;

        [Browsable(false)]
        public int OpenHeight { get; private set; } = int.MinValue;


        public CollapsingPanel()
            {
            MinimumSize = new Size(20, Header.Height);

            CollapseButton = new StandardButton { Location = new Point(EdgeOffset, EdgeOffset) };
            // Border, fill and text are removed so the button draws only its centred arrow.
            CollapseButton.Shape.BorderOptions = null;
            CollapseButton.Shape.FillOptions = null;
            CollapseButton.Shape.ImageOptions.Alignment = ContentAlignment.MiddleCenter;
            CollapseButton.Shape.ImageOptions.StandardImage = StandardBitmaps.ArrowUp;
            CollapseButton.Shape.TextOptions = null;
            CollapseButton.Padding = new Padding(0);
            CollapseButton.Size = new Size(CollapseButtonSize, CollapseButtonSize);
            CollapseButton.TabStop = false;
            Header.Controls.Add(CollapseButton);

            // Toggling is wired only when Constants.IsRunMode is true, while the VisibleChanged
            // redraw is always wired; Dispose unhooks both under the same test.
            if (Constants.IsRunMode)
                {
                CollapseButton.Click += CollapseButtonClicked;
                }
            CollapseButton.VisibleChanged += CollapseButtonVisibleChanged;
            }

        public StandardButton CollapseButton { get; }

        protected virtual void CollapseButtonClicked(object sender, EventArgs e)
            {
            ToggleOpen();
            }

        private void CollapseButtonVisibleChanged(object sender, EventArgs e)
            {
            Refresh();
            }

        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                if (Constants.IsRunMode)
                    {
                    CollapseButton.Click -= CollapseButtonClicked;
                    }
                CollapseButton.VisibleChanged -= CollapseButtonVisibleChanged;
                }

            base.Dispose(disposing);
            }

        [DefaultValue(true)]
        public bool IsOpen
            {
            get => _isOpen;
            set
                {
                // Assigning the current value does nothing: no resize, no image swap and no
                // events.
                if (_isOpen != value)
                    {
                    // The flag changes before Height is set, so OnSizeChanged sees the new state
                    // and collapsing never overwrites OpenHeight.
                    _isOpen = value;
                    if (_isOpen)
                        {
                        Height = OpenHeight;
                        CollapseButton.Shape.ImageOptions.StandardImage = StandardBitmaps.ArrowUp;
                        }
                    else
                        {
                        // Collapsed height is the header plus one pixel; the designer's 24-pixel
                        // header gives 25.
                        Height = Header.Height + 1;
                        CollapseButton.Shape.ImageOptions.StandardImage = StandardBitmaps.ArrowDown;
                        }

                    OpenChanged();
                    IsOpenChanged?.Invoke(this);
                    }
                }
            }

        protected override void OnSizeChanged(EventArgs e)
            {
            if (IsOpen)
                {
                OpenHeight = Height;
                }

            base.OnSizeChanged(e);
            }

        protected virtual void OpenChanged()
            {
            // Intentionally left blank
            }

        public void ToggleOpen()
            {
            IsOpen = !IsOpen;
            }
        }
    }
