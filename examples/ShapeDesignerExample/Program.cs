using System;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.MiniApps;
using CalvoRio.WinForms.ShapeControls;

namespace ShapeDesignerExample
{
    /// <summary>
    /// Hosts the ShapeDesigner mini app: initializes the library, hands the designer a serializer
    /// and shows the control filling a BaseForm.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Constants.Initialize(LicenseTypes.Free, "Shape Designer Example");
            MultiShapeDesigner.Serializer = new BinarySerializer();

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    /// <summary>
    /// BaseForm's constructor is protected, so the host derives its own form.
    /// </summary>
    public class MainForm : BaseForm
    {
        public MainForm()
        {
            var designer = new ShapeDesigner { Dock = DockStyle.Fill };
            // The designer comes back at the size it was closed at (MiniAppConfiguration); the
            // window adopts it before the control fills it.
            ClientSize = designer.Size;
            Text = Constants.AppTitle;
            Controls.Add(designer);
        }
    }
}
