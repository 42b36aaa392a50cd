/*
 * Lays out a label and at most one other control side by side inside a panel. The label takes the
 * left LabelWidth pixels, the hosted control starts 6 pixels to its right, and a red required
 * marker can appear at the top right. Adding a control makes it the AssociatedControl and hooks
 * its move and resize events. Any change to that control, to the panel's size, to LabelWidth or to
 * IsRequired then runs RecalcLayout, which also resizes the panel to wrap the control. The static
 * FieldsHaveColons and RequiredMarker settings apply to every Field.
 */
namespace CalvoRio.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CalvoRio.Core;
    using CalvoRio.Core.Extensions;
    using CalvoRio.Drawing.Extensions;
    using CalvoRio.Drawing.Shapes;

    /// <summary>
    /// Defines a logical grouping of a <see cref="LabelEx"/> and another control.
    /// </summary>
    public class Field : PanelEx
    {
        /// <summary>
        /// These defaults are shared by every Field, and changing them affects fields created or
        /// updated later.
        /// </summary>
        static Field()
        {
            FieldsHaveColons = true;
            RequiredMarker   = "*";
        }

        public Field()
        {
            Label = new LabelEx
            {
                Name = nameof(Label),
                Size = Size.Empty,

                TextAlign = ContentAlignment.MiddleRight,
            };

            // The LabelText setter runs the colon rule even on an empty string, so the label may
            // start as just ":".
            LabelText = string.Empty;
            // A width under 20 is replaced by 130 in the setter, so this gives the label 130
            // pixels. Because Label is not added yet, the setter skips RecalcLayout here.
            LabelWidth = 0;

            Controls.Add(Label);

            // Resizing raises OnSizeChanged and lays out the label now that it is a child.
            Size = new Size(266, 21);
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public Control AssociatedControl { get; private set; }

        /// <summary>
        /// Re-running layout whenever the hosted control moves or resizes snaps it back into its
        /// slot.
        /// </summary>
        private void AssociatedControlPositionChanged(object sender, EventArgs e)
        {
            RecalcLayout();
        }

        public static bool FieldsHaveColons { get; set; }

        /// <summary>
        /// Returns 0 unless the field is required and a marker string exists. Otherwise it returns
        /// the marker's measured text width plus 3 pixels of spacing. When no Graphics object is
        /// passed in, it makes one for the panel's window handle and disposes it afterwards.
        /// </summary>
        private int GetRequiredMarkerWidth(Graphics g)
        {
            int requiredMarkerWidth = 0;

            if (IsRequired && RequiredMarker != null)
            {
                bool createdGraphicsObject = false;

                if (g == null)
                {
                    g = Graphics.FromHwnd(Handle);
                    createdGraphicsObject = true;
                }

                requiredMarkerWidth = TextOptions.Measure(RequiredMarker, Font, g, null).Width + 3;

                if (createdGraphicsObject)
                {
                    g.Dispose();
                }
            }

            return requiredMarkerWidth;
        }

        private const int ControlOffset = 6;

        private bool _isRequired;

        [DefaultValue(typeof(bool), "false")]
        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                // Layout is re-run only when SetValue reports that the value changed, because the
                // marker width reserved at the right depends on this flag.
                if (Utility.SetValue(ref _isRequired, value))
                {
                    RecalcLayout();
                }
            }
        }

        private LabelEx Label { get; }

        public string LabelText
        {
            get => Label.Text;
            set
            {
                Utility.SetValue(ref value, value);

                if (value == null)
                {
                    value = Label.Name;
                }

                // In design mode, or when colons are turned off, any trailing colon is stripped;
                // otherwise one is ensured. The choice is made at set time only, so later changes
                // to FieldsHaveColons do not touch existing labels.
                if (Constants.IsDesignMode || !FieldsHaveColons)
                {
                    value = value.NotEndWith(":");
                }
                else
                {
                    value = value.EndWith(":");
                }

                Label.Text = value;
            }
        }

        private int _labelWidth;

        public int LabelWidth
        {
            get => _labelWidth;
            set
            {
                // Any width under 20, including 0 and negative values, becomes 130. For example,
                // setting 10 stores 130.
                if (value < 20)
                {
                    value = 130;
                }

                if (Utility.SetValue(ref _labelWidth, value))
                {
                    // The constructor sets LabelWidth before it adds Label, so layout is skipped
                    // until the label is a child.
                    if (Controls.Contains(Label))
                    {
                        RecalcLayout();
                    }
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // This check runs after base.OnControlAdded, so a third control is already in Controls
            // when the exception is thrown.
            if (Controls.Count > 2)
            {
                throw new InvalidOperationException("A Field can only host 2 child controls, its own Label and one additional control.");
            }

            // Any child other than the label becomes the associated control, and its move and
            // resize events are hooked so that layout follows it.
            if (e.Control != Label)
            {
                AssociatedControl = e.Control;

                AssociatedControl.LocationChanged += AssociatedControlPositionChanged;
                AssociatedControl.SizeChanged     += AssociatedControlPositionChanged;
            }

            RecalcLayout();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            if (e.Control != Label)
            {
                // Unhooks the same handlers that OnControlAdded attached before the reference is
                // dropped.
                AssociatedControl.LocationChanged -= AssociatedControlPositionChanged;
                AssociatedControl.SizeChanged     -= AssociatedControlPositionChanged;

                AssociatedControl = null;
            }

            RecalcLayout();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // Children are enabled or disabled together with the panel.
            Label.Enabled = Enabled;
            if (AssociatedControl != null)
            {
                AssociatedControl.Enabled = Enabled;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // The marker is drawn only when GetRequiredMarkerWidth reserved space for it, which
            // means IsRequired is set and RequiredMarker is not null.
            if (GetRequiredMarkerWidth(e.Graphics) > 0)
            {
                // The marker is drawn in red, aligned top-right within the whole client area,
                // inside the strip that layout reserves at the right.
                using (var shape = Shape.CreateForText(ClientRectangle, RequiredMarker, Font, Color.Red, ContentAlignment.TopRight, false, false, 0))
                {
                    shape.Render(e.Graphics);
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            RecalcLayout();
        }

        private bool _inRecalcLayout;

        private void RecalcLayout()
        {
            // Setting the bounds of the associated control and the panel's Size below raises
            // SizeChanged and LocationChanged, which call back into this method. This flag turns
            // those nested calls into no-ops.
            if (_inRecalcLayout)
            {
                return;
            }

            _inRecalcLayout = true;

            // The label's width always equals LabelWidth and its height equals the panel's height.
            Label.Bounds = new Rectangle(0, 0, LabelWidth, Size.Height);
            if (AssociatedControl != null)
            {
                int requiredMarkerWidth = GetRequiredMarkerWidth(null);

                // The control fills the space between the label gap and the marker strip. For
                // example, with LabelWidth 130, panel width 266 and a marker width of 10, it spans
                // x 136 to 256.
                AssociatedControl.Bounds = Rectangle.FromLTRB(LabelWidth + ControlOffset, 0, Size.Width - requiredMarkerWidth, Size.Height);

                // The panel is resized to wrap the control's actual size, which may differ from
                // the bounds just requested. With the numbers above it stays 130 + 6 + 120 + 10 =
                // 266 wide, and its height follows the control.
                Size = new Size(LabelWidth + ControlOffset + AssociatedControl.Width + requiredMarkerWidth, AssociatedControl.Height);
                Label.Height = Size.Height;
            }

            _inRecalcLayout = false;
        }

        public static string RequiredMarker { get; set; }
    }
}
