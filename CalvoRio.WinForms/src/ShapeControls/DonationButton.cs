/*
 * Fixed button with a currency-symbol icon and the Donate caption; its click passes a fixed
 * absolute donation-page Uri, held statically, to WebUtilityEx.LaunchBrowser.
 */
using System;

using CalvoRio.Core.Networking;
using CalvoRio.WinForms.Properties;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class DonationButton : FixedButton
        {
        private static readonly Uri _payPalUri = new Uri(@"https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID", UriKind.Absolute);

        public DonationButton() : base(Drawing.StandardBitmaps.CurrencySymbol, Resources.Donate)
            {
            }

        protected override void DoWork()
            {
            WebUtilityEx.LaunchBrowser(_payPalUri);
            }
        }
    }
