/*
 * A label that shows an ellipsis when its text is clipped, has a transparent background and does
 * not cause validation. Its designer metadata declares these as defaults, shows BackColor in the
 * property grid and saves it in designer code, and hides TabIndex from both.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CalvoRio.Core;

    public class LabelEx : Label
    {
        public LabelEx()
        {
            AutoEllipsis = true;
            // BackColor is set through base so that the overriding property is not called during
            // construction.
            base.BackColor = Color.Transparent;
            CausesValidation = false;
        }

        [DefaultValue(typeof(bool), "true")]
        public bool AutoEllipsis
        {
            get { return base.AutoEllipsis; }
            set { base.AutoEllipsis = value; }
        }

        /// <summary>
        /// These attributes show BackColor in the property grid, make it editable there and save it
        /// in designer code, with Transparent as the default that is not written.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Transparent")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ReadOnly(false)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [DefaultValue(typeof(bool), "false")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        private string _formatString;

        [DefaultValue(null)]
        public string FormatString
        {
            get { return _formatString; }
            // The value is only stored here; this class does not apply it to Text.
            set { Utility.SetValue(ref _formatString, value); }
        }

        /// <summary>
        /// TabIndex is hidden from the property grid and not written to designer code.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(int), "0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        public int TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }
    }
}
