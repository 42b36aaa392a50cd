namespace CalvoRio.WinForms.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Menu item that remembers its click handler, so a copy made from it runs the same action.
    /// </summary>
    public class ToolStripMenuItemEx : ToolStripMenuItem
    {
        /// <summary>
        /// The base class keeps its handlers private, so the one given to the constructor is kept
        /// here for copies.
        /// </summary>
        private readonly EventHandler _onClick;

        public ToolStripMenuItemEx()
        {
        }

        public ToolStripMenuItemEx(string text) : base(text)
        {
        }

        public ToolStripMenuItemEx(string text, Image image) : base(text, image)
        {
        }

        public ToolStripMenuItemEx(string text, Image image, EventHandler onClick) : base(text, image, onClick)
        {
            _onClick = onClick;
        }

        /// <summary>
        /// Copies the text, image, shortcut, enabled state and click action of source. The
        /// drop-down items are not copied; callers copy the levels they want themselves.
        /// </summary>
        public ToolStripMenuItemEx(ToolStripMenuItemEx source) : this(source.Text, source.Image, source._onClick)
        {
            ShortcutKeys = source.ShortcutKeys;
            Enabled      = source.Enabled;
        }
    }
}
