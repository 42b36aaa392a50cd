/*
 * Binds the Button shape to NoTabShapeControl without adding members.
 */
namespace CalvoRio.WinForms.ShapeControls
    {
    public class Button : NoTabShapeControl<Drawing.Shapes.Controls.Button>
        {
        }
    }
