namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;

    /// <summary>
    /// Panel with drag-and-drop hidden and no validation by default. It adds no child controls of
    /// its own, so subclasses such as Field can count theirs.
    /// </summary>
    public class PanelEx : System.Windows.Forms.Panel
    {
        public PanelEx()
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
