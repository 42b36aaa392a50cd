namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// User control with drag-and-drop hidden and no validation by default. The constructor
    /// leaves Text, Font and Size alone: subclasses such as ShapeControl override them with
    /// members that work only after their own constructor has run.
    /// </summary>
    public class MinimalUserControl : UserControl
    {
        public MinimalUserControl()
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
