/*
 * Base form for the application's windows: it fixes white-on-black colors and buffered, opaque
 * painting, and fills the client area with a FormFiller on every paint while FillBackground is
 * set. Keyboard shortcuts registered by subclasses live in a lazily created dictionary that
 * ProcessCmdKey consults before normal key handling. The form also offers hit-testing of nested
 * child controls, a chain of message-box helpers that all end in one static ShowMessageBox that
 * supplies a default title, and a wait-cursor wrapper that hands back any exception from the
 * wrapped work instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Drawing.Shapes;
using CalvoRio.Drawing.Shapes.Controls;

namespace CalvoRio.WinForms.Forms
{
	public class BaseForm : Form
	{
		protected BaseForm()
		{
			// The form must paint its own background: with Opaque and AllPaintingInWmPaint set
			// below, no separate background erase happens, and OnPaint's filler covers the client
			// area.
			BackColor = Color.White;
			CausesValidation = false;
			// Assigning through base skips this class's ForeColor override, which would call
			// Refresh on a form still being constructed.
			base.ForeColor = Color.Black;

			DoubleBuffered = true;
			SetStyle( ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.Opaque |
					  ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick |
					  ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );

			if ( Constants.IsRunMode )
			{
				// Each time a control is added, all direct children are rescanned, not only the
				// new one, so labels, check boxes and radio buttons show the painted background.
				// Labels with a border keep their own BackColor, and controls nested in containers
				// are not touched.
				ControlAdded += ( sender, args ) =>
				{
					foreach ( Control ctrl in Controls )
					{
						var labelCtrl = ctrl as Label;

						if ( (labelCtrl != null) || (ctrl is CheckBox) || (ctrl is RadioButton) )
						{
							if ( (labelCtrl == null) || (labelCtrl.BorderStyle == BorderStyle.None) )
								ctrl.BackColor = Color.Transparent;
						}
					}
				};
			}
		}

		/// <summary>
		/// The dictionary is created on first use. Dictionary.Add throws ArgumentException if the
		/// same key combination is registered twice. A null conditional means the shortcut always
		/// fires.
		/// </summary>
		protected void AddKeyboardShortcut( Keys keyData, Action callback, Func<bool> conditional = null ) {
			if ( KeyboardShortcuts == null )
			{
				KeyboardShortcuts = new Dictionary<Keys, KeyboardShortcut>();
			}

			KeyboardShortcuts.Add( keyData, new KeyboardShortcut( callback, conditional ) );
		}

		[Browsable( false )]
		[ReadOnly( true )]
		public override Size AutoScaleBaseSize { get; set; }

		[Browsable( false )]
		[ReadOnly( true )]
		public new AutoScaleMode AutoScaleMode { get; set; }

		/// <summary>
		/// The default matches the White set in the constructor, so the designer does not serialize
		/// it.
		/// </summary>
		[DefaultValue( typeof( Color ), "White" )]
		[Browsable( false )]
		[ReadOnly( true )]
		public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

		[DefaultValue( false )]
		[Browsable( false )]
		[ReadOnly( true )]
		public new bool CausesValidation { get => base.CausesValidation; set => base.CausesValidation = value; }

		private bool _fillBackground = true;

		[DefaultValue( true )]
		[Browsable( true )]
		public bool FillBackground {
			get => _fillBackground;
			set {
				// Refresh runs only when Utility.SetValue reports that the stored value changed.
				if ( Utility.SetValue( ref _fillBackground, value ) )
					Refresh();
			}
		}

		public Control FindControlAtCursor() {
			// Cursor.Position is in screen coordinates, so it is converted to this form's client
			// coordinates before the search.
			return FindControlAtPoint( PointToClient( Cursor.Position ) );
		}

		/// <summary>
		/// Recursively returns the deepest visible control under pos, which is given in container's
		/// client coordinates. Only the first matching child in Controls order is followed. For
		/// example, pos (50, 40) over a child at (30, 20) recurses into that child with (20, 20).
		/// If no grandchild matches, the child itself is returned. Null means no visible child
		/// covers the point.
		/// </summary>
		private static Control FindControlAtPoint( Control container, Point pos ) {
			Control found = null;

			foreach ( Control child in container.Controls )
			{
				if ( child.Visible && child.Bounds.Contains( pos ) )
				{
					found = FindControlAtPoint( child, new Point( pos.X - child.Left, pos.Y - child.Top ) ) ?? child;

					break;
				}
			}

			return found;
		}

		public Control FindControlAtPoint( Point pos ) {
			// Points outside the client rectangle give null without searching.
			return ClientRectangle.Contains( pos ) ? FindControlAtPoint( this, pos ) : null;
		}

		[DefaultValue( typeof( Color ), "Black" )]
		[Browsable( false )]
		[ReadOnly( true )]
		public override Color ForeColor {
			get => base.ForeColor;
			set {
				// Repaint only on an actual change, to avoid needless Refresh calls.
				if ( base.ForeColor != value )
				{
					base.ForeColor = value;
					Refresh();
				}
			}
		}

		public static string GetText( Control c, bool trim = true ) {
			var text = c.Text;
			// The text is passed by reference through StringOrNull with trimming controlled by
			// trim, and whatever it leaves in text is returned.
			StringExtension.StringOrNull( ref text, trim, false );

			return text;
		}

		/// <summary>
		/// Holds the action for one key combination and an optional guard that is checked on each
		/// key press.
		/// </summary>
		private class KeyboardShortcut
		{
			public KeyboardShortcut( Action callback, Func<bool> conditional ) {
				Callback = callback;
				Conditional = conditional;
			}

			public Action Callback { get; }

			public Func<bool> Conditional { get; }
		}

		private Dictionary<Keys, KeyboardShortcut> KeyboardShortcuts { get; set; }

		protected override void OnHandleCreated( EventArgs e ) {
			// The font is set before base.OnHandleCreated, so HandleCreated handlers already see
			// it.
			if ( Constants.IsRunMode )
				Font = ShapeAttributes.Font;

			base.OnHandleCreated( e );
		}

		protected override void OnPaint( PaintEventArgs e ) {
			if ( FillBackground )
			{
				// The background is filled before base.OnPaint, so Paint event handlers draw on
				// top of it.
				using ( var filler = new FormFiller { Rectangle = ClientRectangle, UseClipper = false } )
					filler.Render( e.Graphics );
			}

			base.OnPaint( e );
		}

		protected override bool ProcessCmdKey( ref Message msg, Keys keyData ) {
			// keyData includes modifier flags, so a shortcut fires only for the exact combination
			// it was registered with, e.g. Keys.Control | Keys.S. If the guard returns false, the
			// key falls through to base. Returning true marks the key as consumed.
			if ( (KeyboardShortcuts != null) && KeyboardShortcuts.TryGetValue( keyData, out var shortcut ) && ((shortcut.Conditional == null) || shortcut.Conditional()) )
			{
				shortcut.Callback();

				return true;
			}

			return base.ProcessCmdKey( ref msg, keyData );
		}

		public DialogResult ShowError( string error, string title = null ) {
			return ShowError( this, error, title );
		}

		public static DialogResult ShowError( IWin32Window window, string error, string title = null ) {
			return ShowMessageBox( window, error, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		public DialogResult ShowException( Exception e, string error, string title = null, bool showDetailed = false ) {
			return ShowException( this, e, error, title, showDetailed );
		}

		/// <summary>
		/// A Yes/No box first offers details. On Yes, a second box shows either the full ToStringEx
		/// text or just the type name and message. If the user answers No, the result is still OK,
		/// not No.
		/// </summary>
		public static DialogResult ShowException( IWin32Window window, Exception e, string error, string title = null, bool showDetailed = false ) {
			var result = DialogResult.OK;

			if ( ShowMessageBox( window, $"{error}{Constants.DoubleCrLf}{Properties.Resources.PromptExceptionDetails}", title, MessageBoxButtons.YesNo, MessageBoxIcon.Error ) == DialogResult.Yes )
				result = ShowError( window, showDetailed ? e.ToStringEx() : $"{e.GetType().Name}: {e.Message}", Properties.Resources.ExceptionDetails );

			return result;
		}

		public DialogResult ShowMessageBox( string message, MessageBoxButtons buttons, MessageBoxIcon icon ) {
			return ShowMessageBox( this, message, buttons, icon );
		}

		public static DialogResult ShowMessageBox( IWin32Window window, string message, MessageBoxButtons buttons, MessageBoxIcon icon ) {
			return ShowMessageBox( window, message, null, buttons, icon );
		}

		public DialogResult ShowMessageBox( string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon ) {
			return ShowMessageBox( this, message, title, buttons, icon );
		}

		public static DialogResult ShowMessageBox( IWin32Window window, string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon ) {
			// When StringOrNull returns false for the trimmed title, the application title is used
			// instead.
			if ( !StringExtension.StringOrNull( ref title, true, false ) )
				title = Constants.AppTitle;

			return MessageBox.Show( window, message, title, buttons, icon );
		}

		public Exception ShowWaitCursor( Action callback, bool interuptable = false ) {
			return ShowWaitCursor( this, callback, interuptable );
		}

		/// <summary>
		/// The cursor is set on the control's form when there is one, so it covers the whole
		/// window. Any exception from the callback comes back from Utility.Try and is returned to
		/// the caller. The previous cursor is restored after Utility.Try returns.
		/// </summary>
		public static Exception ShowWaitCursor( Control control, Action callback, bool interuptable = false ) {
			var form = control.FindForm();

			if ( form != null )
				control = form;

			var oldCursor = control.Cursor;
			control.Cursor = interuptable ? Cursors.AppStarting : Cursors.WaitCursor;

			var e = Utility.Try( callback, false );

			control.Cursor = oldCursor;

			return e;
		}
	}
}
