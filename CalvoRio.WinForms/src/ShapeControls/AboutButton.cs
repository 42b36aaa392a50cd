/*
 * Fixed icon-and-caption button whose click opens the About dialog modally, owned by this button,
 * and disposes the dialog once it closes.
 */
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.Properties;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class AboutButton : FixedButton
        {
        public AboutButton() : base(Drawing.StandardBitmaps.LetterI, Resources.About)
            {
            }

        protected override void DoWork()
            {
            using (About form = new About())
                {
                form.ShowDialog(this);
                }
            }
        }
    }
