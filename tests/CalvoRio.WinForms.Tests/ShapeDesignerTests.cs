/*
 * Drives the ShapeDesigner inside the example's MainForm through its menus, toolbar buttons, mouse
 * handlers and keys, then checks the shapes, selection, dirty flag and menu states. Open sets the
 * shared static state (Constants and MultiShapeDesigner.Serializer), shows the form and finds the
 * designer. Add, Use, Mouse and Drag are the steps the tests are built from. Every test works
 * inside its own form and its own temporary folder. Each test ends with the design clean or saved,
 * so closing the form raises no prompt.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;
using CalvoRio.WinForms.MiniApps;
using CalvoRio.WinForms.ShapeControls;
using ShapeDesignerExample;
using Xunit;
using Panel = CalvoRio.Drawing.Shapes.Controls.Panel;
using StandardButton = CalvoRio.Drawing.Shapes.Controls.StandardButton;
using Tools = CalvoRio.WinForms.MiniApps.ShapeDesigner.Tools;

namespace CalvoRio.WinForms.Tests
{
    /// <summary>
    /// The ShapeDesigner mini app hosted by the example's form and serializer. Prompts
    /// (message boxes) would block, so each test leaves the design saved or calls what a prompt's
    /// answer calls.
    /// </summary>
    public class ShapeDesignerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets a fresh,
        /// uniquely named folder, and Dispose deletes it with everything in it.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sd-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private static ShapeDesigner Open(out MainForm form)
        {
            // Constants and the serializer are static, so each Open sets them again. A test that
            // changes the serializer must restore it before it ends.
            Constants.Initialize(LicenseTypes.Free, "Shape Designer Tests");
            MultiShapeDesigner.Serializer = new BinarySerializer();
            // Manual placement at the screen origin, together with the client size below, keeps
            // every drag point on the screen.
            form = Ui.Shown(new MainForm { StartPosition = FormStartPosition.Manual, Location = Point.Empty });
            // Drags copy the canvas from the screen, so all of it must lie on xvfb-run's 1280x1024 screen.
            form.ClientSize = new Size(1250, 900);
            // Single throws unless the form holds exactly one ShapeDesigner directly among its
            // controls.
            return form.Controls.OfType<ShapeDesigner>().Single();
        }

        /// <summary>
        /// Adds a shape through the Shapes menu (group, then type), centred in the design.
        /// </summary>
        private static Shape Add(ShapeDesigner sd, string group, string name)
        {
            // Single makes a missing or duplicated menu text fail at once. Texts must match
            // exactly, including mnemonics such as "&Shapes".
            ToolStripMenuItem Item(ToolStripItemCollection items, string text) => items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
            Item(Item(Item(sd.Menu.Items, "&Shapes").DropDownItems, group).DropDownItems, name).PerformClick();
            // The new shape is read back as the current selection, so adding a shape must select
            // it.
            return sd.Designer.Selected;
        }

        private static Shape AddPanelWithButton(ShapeDesigner sd, out Shape button)
        {
            var panel = Add(sd, "Panels", "Panel");
            button = Add(sd, "Buttons", "Standard Button");
            return panel;
        }

        private static void Use(ShapeDesigner sd, Tools tool, bool button = false)
        {
            // The menu item must be enabled even when the toolbar button is the one clicked, so
            // the check also covers the menu state following the designer.
            Assert.True(sd.GetMenuItem(tool).Enabled, tool + " is disabled");
            if (button)
                sd.GetToolStripButton(tool).PerformClick();
            else
                sd.GetMenuItem(tool).PerformClick();
        }

        /// <summary>
        /// For example, what = "Down" targets OnMouseDown, with a single left-button click at (x,
        /// y).
        /// </summary>
        private static void Mouse(Control c, string what, int x, int y) => Ui.Call(c, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

        /// <summary>
        /// Only one Move is sent, so the drag jumps straight from the start point to the end point.
        /// </summary>
        private static void Drag(Control c, Point from, Point to)
        {
            Mouse(c, "Down", from.X, from.Y);
            Mouse(c, "Move", to.X, to.Y);
            Mouse(c, "Up", to.X, to.Y);
        }

        [Fact]
        public void AddAndRemoveWithAndWithoutChildren()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                // With nothing in the design, Remove has nothing to act on.
                Assert.False(sd.GetMenuItem(Tools.Remove).Enabled);
                var panel = AddPanelWithButton(sd, out var button);
                // The panel's centre is (240+160, 144+96) = (400, 240), where a new shape is
                // centred.
                Assert.Equal((typeof(Panel), new Rectangle(240, 144, 320, 192)), (panel.GetType(), panel.Rectangle));
                // Adding a shape marks the design dirty and enables Save As.
                Assert.Equal((typeof(StandardButton), true, true), (button.GetType(), d.IsDirty, sd.GetMenuItem(Tools.SaveAs).Enabled));

                // Remove's "No" for a shape with children removes only the shape, "Yes" also its children.
                d.Selected = panel;
                Assert.True(d.SelectedHasChildren);
                // False stands for the prompt's "No". Only the panel goes and its button stays.
                d.RemoveChild(false);
                Assert.Equal(new[] { button }, d.Shape.Shapes);
                AddPanelWithButton(sd, out _);
                d.Selected = d.Shape.Shapes[1];
                // With no argument the call takes the "Yes" path. Only the first button is left,
                // so the second button was removed with its panel.
                d.RemoveChild();
                Assert.Equal(new[] { button }, d.Shape.Shapes);
                d.Selected = button;
                d.RemoveChild();
                Assert.Equal((false, false, false), (d.HasChildren, d.HasSelected, sd.GetMenuItem(Tools.Remove).Enabled));
                // The design is marked clean so that disposing the form asks nothing.
                d.IsDirty = false;
            }
        }

        [Fact]
        public void SelectMoveResizeAndEditInThePropertyGrid()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var panel = Add(sd, "Panels", "Panel");
                // The selection is cleared so that the rubber band, not the add, is what must
                // select the panel.
                d.Selected = null;

                // A rubber band around the panel selects it; a drag inside it moves it; a drag on
                // its right edge widens it; an arrow key nudges it.
                Drag(d, new Point(200, 100), new Point(600, 400));
                Assert.Same(panel, d.Selected);
                d.IsDirty = false;
                // The mouse moves by (50, 30), so the panel moves from (240,144) to (290,174).
                Drag(d, new Point(300, 200), new Point(350, 230));
                Assert.Equal(new Point(290, 174), panel.Rectangle.Location);
                Assert.True(d.IsDirty);
                // The press at x = 608 lies near the right edge at 290+320 = 610. The edge follows
                // the pointer to 648, so the width becomes 648−290 = 358, not 320+40.
                Drag(d, new Point(608, 250), new Point(648, 250));
                Assert.Equal(new Rectangle(290, 174, 358, 192), panel.Rectangle);
                // A resize from the left edge that Esc cancels leaves the panel where it was.
                Mouse(d, "Down", 292, 250);
                Mouse(d, "Move", 250, 250);
                Ui.Key(d, Keys.Escape);
                Assert.Equal(new Rectangle(290, 174, 358, 192), panel.Rectangle);
                Ui.Key(d, Keys.Right);
                // One Right key press moves the panel by one pixel, from 290 to 291.
                Assert.Equal(291, panel.Rectangle.X);

                // An edit in the grid changes the shape, repaints the canvas and dirties the design.
                Assert.Same(panel, sd.PropertyGrid.SelectedObject);
                // Only the selected grid item is reachable at first, so the code walks up through
                // Parent to the root before searching.
                GridItem root = sd.PropertyGrid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                // The search is depth-first and returns the first item labelled "Rectangle", or
                // null when there is none.
                GridItem Find(GridItem item) => item.Label == "Rectangle" ? item : item.GridItems.Cast<GridItem>().Select(Find).FirstOrDefault(i => i != null);
                d.IsDirty = false;
                // Pending paints are run before the counter is attached, so the count below only
                // covers repaints caused by the edit.
                Application.DoEvents();
                var painted = 0;
                panel.PostRender += (s, g, p) => painted++;
                // The Rectangle item's SetValue is called with the new value, the same path an
                // edit typed into the grid takes.
                Ui.Call(Find(root), "SetValue", new Rectangle(10, 20, 100, 50), null);
                Application.DoEvents();
                Assert.Equal((new Rectangle(10, 20, 100, 50), true), (panel.Rectangle, d.IsDirty));
                Assert.True(painted > 0);
                d.IsDirty = false;
            }
        }

        [Fact]
        public void CutCopyAndPasteThroughTheClipboard()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var panel = AddPanelWithButton(sd, out var button);
                d.Selected = panel;
                // Copy fills the designer's clipboard but does not add a shape.
                Use(sd, Tools.Copy);
                Assert.True(d.HasClipboard);

                // The copy lands at the centre of the canvas and its child keeps its place in it.
                Use(sd, Tools.Paste, true);
                // The pasted panel and its button are added after the originals at indexes 2 and
                // 3, and the pasted panel becomes the selection.
                Assert.Equal(4, d.Shape.Shapes.Count);
                Shape panel2 = d.Shape.Shapes[2], button2 = d.Shape.Shapes[3];
                Assert.Same(panel2, d.Selected);
                Assert.Equal((typeof(Panel), typeof(StandardButton)), (panel2.GetType(), button2.GetType()));
                Assert.Equal(new Rectangle(400, 240, 320, 192), panel2.Rectangle);
                // The child keeps its offset: 348−240 = 108 and 226−144 = 82 in the original, and
                // 508−400 and 322−240 give the same in the copy.
                Assert.Equal(new Rectangle(508, 322, 104, 28), button2.Rectangle);
                Assert.Equal((new Rectangle(240, 144, 320, 192), new Rectangle(348, 226, 104, 28)), (panel.Rectangle, button.Rectangle));

                // The pasted panel is still selected, so Cut removes it together with its button.
                Use(sd, Tools.Cut);
                Assert.Equal(new[] { panel, button }, d.Shape.Shapes);
                // Cut also filled the clipboard, so pasting again brings the count back to 4.
                Use(sd, Tools.Paste);
                Assert.Equal(4, d.Shape.Shapes.Count);
                d.IsDirty = false;
            }
        }

        [Fact]
        public void AFailedCutStillLetsTheMenusFollowTheSelection()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                Add(sd, "Panels", "Panel");
                // With no serializer, Cut throws, and the serializer is put back straight after so
                // the rest of the test works normally.
                MultiShapeDesigner.Serializer = null;
                Assert.Throws<InvalidOperationException>(() => d.Cut());
                MultiShapeDesigner.Serializer = new BinarySerializer();
                d.Selected = null;
                // Clearing the selection after the failure must still disable Cut, so the failed
                // call did not cut the menus off from selection changes.
                Assert.False(sd.GetMenuItem(Tools.Cut).Enabled);
                d.IsDirty = false;
            }
        }

        [Fact]
        public void BringToFrontAndSendToBack()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var panel = AddPanelWithButton(sd, out var button);
                // The button was added last and is selected. It is already in front, so Bring to
                // Front is disabled.
                Assert.False(sd.GetMenuItem(Tools.BringToFront).Enabled);
                Use(sd, Tools.SendToBack);
                // Send to Back moves the button to index 0, and since it is then at the back, Send
                // to Back itself becomes disabled.
                Assert.Equal(new[] { button, panel }, d.Shape.Shapes);
                Assert.False(sd.GetMenuItem(Tools.SendToBack).Enabled);
                Use(sd, Tools.BringToFront, true);
                Assert.Equal(new[] { panel, button }, d.Shape.Shapes);
                d.IsDirty = false;
            }
        }

        [Fact]
        public void MakeInvisibleAndShowInvisible()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var panel = AddPanelWithButton(sd, out var button);
                // With every shape visible there is nothing to show again.
                Assert.False(sd.GetMenuItem(Tools.ShowInvisible).Enabled);
                Use(sd, Tools.MakeInvisible);

                // A hidden shape is deselected and cannot be picked; clicking there picks what lies below.
                Assert.Equal((false, false), (button.Visible, d.HasSelected));
                // (400, 240) lies inside both the hidden button (348..452 by 226..254) and the
                // panel, so a true result that picks the panel shows the hidden shape is skipped.
                Assert.True(d.SelectChildAt(new Point(400, 240)));
                Assert.Same(panel, d.Selected);
                Use(sd, Tools.ShowInvisible, true);
                // Once no shape is hidden, Show Invisible turns disabled again.
                Assert.Equal((true, false), (button.Visible, sd.GetMenuItem(Tools.ShowInvisible).Enabled));
                d.IsDirty = false;
            }
        }

        [Fact]
        public void NewSaveOpenAndRecentFiles()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var path = Path.Combine(_dir, "a.design");
                var panel = AddPanelWithButton(sd, out _);

                // What Save As does once its dialog returns a name.
                sd.SaveFile(path);
                // After saving, the designer holds the path, the design is clean, and Save is
                // disabled.
                Assert.Equal((path, false, false), (d.FileName, d.IsDirty, sd.GetMenuItem(Tools.Save).Enabled));
                Assert.EndsWith(" - " + path, form.Text);
                d.Selected = panel;
                Ui.Key(d, Keys.Down);
                Use(sd, Tools.Save);
                Assert.False(d.IsDirty);

                Use(sd, Tools.New, true);
                // New empties the design and forgets its file name.
                Assert.Equal((false, null), (d.HasChildren, d.FileName));

                var opened = 0;
                sd.FileOpened += s => opened++;
                var recent = sd.GetMenuItem(Tools.RecentFiles);
                // The saved file is the first recent entry, and that entry's Tag holds its path.
                Assert.Equal(path, recent.DropDownItems[0].Tag);
                recent.DropDownItems[0].PerformClick();
                Assert.Equal((1, path, false), (opened, d.FileName, d.IsDirty));
                Assert.Equal(new[] { typeof(Panel), typeof(StandardButton) }, d.Shape.Shapes.Select(s => s.GetType()));
                // The Y of 145 shows that the reopened file holds the second save, not the first.
                Assert.Equal(new Rectangle(240, 145, 320, 192), d.Shape.Shapes[0].Rectangle);
            }
        }

        [Fact]
        public void LayoutAndRecentFilesRememberedBetweenRuns()
        {
            var path = Path.Combine(_dir, "b.design");
            var sd = Open(out var form);
            using (form)
            {
                Add(sd, "Labels", "Large Label");
                // Saving puts the path into the recent files.
                sd.SaveFile(path);
                // The distance is set after the save and before Close, so it has to be kept on
                // closing.
                sd.Splitter.SplitterDistance = 250;
                // Close runs the form's closing path, which a plain Dispose would not, and the
                // second Open builds a new form that must read both values back.
                form.Close();
            }

            sd = Open(out form);
            using (form)
            {
                // Mono's anchoring narrows the splitter by a pixel as the form is shown, which scales the split.
                Assert.InRange(sd.Splitter.SplitterDistance, 249, 250);
                Assert.Equal(path, sd.GetMenuItem(Tools.RecentFiles).DropDownItems[0].Tag);
            }
        }

        /// <summary>
        /// The class adds nothing to Panel but has its own type name to write into a design file
        /// and then edit away.
        /// </summary>
        [Serializable]
        public class GoneShape : Panel
        {
        }

        [Fact]
        public void OpenRejectsANonDesignAndLoadsAVanishedTypeAsMissingLabel()
        {
            var sd = Open(out var form);
            using (form)
            {
                var d = sd.Designer;
                var bad = Path.Combine(_dir, "bad.design");
                File.WriteAllText(bad, "not a design");
                // ThrowsAny also accepts subclasses of SerializationException. Afterwards the
                // design must be empty and unnamed.
                Assert.ThrowsAny<SerializationException>(() => d.Open(bad));
                Assert.Equal((false, null), (d.HasChildren, d.FileName));

                // A design holding a type that has since been renamed away.
                var gone = Path.Combine(_dir, "gone.design");
                var design = new MultiShapeContainer();
                design.Shapes.Add(new GoneShape { Rectangle = new Rectangle(30, 40, 50, 60) });
                // The design is written with the same static serializer that Open reads with.
                MultiShapeDesigner.Serializer.ToFile(design, gone);
                // "GoneShape" and "LostShape" are both nine characters long, so the file keeps its
                // length. The file is read and written with the same code page.
                var bytes = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(gone)).Replace(nameof(GoneShape), "LostShape");
                File.WriteAllBytes(gone, Encoding.GetEncoding(28591).GetBytes(bytes));
                d.Open(gone);
                // The unresolved type loads as a MissingLabel that keeps the original rectangle.
                Assert.IsType<MissingLabel>(d.Shape.Shapes.Single());
                Assert.Equal(new Rectangle(30, 40, 50, 60), d.Shape.Shapes[0].Rectangle);
            }
        }
    }
}
