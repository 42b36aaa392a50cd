/*
 * Panel with a LargeLabel header across its top: the designer code creates the header,
 * OnSizeChanged stretches it to the panel's width, and Text reads and writes the header's text.
 * InteriorRectangle is the area below the header, which derived panels use to place their content.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace CalvoRio.WinForms.ShapeControls
    {
    public partial class GroupPanel : Panel
        {
        private LargeLabel _header;

        public GroupPanel()
            {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            }

        [Browsable(false), ReadOnly(true)]
        public LargeLabel Header => _header;

        public Rectangle InteriorRectangle => new Rectangle(0, Header.Height, Width, Height - Header.Height);

        protected override void OnSizeChanged(EventArgs e)
            {
            if (Header != null)
                {
                Header.Width = Width;
                }

            base.OnSizeChanged(e);
            }

        [Browsable(true),
            ReadOnly(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
            {
            get => _header.Text;
            set => _header.Text = value;
            }
        }
    }
