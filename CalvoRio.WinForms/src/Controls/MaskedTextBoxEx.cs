/*
 * A masked text box whose constructor turns off CausesValidation. Its designer metadata hides
 * AllowDrop from the property grid and makes it read-only there, and declares false as the default
 * for both properties.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class MaskedTextBoxEx : MaskedTextBox
    {
        public MaskedTextBoxEx()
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
