/*
 * Panel that creates one instance of T in its constructor, docks it to fill, and exposes it typed
 * as ChildControl.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class HostPanel<T> : HostPanelBase where T : Control, new()
        {
        public HostPanel()
            {
            Controls.Add(new T { Dock = DockStyle.Fill });
            }

        [Browsable(false), ReadOnly(true)]
        public new T ChildControl => (T)base.ChildControl;
        }
    }
