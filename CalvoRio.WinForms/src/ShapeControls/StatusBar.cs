/*
 * Status bar control over the StatusBar shape, with an optional child progress bar.
 * ShowProgressBar creates or disposes the bar, and each resize repositions it at the right edge.
 * SetMultiPart joins several strings into the shape's text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CalvoRio.Core.Extensions;
using CalvoRio.Drawing;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;
using CalvoRio.WinForms.Controls;

namespace CalvoRio.WinForms.ShapeControls
{
	public class StatusBar : NoTabShapeControl<CalvoRio.Drawing.Shapes.Controls.StatusBar>
	{
		/// <summary>
		/// Progress bar width in pixels, and also the upper clamp for ProgressBarValue.
		/// </summary>
		public const int ProgressWidth = 100;

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			PositionProgressBar();
		}

		[Browsable(true)]
		[ReadOnly(false)]
		[DefaultValue(false)]
		public bool ShowProgressBar
		{
			// The child's existence is the only state, so there is no separate flag.
			get { return ProgressBar != null; }
			set
			{
				// Assigning the current value does nothing, so a second bar is never created.
				if (value != ShowProgressBar)
				{
					if (value)
					{
						ProgressBar = new ProgressBarEx
						{
							Anchor = AnchorStyles.Top | AnchorStyles.Right,
							BackColor = CalvoRio.Drawing.Shapes.Controls.SmallLabel.DefaultAttributes.FillOptions.PrimaryColor
						};

						PositionProgressBar();
						ProgressBar.Visible = true;

						Controls.Add(ProgressBar);
					}
					else
					{
						// The bar is removed, disposed and cleared so that ShowProgressBar reads
						// false again.
						Controls.Remove(ProgressBar);
						ProgressBar.Dispose();
						ProgressBar = null;
					}
				}
			}
		}

		[Browsable(false)]
		private ProgressBarEx ProgressBar { get; set; }

		[Browsable(false)]
		[ReadOnly(true)]
		public int ProgressBarValue
		{
			// Reads 0 while the bar is hidden, and writes are dropped then.
			get { return !ShowProgressBar ? 0 : ProgressBar.Value; }
			set
			{
				if (ShowProgressBar)
				{
					// Clamps to 0..ProgressWidth, so 150 becomes 100 and -5 becomes 0.
					if (value < 0) value = 0;
					if (value > ProgressWidth) value = ProgressWidth;

					ProgressBar.Value = value;
				}
			}
		}

		public void SetMultiPart(IEnumerable<string> parts, string separator = "  |  ")
		{
			// Goes through the Text setter, so nothing is shown if the shape has no TextOptions.
			Text = parts.ToSeparatedString(separator);
		}

		private void PositionProgressBar()
		{
			if (ShowProgressBar)
			{
				// Leaves a 10 px right margin; for example, Width 400 and Height 24 give x 290 and
				// top 8.
				int x = Width - ProgressWidth - 10;
				ProgressBar.Bounds = new System.Drawing.Rectangle(x, Height / 4 + 2, ProgressWidth, Height.Half());
			}
		}
	}
}
