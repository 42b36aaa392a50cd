/*
 * A check box whose constructor turns off CausesValidation. Its designer metadata hides AllowDrop
 * and makes it read-only in the property grid. Both properties declare false as their default, so
 * the designer writes neither one while it stays false.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class CheckBoxEx : CheckBox
    {
        public CheckBoxEx()
        {
            CausesValidation = false;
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
    }
}
