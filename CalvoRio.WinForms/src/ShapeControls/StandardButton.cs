/*
 * Shows the StandardButton shape as a control that keyboard tabbing skips.
 */
using CalvoRio.Drawing.Shapes.Controls;

namespace CalvoRio.WinForms.ShapeControls
{
	public class StandardButton : NoTabShapeControl<CalvoRio.Drawing.Shapes.Controls.StandardButton>
	{
	}
}
