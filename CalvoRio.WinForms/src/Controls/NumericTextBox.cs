namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;

    /// <summary>
    /// Validated text box that accepts digits only unless other characters are allowed.
    /// </summary>
    public class NumericTextBox : InputValidatedTextBox
    {
        public NumericTextBox()
        {
            AllowNumbers = true;
        }

        [DefaultValue(typeof(bool), "true")]
        public override bool AllowNumbers
        {
            get => base.AllowNumbers;
            set => base.AllowNumbers = value;
        }
    }
}
