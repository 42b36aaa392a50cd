/*
 * Binds the LargeLabel shape to NoTabShapeControl without adding members.
 */
namespace CalvoRio.WinForms.ShapeControls
    {
    public class LargeLabel : NoTabShapeControl<Drawing.Shapes.Controls.LargeLabel>
        {
        }
    }
