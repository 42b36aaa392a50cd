/*
 * A list view that starts in Details view with full-row selection and grid lines. AutoSizeColumns
 * sizes each column to its longest text. When owner drawing is on, column headers are drawn with a
 * caller-supplied Shape if one is set, while items and subitems always use the default drawing.
 * AllowDrop is hidden from the property grid and made read-only there.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CalvoRio.Drawing.Extensions;
    using CalvoRio.Drawing.Shapes;

    public class ListViewEx : ListView
    {
        /// <summary>
        /// Sets the values the attributes below declare as defaults, which the designer then
        /// leaves out of generated code.
        /// </summary>
        public ListViewEx()
        {
            CausesValidation = false;
            FullRowSelect    = true;
            GridLines        = true;
            View             = View.Details;
        }

        [Browsable(false)]
        [DefaultValue(typeof(bool), "false")]
        [ReadOnly(true)]
        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; }
        }

        /// <summary>
        /// Sets a row height from the font and gives every column the measured width of its longest
        /// text plus padding.
        /// </summary>
        public void AutoSizeColumns()
        {
            // The 1-pixel-wide images add almost no width. Their height, the height of "M" plus 3,
            // sets a minimum row height in Details view.
            SmallImageList = new ImageList
            {
                ImageSize = new Size(1, Font.Measure("M").Height + 3 /* Heading icon plus padding */)
            };

            for (int i = 0; i < Columns.Count; i++)
            {
                // The header text is the first candidate, so a column is never narrower than its
                // heading.
                string widestContents = Columns[i].Text;

                foreach (ListViewItem item in Items)
                {
                    // Items with fewer subitems than there are columns are skipped for the missing
                    // columns.
                    if (i < item.SubItems.Count)
                    {
                        string subText = item.SubItems[i].Text;
                        if (subText != null)
                        {
                            // Picks the longest string by character count rather than by measured
                            // width, so only that one string is measured.
                            if (widestContents == null || subText.Length > widestContents.Length)
                            {
                                widestContents = subText;
                            }
                        }
                    }
                }

                // Add sorting icon space to header
                const int padding = 22;
                // For example, if the widest string measures 80 pixels, the column gets 22 + 80 =
                // 102 pixels; a null candidate gives just the 22 pixels of padding.
                int width = padding + (widestContents == null ? 0 : Font.Measure(widestContents).Width);

                Columns[i].Width = width;
            }
        }

        [DefaultValue(typeof(bool), "false")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        /// <summary>
        /// One Shape instance is used for every header; it is changed and rendered for each one in
        /// turn.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public Shape ColumnHeaderShape { get; set; }

        [DefaultValue(typeof(bool), "true")]
        public bool FullRowSelect
        {
            get { return base.FullRowSelect; }
            set { base.FullRowSelect = value; }
        }

        [DefaultValue(typeof(bool), "true")]
        public bool GridLines
        {
            get { return base.GridLines; }
            set { base.GridLines = value; }
        }

        /// <summary>
        /// These draw handlers run only when OwnerDraw is on. A header uses ColumnHeaderShape when
        /// one is set and falls back to default drawing when it is not.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            var shape = ColumnHeaderShape;

            if (shape != null)
            {
                // The shared shape takes this header's bounds and text before it is rendered.
                shape.Rectangle       = e.Bounds;
                shape.TextOptions.Text = e.Header.Text;
                shape.Render(e.Graphics);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Items and subitems always use the built-in drawing, so owner drawing changes only the
        /// headers.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        [DefaultValue(typeof(View), "Details")]
        public new View View
        {
            get { return base.View; }
            set { base.View = value; }
        }
    }
}
