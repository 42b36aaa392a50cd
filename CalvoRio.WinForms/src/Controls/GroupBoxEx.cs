/*
 * A group box whose constructor turns off CausesValidation; its designer metadata is attached
 * through a hiding CausesValidation property.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class GroupBoxEx : GroupBox
    {
        public GroupBoxEx()
        {
            CausesValidation = false;
        }

        [DefaultValue(typeof(bool), "true")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }
    }
}
