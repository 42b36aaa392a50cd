/*
 * A checked list box whose constructor turns off CausesValidation and turns on CheckOnClick. Its
 * designer metadata declares those values as the defaults, and it hides AllowDrop from the
 * property grid and makes it read-only there.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class CheckedListBoxEx : CheckedListBox
    {
        public CheckedListBoxEx()
        {
            CausesValidation = false;
            // With CheckOnClick on, a single click toggles an item's check box instead of first
            // only selecting the item.
            CheckOnClick = true;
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

        [DefaultValue(typeof(bool), "true")]
        public bool CheckOnClick
        {
            get { return base.CheckOnClick; }
            set { base.CheckOnClick = value; }
        }
    }
}
