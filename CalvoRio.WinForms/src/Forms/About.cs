using System;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Shapes;
using CalvoRio.WinForms.ShapeControls;

namespace CalvoRio.WinForms.Forms
{
    public partial class About : ModalForm
    {
        public About()
        {
            InitializeComponent();

            //Check if Visual Studio Designer
            if (Constants.IsDesignMode) return;

            // Appends the app title to the caption the resources already set, and fills the
            // version label by formatting its resource text with the title and version as
            // arguments 0 and 1.
            Text += Constants.AppTitle;

            //Get Assembly info
            _appTitleAndVersion.Text = string.Format(_appTitleAndVersion.Text, Constants.AppTitle, Constants.AppVersion);
            _copyright.Text = Constants.AppCopyright;
            Constants.GetLicenseText(out string license, out string fullText);
            _licenseGroup.Text = license;
            _licenseAgreement.Text = fullText;

            //Hide donation button for commercial license
            if (Constants.LicenseType == LicenseTypes.Commercial)
                _donationButton.Visible = false;
        }

        #region Properties

        public Image Logo { get => _logo.Image; set => _logo.Image = value; }

        #endregion

        #region Public Methods

        public static void Show(Form parent)
        {
            // The using block disposes the form as soon as ShowDialog returns, so each call builds
            // a fresh About.
            using (var about = new About())
                about.ShowDialog(parent);
        }

        #endregion

        #region Private Methods

        private void ShowSoftwareUpdate(object sender, EventArgs e)
        {
            using (var softwareUpdate = new SoftwareUpdate())
                softwareUpdate.ShowDialog(this);
        }

        #endregion
    }
}
