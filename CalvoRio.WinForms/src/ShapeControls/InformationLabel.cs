/*
 * Binds the InformationLabel shape to NoTabShapeControl without adding members.
 */
namespace CalvoRio.WinForms.ShapeControls
    {
    public class InformationLabel : NoTabShapeControl<Drawing.Shapes.Controls.InformationLabel>
        {
        }
    }
