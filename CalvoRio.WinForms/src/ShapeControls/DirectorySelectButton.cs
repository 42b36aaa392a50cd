/*
 * Button that lets the user browse for a folder on behalf of a sibling control named by
 * AssociatedControlName, and writes the confirmed path into that sibling's Text. It draws "..." as
 * its caption and hides Text from the property grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CalvoRio.WinForms.Forms;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class DirectorySelectButton : Button
        {
        [DefaultValue(null)]
        public string AssociatedControlName { get; set; }

        [DefaultValue(null)]
        public string Description { get; set; }

        protected override void OnClick(EventArgs e)
            {
            bool doBase = true;

            if (AssociatedControlName != null)
                {
                // The sibling is looked up by name among the parent's controls; with no name or no
                // match, the ordinary Click event is raised instead.
                Control assocControl = Parent.Controls[AssociatedControlName];
                if (assocControl != null)
                    {
                    string path = BaseForm.GetText(assocControl, true);
                    // Only an existing directory seeds the dialog; any other text leaves
                    // SelectedPath null.
                    path = (path is { } && Directory.Exists(path)) ? path : null;

                    using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog { Description = Description, SelectedPath = path })
                        {
                        if (folderBrowserDialog.ShowDialog(Parent) == DialogResult.OK)
                            {
                            assocControl.Text = folderBrowserDialog.SelectedPath;
                            }
                        }

                    doBase = false;
                    }
                }

            if (doBase)
                {
                base.OnClick(e);
                }
            }

        protected override void Render(Graphics g)
            {
            // The caption is set just for this draw call and cleared afterwards.
            Shape.TextOptions.Text = "...";
            base.Render(g);
            Shape.TextOptions.Text = null;
            }

        [Browsable(false)]
        public override string Text
            {
            get => base.Text;
            set => base.Text = value;
            }
        }
    }
