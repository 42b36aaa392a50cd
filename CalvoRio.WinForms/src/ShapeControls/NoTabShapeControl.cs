/*
 * Base for shape controls that keyboard tabbing skips. The constructor turns TabStop off, and both
 * tab properties are hidden from the designer, read-only there and never serialized.
 */
using System.ComponentModel;

using CalvoRio.Drawing.Shapes;

namespace CalvoRio.WinForms.ShapeControls
{
	public class NoTabShapeControl<T> : ShapeControl<T> where T : Shape, new()
	{
		public NoTabShapeControl()
		{
			// Matches the DefaultValue(false) declared on the TabStop property below.
			TabStop = false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		public new int TabIndex
		{
			get
			{
				return base.TabIndex;
			}
			set
			{
				base.TabIndex = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(false)]
		public new bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
			}
		}
	}
}
