/*
 * A list box whose constructor turns off CausesValidation and IntegralHeight. Its designer
 * metadata declares both as defaults, and it hides AllowDrop from the property grid and makes it
 * read-only there.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class ListBoxEx : ListBox
    {
        public ListBoxEx()
        {
            CausesValidation = false;
            // With IntegralHeight off, the list keeps whatever height it is given instead of
            // snapping to a whole number of item rows.
            base.IntegralHeight = false;
        }

        [Browsable(false)]
        [DefaultValue(typeof(bool), "false")]
        [ReadOnly(true)]
        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; }
        }

        [DefaultValue(typeof(bool), "false")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        /// <summary>
        /// Declared virtual as well as new, so derived list boxes can override this hiding
        /// property.
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        public virtual new bool IntegralHeight
        {
            get { return base.IntegralHeight; }
            set { base.IntegralHeight = value; }
        }
    }
}
