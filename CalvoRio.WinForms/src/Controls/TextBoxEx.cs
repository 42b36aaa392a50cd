namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Text box with drag-and-drop hidden and no validation by default; the base of
    /// InputValidatedTextBox.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public TextBoxEx()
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
