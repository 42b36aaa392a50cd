/*
 * Hosts the Panel shape in a control that the designer treats as a parent for dropped child
 * controls. Its Text is hidden from the property grid and read-only there.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using CalvoRio.Drawing.Shapes.Controls;

namespace CalvoRio.WinForms.ShapeControls
{
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
	public class Panel : ShapeControl<CalvoRio.Drawing.Shapes.Controls.Panel>
	{
		[ReadOnly(true)]
		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}
	}
}
