namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Split container with drag-and-drop hidden and no validation by default. ISupportInitialize
    /// is listed here because designer code casts to it and not every runtime's SplitContainer
    /// declares it; the base class implementation is used.
    /// </summary>
    public class SplitContainerEx : SplitContainer, ISupportInitialize
    {
        public SplitContainerEx()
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
