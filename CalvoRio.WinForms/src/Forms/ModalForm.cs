/*
 * Dialog base that adds OK and Cancel buttons anchored at the bottom-right and closes with OK or
 * Cancel by setting DialogResult. The buttons are created in the constructor, and their positions
 * are recomputed whenever the form resizes or their visibility flags change. Escape and Return are
 * handled through key preview, so they work whichever child control has focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Drawing;
using CalvoRio.WinForms.ShapeControls;

namespace CalvoRio.WinForms.Forms
{
	public class ModalForm : BaseForm
	{
		protected ModalForm()
		{
			// KeyPreview lets OnKeyDown see Escape and Return before the focused child control
			// does.
			base.KeyPreview = true;
			MaximizeBox = MinimizeBox = false;
			ShowIcon = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			// The near-maximum tab indexes put OK and then Cancel last in the tab order.
			OkButtonEx = new StandardButton { Shape = { ImageOptions = { Alignment = ContentAlignment.MiddleLeft, OffsetX = 6, StandardImage = StandardBitmaps.ImageCheck } }, Size = new Size( 104, 28 ), Text = "OK", TabIndex = int.MaxValue - 2 };
			CancelButtonEx = new StandardButton { Shape = { ImageOptions = { Alignment = ContentAlignment.MiddleLeft, OffsetX = 6, StandardImage = StandardBitmaps.ActionCancel } }, Size = OkButtonEx.Size, Text = Properties.Resources.Cancel, TabIndex = int.MaxValue - 1 };

			if ( Constants.IsRunMode )
			{
				// Setting DialogResult on a form shown modally closes it.
				OkButtonEx.Click += ( sender, args ) => DialogResult = DialogResult.OK;
				CancelButtonEx.Click += ( sender, args ) => DialogResult = DialogResult.Cancel;
			}

			Controls.Add( OkButtonEx );
			Controls.Add( CancelButtonEx );
		}

		protected StandardButton CancelButtonEx { get; }

		/// <summary>
		/// Only a getter is exposed, so code using this type cannot turn key preview off.
		/// </summary>
		[DefaultValue( true )]
		[Browsable( false )]
		[ReadOnly( true )]
		public new bool KeyPreview { get => base.KeyPreview; }

		[DefaultValue( false )]
		public new bool MaximizeBox { get => base.MaximizeBox; set => base.MaximizeBox = value; }

		[DefaultValue( false )]
		public new bool MinimizeBox { get => base.MinimizeBox; set => base.MinimizeBox = value; }

		protected StandardButton OkButtonEx { get; }

		[DefaultValue( true )]
		protected override void OnKeyDown( KeyEventArgs e ) {
			switch ( e.KeyCode )
			{
				case Keys.Escape:
					DialogResult = DialogResult.Cancel;

					break;
				// Return selects Cancel when the Cancel button has focus. In a multiline text box,
				// Return is left alone so it can insert a new line.
				case Keys.Return:
					if ( ActiveControl == CancelButtonEx )
						DialogResult = DialogResult.Cancel;
					else
					{
						var tb = ActiveControl as TextBoxBase;

						if ( (tb == null) || !tb.Multiline )
							DialogResult = DialogResult.OK;
					}

					break;
			}

			// e.Handled is never set, so the key still reaches base processing after DialogResult
			// is assigned.
			base.OnKeyDown( e );
		}

		protected override void OnSizeChanged( EventArgs e ) {
			RecalcLayout();

			base.OnSizeChanged( e );
		}

		/// <summary>
		/// The buttons are placed right to left with a 12-pixel margin. For a client area 800 wide
		/// and 104-wide buttons, Cancel goes to x = 800 − 104 − 12 = 684 and OK to 684 − 116 = 568.
		/// When Cancel is hidden, OK moves into x = 684.
		/// </summary>
		private void RecalcLayout() {
			var x = ClientRectangle.Width - CancelButtonEx.Width - 12;
			var y = ClientRectangle.Height - CancelButtonEx.Height - 12;
			CancelButtonEx.Location = new Point( x, y );
			CancelButtonEx.Visible = ShowCancelButton;

			if ( ShowCancelButton )
				x -= CancelButtonEx.Width + 12;

			OkButtonEx.Location = new Point( x, y );
			OkButtonEx.Visible = ShowOkButton;
		}

		private bool _showCancelButton = true;

		[DefaultValue( true )]
		public bool ShowCancelButton {
			get => _showCancelButton;
			set {
				// Layout is redone only when the value actually changes.
				if ( Utility.SetValue( ref this._showCancelButton, value ) )
					RecalcLayout();
			}
		}

		[DefaultValue( false )]
		public new bool ShowIcon { get => base.ShowIcon; set => base.ShowIcon = value; }

		[DefaultValue( false )]
		public new bool ShowInTaskbar { get => base.ShowInTaskbar; set => base.ShowInTaskbar = value; }

		private bool _showOkButton = true;

		[DefaultValue( true )]
		public bool ShowOkButton {
			get => _showOkButton;
			set {
				// Layout is redone only when the value actually changes.
				if ( Utility.SetValue( ref this._showOkButton, value ) )
					RecalcLayout();
			}
		}

		[DefaultValue( FormStartPosition.CenterParent )]
		public new FormStartPosition StartPosition { get => base.StartPosition; set => base.StartPosition = value; }
	}
}
