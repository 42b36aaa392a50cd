/*
 * A combo box that turns off CausesValidation and starts in DropDownList style. Its designer
 * metadata declares both of these as defaults, and it hides AllowDrop from the property grid and
 * makes it read-only there.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class ComboBoxEx : ComboBox
    {
        public ComboBoxEx()
        {
            CausesValidation = false;
            // DropDownList lets the user only pick one of the items and gives no free-text entry,
            // and DropDownStyle's default attribute matches this value.
            DropDownStyle = ComboBoxStyle.DropDownList;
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

        [DefaultValue(typeof(ComboBoxStyle), "DropDownList")]
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set { base.DropDownStyle = value; }
        }
    }
}
