/*
 * Panel that accepts exactly one child: OnControlAdded records it as ChildControl and throws on a
 * second one, and removing the child clears the slot. Padding is set to the shape's border width
 * so the child sits inside the border.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class HostPanelBase : Panel
        {
        [Browsable(false), ReadOnly(true)]
        public Control ChildControl { get; protected set; }

        protected override void OnControlAdded(ControlEventArgs e)
            {
            if (ChildControl is { })
                {
                throw new InvalidOperationException("A HostPanel control can only host a single child control.");
                }
            ChildControl = e.Control;

            SetPadding();

            base.OnControlAdded(e);
            }

        protected override void OnControlRemoved(ControlEventArgs e)
            {
            base.OnControlRemoved(e);
            ChildControl = null;
            }

        [Browsable(false), ReadOnly(true)]
        protected new Padding Padding
            {
            get => base.Padding;
            set => base.Padding = value;
            }

        public void SetPadding()
            {
            // For example, a 2-pixel border gives 2 pixels of padding on every side, and no border
            // gives zero.
            int borderWidth = Shape.HasBorder ? Shape.BorderOptions.Width : 0;
            Padding = new Padding(borderWidth);
            }
        }
    }
