/*
 * A PictureBox that turns CausesValidation off in its constructor. It redeclares that property
 * with a false DefaultValue so the designer does not serialize the new default, and it hides
 * AllowDrop from the property grid as read-only.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Picture box with drag-and-drop hidden and no validation by default.
    /// </summary>
    public class PictureBoxEx : PictureBox
    {
        public PictureBoxEx()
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

        /// <summary>
        /// CausesValidation is hidden with new rather than overridden; both accessors pass straight
        /// through.
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        public new bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }
    }
}
