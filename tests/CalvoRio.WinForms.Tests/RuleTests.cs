/*
 * Checks single rules of the WinForms controls and resources, each test building its own control
 * and asserting the outcome of one input or call. The paste and dialog tests call Ui.Init first.
 * The menu-copy and property-grid tests build their controls without it. The resource test reads
 * the strings and hands two filters to a real SaveFileDialog, so a broken resource fails here
 * rather than in the form that uses it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalvoRio.Core.Patterns;
using CalvoRio.WinForms.Controls;
using Xunit;
using Resources = CalvoRio.WinForms.Properties.Resources;

namespace CalvoRio.WinForms.Tests
{
    /// <summary>
    /// The rules and error paths the forms and controls rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Worked example: for "  1 2  " with leading space allowed and trailing not, only the
        /// right side is cut, giving "  1 2". An all-space paste with neither side allowed trims to
        /// the empty string, even though AllowWhiteSpace is on.
        /// </summary>
        [Theory]
        [InlineData("  1 2  ", false, false, "1 2")]
        [InlineData("  1 2  ", true, false, "  1 2")]
        [InlineData("  1 2  ", false, true, "1 2  ")]
        [InlineData("   ", false, false, "")]
        public void Paste_TrimsEachSideUnlessAllowed(string pasted, bool leading, bool trailing, string expected)
        {
            Ui.Init();
            // AllowNumbers and AllowWhiteSpace are both on so that the digits and the inner space
            // survive. Only the two side flags vary between cases.
            using (var box = new InputValidatedTextBox { AllowNumbers = true, AllowWhiteSpace = true, AllowLeadingWhiteSpace = leading, AllowTrailingWhiteSpace = trailing })
            {
                // The text reaches the box through the real clipboard, so this test needs a
                // session with a clipboard.
                Clipboard.SetText(pasted);
                Ui.Call(box, "WndProc", Message.Create(box.Handle, Ui.WM_PASTE, IntPtr.Zero, IntPtr.Zero));
                Assert.Equal(expected, box.Text);
            }
        }

        [Fact]
        public void ModalForm_EnterAcceptsUnlessCancelHasFocus()
        {
            Ui.Init();
            using (var f = Ui.Shown(new TestDialog()))
            {
                // The check starts from a dialog with no focused control, so the first Return
                // cannot be a key press landing on a button.
                Assert.Null(f.ActiveControl);
                Ui.Key(f, Keys.Return);
                Assert.Equal(DialogResult.OK, f.DialogResult);
                // Focus is moved to Cancel and the key is sent to that button itself, so Return
                // there must give Cancel instead of OK.
                f.ActiveControl = f.Cancel;
                Ui.Key(f.Cancel, Keys.Return);
                Assert.Equal(DialogResult.Cancel, f.DialogResult);
            }
        }

        [Fact]
        public void MenuItemCopy_RunsTheSameClickWithoutSubItems()
        {
            int clicks = 0;
            var image = new Bitmap(16, 16);
            // The source has a click handler, an image, a shortcut and, on the next line, a child
            // item, so the copy can be checked for each of them.
            var source = new ToolStripMenuItemEx("&Cut", image, (s, e) => clicks++) { ShortcutKeys = Keys.Control | Keys.X };
            source.DropDownItems.Add(new ToolStripMenuItemEx("Child"));
            var copy = new ToolStripMenuItemEx(source);
            copy.PerformClick();
            // The tuple compares every property at once. One click shows the copy runs the
            // source's handler, and a count of 0 shows the child items are not carried over.
            Assert.Equal((1, "&Cut", image, Keys.Control | Keys.X, 0), (clicks, copy.Text, copy.Image, copy.ShortcutKeys, copy.DropDownItems.Count));
        }

        /// <summary>
        /// The control is both a Control and an IDirtyObject, and Refresh is overridden to count
        /// calls instead of painting, so the grid's repaint can be counted without a window handle.
        /// </summary>
        private class DirtyCanvas : Control, IDirtyObject
        {
            public bool IsDirty { get; set; }
            public int Refreshes;
            public override void Refresh() => Refreshes++;
        }

        [Fact]
        public void PropertyGridEdit_MarksTheRefreshControlDirtyAndRepaintsIt()
        {
            var canvas = new DirtyCanvas();
            using (var grid = new PropertyGridEx { RefreshControl = canvas, SelectedObject = canvas })
            {
                // Both event arguments are null, so the outcome depends only on how PropertyGridEx
                // handles a change, not on which item changed.
                Ui.Call(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(null, null));
                Assert.Equal((true, 1), (canvas.IsDirty, canvas.Refreshes));
            }
        }

        /// <summary>
        /// The context menu finds its items by text, dialogs reject a bad filter, firmware mode
        /// swaps the word Software, and format strings take their arguments.
        /// </summary>
        [Fact]
        public void Resources_KeepTheConstraintsOfTheirCallers()
        {
            // Distinct over the eight texts gives 8 only when no two menu texts are equal.
            Assert.Equal(8, new[] { Resources.Cut, Resources.Copy, Resources.Paste, Resources.Remove, Resources.BringToFront, Resources.SendToBack, Resources.MakeInvisible, Resources.ShowInvisible }.Distinct().Count());
            using (var dialog = new SaveFileDialog())
            {
                // Assigning an invalid filter to FileDialog.Filter throws ArgumentException, so
                // these two assignments fail the test if either resource is malformed.
                dialog.Filter = Resources.DefaultFileFilter;
                dialog.Filter = Resources.SaveDialogFilter;
            }
            foreach (var text in new[] { Resources.AvailableSoftware, Resources.DownloadAndInstallSoftware, Resources.SoftwareUpdates, Resources.ErrorFailedDigitalSignature, Resources.ErrorFailedDownloadSoftware, Resources.ErrorFailedDownloadSoftwareInformation, Resources.NotificationUpdateDownloaded })
                Assert.True(text.Contains(Resources.SoftwareLower) || text.Contains(Resources.SoftwareUpper), text);
            foreach (var format in new[] { Resources.MouseLocationFormat, Resources.ShapeLocationFormat, Resources.ShapeSizeFormat, Resources.SelectionSizeFormat })
                Assert.Equal(new[] { "{0}", "{1}" }, new[] { "{0}", "{1}" }.Where(format.Contains));
            foreach (var format in new[] { Resources.ShapeNameFormat, Resources.PromptRemoveShapeFormat, Resources.PromptRemoveChildrenFormat, Resources.AddMenuFormat, Resources.AddMenuParentFormat })
                Assert.Contains("{0}", format);
        }
    }
}
