/*
 * Drives the library's dialogs, shape controls, input controls, mouse operations, recent-file list
 * and text-format conversions on real WinForms forms and controls. Most tests show a TestDialog,
 * add controls to it, pump messages with Application.DoEvents where layout or painting has to
 * happen first, then check exact coordinates, dialog results, raised events and drawn pixels.
 * Feedback records the countdown callbacks it receives, and FlagsEditorHost stands in for a
 * property grid's context and editor service so FlagsEditor can run without a grid. The
 * recent-file test keeps its files in a fresh temporary directory that is deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalvoRio.Core;
using CalvoRio.Core.Strings;
using CalvoRio.Core.Timers;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Extensions;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.ShapeControls;
using Xunit;
using StatusBar = CalvoRio.WinForms.ShapeControls.StatusBar;

namespace CalvoRio.WinForms.Tests
{
    /// <summary>
    /// Forms, shape and input controls, mouse operations and text formats, through the real forms and controls.
    /// </summary>
    public class FormsAndControlsTests
    {
        [Fact]
        public void ModalFormShortcutsEnterEscapeAndControlAtPoint()
        {
            Ui.Init();
            // The form is placed away from the screen origin so control lookups can show they use
            // client coordinates.
            using (var f = new TestDialog { StartPosition = FormStartPosition.Manual, Location = new Point(300, 200), ClientSize = new Size(400, 200) })
            {
                var panel = new PanelEx { Bounds = new Rectangle(10, 10, 120, 80) };
                var label = new LabelEx { Bounds = new Rectangle(5, 5, 60, 20) };
                var box = new TextBoxEx { Multiline = true, Bounds = new Rectangle(150, 10, 100, 60) };
                panel.Controls.Add(label);
                f.Controls.AddRange(new Control[] { panel, box });
                int fired = 0;
                bool allowed = true;
                // The shortcut takes a key, the action to run and a condition checked each time
                // the key arrives.
                f.AddShortcut(Keys.F5, () => fired++, () => allowed);
                Ui.Shown(f);
                box.Focus();

                // The shortcut fires from the focused child, and only while its condition holds.
                Ui.Key(box, Keys.F5);
                allowed = false;
                Ui.Key(box, Keys.F5);
                Assert.Equal(1, fired);

                // In the 400-pixel client both buttons share a 116-pixel stride: Cancel's left
                // edge is 116 from the right edge and OK sits 116 further left.
                Assert.Equal((new Point(284, 160), new Point(168, 160)), (f.Cancel.Location, f.Ok.Location));
                // Return inside a multiline box is left to the box and does not accept the dialog;
                // once Multiline is off, Return gives OK.
                Ui.Key(box, Keys.Return);
                Assert.Equal(DialogResult.None, f.DialogResult);
                Ui.Key(box, Keys.Escape);
                Assert.Equal(DialogResult.Cancel, f.DialogResult);
                box.Multiline = false;
                Ui.Key(box, Keys.Return);
                Assert.Equal(DialogResult.OK, f.DialogResult);
                Ui.Click(f.Cancel);
                Assert.Equal(DialogResult.Cancel, f.DialogResult);
                Ui.Click(f.Ok);
                Assert.Equal(DialogResult.OK, f.DialogResult);

                // Points are client coordinates, wherever the form is on the screen.
                Assert.Same(label, f.FindControlAtPoint(new Point(20, 20)));
                // The point (100, 80) is inside the panel but beyond the label, and (300, 100)
                // lies right of the text box, which ends at 250.
                Assert.Same(panel, f.FindControlAtPoint(new Point(100, 80)));
                Assert.Null(f.FindControlAtPoint(new Point(300, 100)));
                Assert.Null(f.FindControlAtPoint(new Point(-1, 5)));

                // The wait cursor is shown while the action runs; the exception is caught and
                // returned, and the default cursor comes back.
                var e = f.ShowWaitCursor(() =>
                {
                    Assert.Equal(Cursors.WaitCursor, f.Cursor);
                    throw new InvalidOperationException("work failed");
                });
                Assert.Equal(("work failed", Cursors.Default), (e.Message, f.Cursor));
                // GetText trims the text and returns null when only whitespace remains.
                Assert.Equal(("a b", null), (BaseForm.GetText(new LabelEx { Text = "  a b " }), BaseForm.GetText(new LabelEx { Text = "  " })));
            }
        }

        [Theory]
        [InlineData(LicenseTypes.Free)]
        [InlineData(LicenseTypes.Commercial)]
        public void AboutShowsTitleVersionAndLicence(LicenseTypes licence)
        {
            Ui.Init(licence);
            using (var about = Ui.Shown(new About()))
            {
                Constants.GetLicenseText(out var title, out var text);
                Assert.Equal("About Test", about.Text);
                Assert.Equal($"Test version {Constants.AppVersion}", Ui.Find<LabelEx>(about, "_appTitleAndVersion").Text);
                Assert.Equal(title, Ui.Find<GroupPanel>(about, "_licenseGroup").Text);
                var agreement = Ui.Find<TextBoxEx>(about, "_licenseAgreement");
                Assert.Equal((text, true, new Point(1, 24)), (agreement.Text, agreement.Multiline, agreement.Location));
                // The donation button is hidden only for a commercial licence.
                Assert.Equal(licence != LicenseTypes.Commercial, Ui.Find<DonationButton>(about, "_donationButton").Visible);
            }
            Ui.Init();
        }

        [Fact]
        public void ShapeControlsDrawCollapseAndShowStatus()
        {
            Ui.Init();
            using (var f = Ui.Shown(new TestDialog { ClientSize = new Size(600, 400) }))
            {
                var button = new StandardButton { Text = "&Go", Location = new Point(10, 10) };
                var panel = new CollapsingPanel { Bounds = new Rectangle(10, 50, 300, 200), Text = "Group" };
                var status = new StatusBar { Bounds = new Rectangle(0, 300, 600, 24) };
                var host = new HostPanel<TextBoxEx> { Location = new Point(320, 50) };
                var aboutButton = new AboutButton { Location = new Point(320, 200) };
                f.Controls.AddRange(new Control[] { button, panel, status, host, aboutButton });
                // Pumping messages lets the added controls be created and laid out before anything
                // is drawn.
                Application.DoEvents();

                using (var bitmap = new Bitmap(button.Width, button.Height))
                {
                    using (var g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                        Ui.Call(button, "Render", g);
                    }
                    // At least one pixel no longer white shows that Render drew into the bitmap.
                    Assert.Contains(Enumerable.Range(0, bitmap.Width * bitmap.Height), i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb() != Color.White.ToArgb());
                }

                int changes = 0;
                panel.IsOpenChanged += p => changes++;
                Ui.Click(panel.CollapseButton);
                // Collapsing shrinks the panel to its header height plus one pixel and keeps the
                // title in the header.
                Assert.Equal((false, panel.Header.Height + 1, "Group"), (panel.IsOpen, panel.Height, panel.Header.Text));
                Ui.Click(panel.CollapseButton);
                // Reopening restores the original 200-pixel height, and each toggle raised the
                // event once.
                Assert.Equal((true, 200, 2), (panel.IsOpen, panel.Height, changes));

                // The parts are joined with a spaced bar between them.
                status.SetMultiPart(new[] { "one", "two" });
                status.ShowProgressBar = true;
                // A value of 150 is clamped to StatusBar.ProgressWidth, and the 100-pixel bar ends
                // 10 pixels before the status bar's 600-pixel width.
                status.ProgressBarValue = 150;
                var bar = status.Controls.OfType<ProgressBarEx>().Single();
                Assert.Equal(("one  |  two", StatusBar.ProgressWidth, new Rectangle(490, 8, 100, 12)), (status.Text, status.ProgressBarValue, bar.Bounds));
                // Hiding the bar resets its value to 0 and removes the control.
                status.ShowProgressBar = false;
                Assert.Equal((0, 0), (status.ProgressBarValue, status.Controls.Count));

                Assert.IsType<TextBoxEx>(host.ChildControl);
                // The host creates its TextBoxEx child itself and refuses any further control.
                Assert.Throws<InvalidOperationException>(() => host.Controls.Add(new LabelEx()));

                // The fixed button has its own caption and icon from the start.
                Assert.Equal(Properties.Resources.About, aboutButton.Text);
                // The icon is the largest LetterI bitmap that fits the button height less 6
                // pixels.
                Assert.Same(StandardObjects.GetLargestBitmap(StandardBitmaps.LetterI, (uint)(aboutButton.Height - 6)), aboutButton.Shape.ImageOptions.Image);
            }
        }

        private class Feedback : ICountdownFeedback
        {
            public readonly List<string> Calls = new List<string>();
            public void CountdownStart(object sender) => Calls.Add("start");
            /// <summary>
            /// A notification counts only if the sender shows the elapsed time in seconds with
            /// three decimals and it does not exceed the total, so 1500 ms must read 1.500 and 500
            /// ms .500.
            /// </summary>
            public void CountdownNotify(object sender, ulong ms, ulong total) => Calls.Add(((Control)sender).Text == string.Format("{0:.000}", ms * 0.001) && ms <= total ? "notify" : "bad");
            public void CountdownStop(object sender) => Calls.Add("stop");
        }

        /// <summary>
        /// Editor service and context of a property grid: the drop-down checks Right and clears Top.
        /// </summary>
        private class FlagsEditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            /// <summary>
            /// The editor is run against the Anchor property of whichever object Instance holds.
            /// </summary>
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(Instance)["Anchor"];
            public IContainer Container => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            /// <summary>
            /// Hands itself out as the editor service so the drop-down below is shown through this
            /// class.
            /// </summary>
            public object GetService(Type t) => t == typeof(IWindowsFormsEditorService) ? this : null;
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form form) => DialogResult.None;
            /// <summary>
            /// Acts as the user ticking Right and unticking Top in the drop-down's checked list.
            /// </summary>
            public void DropDownControl(Control c)
            {
                var list = (CheckedListBox)c;
                list.SetItemChecked(list.Items.IndexOf("Right"), true);
                list.SetItemChecked(list.Items.IndexOf("Top"), false);
            }
        }

        [Fact]
        public void InputFieldListCountdownAndFlagsControls()
        {
            Ui.Init();
            using (var f = Ui.Shown(new TestDialog { ClientSize = new Size(600, 400) }))
            {
                // Set up as EntryDetail sets up its break minutes.
                var minutes = new NumericTextBox { ShowContextMenu = false, Text = "0", StringValidator = new Validator { AllowNumbers = true, AllowZeroInFirstPosition = true } };
                var field = new Field { LabelText = "Minutes", Location = new Point(10, 10), IsRequired = true };
                field.Controls.Add(minutes);
                var list = new ListViewEx { Bounds = new Rectangle(10, 100, 400, 200) };
                var countdown = new CountdownLabel { Text = "idle", Bounds = new Rectangle(420, 10, 100, 20) };
                f.Controls.AddRange(new Control[] { field, list, countdown });

                minutes.Focus();
                minutes.SelectAll();
                // The letter is refused and the selected 0 stays; the digits then replace the
                // selection, giving 75.
                Ui.Char(minutes, 'a');
                Assert.Equal("0", minutes.Text);
                Ui.Char(minutes, '7');
                Ui.Char(minutes, '5');
                Assert.Equal("75", minutes.Text);
                // GetText returns only the digits of assigned text that contains a letter and a
                // space.
                minutes.Text = "1x2 3";
                Assert.Equal("123", BaseForm.GetText(minutes));

                // The field places its single control at x 136, after the label, and keeps it
                // inside its own width; a second control is refused.
                Assert.Equal((minutes, 136), (field.AssociatedControl, minutes.Left));
                Assert.True(minutes.Right < field.Width);
                Assert.Throws<InvalidOperationException>(() => field.Controls.Add(new TextBoxEx()));

                list.Columns.Add("A");
                list.Columns.Add("Header B");
                list.Items.Add(new ListViewItem(new[] { "a much longer value", "b" }));
                // Each column becomes 22 pixels wider than the longest measured text among its
                // header and cells: the long value sizes column A, the header sizes column B.
                list.AutoSizeColumns();
                Assert.Equal((View.Details, true, true, false), (list.View, list.FullRowSelect, list.GridLines, list.CausesValidation));
                Assert.Equal(new[] { 22 + list.Font.Measure("a much longer value").Width, 22 + list.Font.Measure("Header B").Width }, list.Columns.Cast<ColumnHeader>().Select(c => c.Width));

                var feedback = new Feedback();
                // By the time Run returns, the label shows its original text again, and the
                // feedback was called with start, then notifications, then stop.
                countdown.Run(60, feedback);
                Assert.Equal("idle", countdown.Text);
                Assert.Equal(new[] { "start", "notify", "stop" }, feedback.Calls.Distinct());

                var host = new FlagsEditorHost { Instance = list };
                // Starting from Top and Left, the drop-down's changes give Left and Right.
                Assert.Equal(AnchorStyles.Left | AnchorStyles.Right, new FlagsEditor().EditValue(host, host, AnchorStyles.Top | AnchorStyles.Left));

                // An address without a scheme gets http and a trailing slash, while an absolute
                // https address is kept as given.
                Assert.Equal("http://vendor-site.example/", new WebLinkLabel { Url = "vendor-site.example" }.LinkUri.AbsoluteUri);
                Assert.Equal("https://x.example/a", new WebLinkLabel { Url = "https://x.example/a" }.LinkUri.AbsoluteUri);
            }
        }

        [Fact]
        public void MouseOperationsScreenshotAndRecentFiles()
        {
            Ui.Init();
            using (var f = Ui.Shown(new TestDialog { ClientSize = new Size(400, 300) }))
            {
                var canvas = new PanelEx { Bounds = new Rectangle(0, 0, 300, 200) };
                f.Controls.Add(canvas);
                Application.DoEvents();
                var results = new List<bool>();
                var band = new Rubberband(canvas, new Point(100, 80));
                band.Stopped += (op, ok) => results.Add(ok);
                Ui.Call(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 40, 30, 0));
                // The rubber band drawn up and left from its anchor at (100, 80) is still reported
                // as a rectangle with left and top at the mouse point; the mouse-up then ends it
                // with success.
                Assert.Equal(Rectangle.FromLTRB(40, 30, 100, 80), band.LastRectangle);
                Ui.Call(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 40, 30, 0));

                // The dragged image keeps its grab offset and stays inside the container; Esc cancels.
                var drag = new MouseDragDrop(canvas, new Point(50, 50), new Rectangle(40, 40, 30, 20));
                drag.Stopped += (op, ok) => results.Add(ok);
                Ui.Call(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 400, 60, 0));
                Assert.Equal(new Point(270, 50), drag.DragImageLocation);
                Ui.Key(canvas, Keys.Escape);
                Assert.Equal(new[] { true, false }, results);

                // The screenshot has the size of the requested rectangle.
                using (var shot = canvas.Screenshot(new Rectangle(10, 10, 50, 40)))
                    Assert.Equal(new Size(50, 40), shot.Size);
            }

            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wf-mru-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The local function shadows System.IO.File, so the framework class is named in
                // full inside it; each file holds its own name.
                string File(string name) { var path = Path.Combine(dir, name); System.IO.File.WriteAllText(path, name); return path; }
                string a = File("a"), b = File("b"), c = File("c"), d = File("d"), missing = Path.Combine(dir, "missing");
                // The menu item stays disabled while the three-entry list is empty.
                var mru = new MostRecentlyUsedFileList(3) { MenuItem = new ToolStripMenuItem() };
                Assert.False(mru.MenuItem.Enabled);
                string selected = null;
                mru.FileSelected += (l, name) => selected = name;
                // Re-adding a moves it to the front without a duplicate, and as c and d arrive the
                // three-entry limit drops older entries, leaving d, c, a with numbered mnemonics.
                foreach (var name in new[] { missing, a, b, a })
                    mru.AddFile(name);
                mru.Scrub();
                mru.AddFile(c);
                mru.AddFile(d);
                Assert.Equal(new[] { "&1 " + d, "&2 " + c, "&3 " + a }, mru.MenuItem.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // Clicking the second menu entry reports c through FileSelected.
                mru.MenuItem.DropDownItems[1].PerformClick();
                Assert.Equal(c, selected);

                var info = new SerializationInfo(typeof(object), new FormatterConverter());
                // Serializing and deserializing into a new list keeps the same files in the same
                // order.
                mru.Serialize(info);
                var reopened = new MostRecentlyUsedFileList();
                reopened.Deserialize(info);
                var names = new List<string>();
                reopened.EnumFiles(name => { names.Add(name); return true; });
                Assert.Equal(new[] { d, c, a }, names);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData(TextFormatFlags.Right | TextFormatFlags.VerticalCenter, ContentAlignment.MiddleRight, StringAlignment.Far, StringAlignment.Center)]
        [InlineData(TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom, ContentAlignment.BottomCenter, StringAlignment.Center, StringAlignment.Far)]
        [InlineData(TextFormatFlags.Left, ContentAlignment.TopLeft, StringAlignment.Near, StringAlignment.Near)]
        public void TextFormatConversionsAndAspectRatio(TextFormatFlags flags, ContentAlignment alignment, StringAlignment horizontal, StringAlignment vertical)
        {
            // EndEllipsis, NoPrefix and SingleLine become ellipsis trimming, no hotkey prefix and
            // NoWrap, while the alignment flags map to near, center and far.
            Assert.Equal(alignment, WinFormUtility.ContentAlignmentFromTextFormat(flags));
            using (var format = WinFormUtility.TextFormatFlagsToStringFormat(flags | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine))
                Assert.Equal((horizontal, vertical, StringTrimming.EllipsisCharacter, HotkeyPrefix.None, StringFormatFlags.NoWrap), (format.Alignment, format.LineAlignment, format.Trimming, format.HotkeyPrefix, format.FormatFlags));

            var area = Screen.PrimaryScreen.WorkingArea;
            // AspectRatioX is the long side of the primary working area over the short side, so
            // 1920 by 1040 gives about 1.846, and AspectRatioY is its reciprocal.
            Assert.Equal(Math.Max(area.Width, area.Height) / (double)Math.Min(area.Width, area.Height), WinFormUtility.AspectRatioX, 6);
            Assert.Equal(1, WinFormUtility.AspectRatioX * WinFormUtility.AspectRatioY, 6);
        }
    }
}
