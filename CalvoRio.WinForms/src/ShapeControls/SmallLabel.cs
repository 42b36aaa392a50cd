/*
 * Shows the SmallLabel shape as a control that keyboard tabbing skips.
 */
using CalvoRio.Drawing.Shapes.Controls;

namespace CalvoRio.WinForms.ShapeControls
{
	public class SmallLabel : NoTabShapeControl<CalvoRio.Drawing.Shapes.Controls.SmallLabel>
	{
	}
}
