namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    using CalvoRio.Core.Patterns;

    /// <summary>
    /// Property grid whose description pane height can be set, and which refreshes another
    /// control after each edit made in the grid.
    /// </summary>
    public class PropertyGridEx : PropertyGrid
    {
        public PropertyGridEx()
        {
            CausesValidation = false;
        }

        [DefaultValue(typeof(bool), "false")]
        public new bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        /// <summary>
        /// The description pane is a private field of the base class, named differently on .NET
        /// Framework and on Mono; null when neither is found.
        /// </summary>
        private Control HelpPane
        {
            get
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                var info = typeof(PropertyGrid).GetField("doccomment", flags) ?? typeof(PropertyGrid).GetField("help_panel", flags);

                return info?.GetValue(this) as Control;
            }
        }

        /// <summary>
        /// Height of the description pane, best effort: when the pane cannot be found the value is
        /// only stored.
        /// </summary>
        private int _helpHeight;

        public int HelpHeight
        {
            get => HelpPane?.Height ?? _helpHeight;
            set
            {
                _helpHeight = value;

                var pane = HelpPane;

                if (pane != null)
                {
                    // .NET Framework keeps its own pane height unless the pane counts as sized by
                    // the user.
                    pane.GetType().GetField("userSized", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(pane, true);
                    pane.Height = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// An edit in the grid changes the object shown, so the control drawing it is refreshed,
        /// and marked dirty when it keeps such a flag.
        /// </summary>
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);

            if (RefreshControl is IDirtyObject dirtyObject)
            {
                dirtyObject.IsDirty = true;
            }

            RefreshControl?.Refresh();
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public Control RefreshControl { get; set; }
    }
}
