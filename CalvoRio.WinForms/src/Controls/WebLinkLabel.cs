namespace CalvoRio.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using CalvoRio.Core.Networking;

    /// <summary>
    /// Link label that opens Url in the default browser when its link is clicked.
    /// </summary>
    public class WebLinkLabel : LinkLabelEx
    {
        /// <summary>
        /// Url as an absolute address: http:// is put in front when it has no scheme, e.g.
        /// "vendor-site.example" opens "http://vendor-site.example/". Null when Url is blank.
        /// </summary>
        [Browsable(false)]
        public Uri LinkUri => string.IsNullOrWhiteSpace(Url) ? null : new Uri(Url.Contains("://") ? Url : "http://" + Url);

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);

            if (LinkUri != null)
            {
                WebUtilityEx.LaunchBrowser(LinkUri);
            }
        }

        [DefaultValue(null)]
        public string Url { get; set; }
    }
}
