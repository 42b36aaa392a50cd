/*
 * A link label that shows an ellipsis when its text is clipped, does not cause validation and
 * draws links in blue. Its designer metadata declares these values as the defaults.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class LinkLabelEx : LinkLabel
    {
        public LinkLabelEx()
        {
            AutoEllipsis = true;
            CausesValidation = false;
            // Both link colors are set to blue, so a visited link looks the same as one not yet
            // visited.
            LinkColor = VisitedLinkColor = Color.Blue;
        }

        [DefaultValue(typeof(bool), "true")]
        public bool AutoEllipsis
        {
            get { return base.AutoEllipsis; }
            set { base.AutoEllipsis = value; }
        }

        [DefaultValue(typeof(bool), "false")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        [DefaultValue(typeof(Color), "Blue")]
        public new Color LinkColor
        {
            get { return base.LinkColor; }
            set { base.LinkColor = value; }
        }

        [DefaultValue(typeof(Color), "Blue")]
        public new Color VisitedLinkColor
        {
            get { return base.VisitedLinkColor; }
            set { base.VisitedLinkColor = value; }
        }
    }
}
