using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.ShapeControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvoRio.WinForms.Tests
{
    /// <summary>
    /// Drives controls the way the message loop does: public entry points where there are some,
    /// protected ones through reflection.
    /// </summary>
    internal static class Ui
    {
        public const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102, WM_PASTE = 0x302;

        public static void Init(LicenseTypes licence = LicenseTypes.Free) => Constants.Initialize(licence, "Test", "Test");

        /// <summary>
        /// Calls the instance method name (any access) whose parameters take args.
        /// </summary>
        public static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
             .First(m => m.Name == name && m.GetParameters().Length == args.Length &&
                         m.GetParameters().Select((p, i) => args[i] == null || (p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType).IsInstanceOfType(args[i])).All(ok => ok))
             .Invoke(o, args);

        /// <summary>
        /// A key press as the message loop delivers it: PreProcessMessage (shortcuts, dialog keys),
        /// then the control's own WndProc (key preview, KeyDown).
        /// </summary>
        public static void Key(Control c, Keys key)
        {
            var m = Message.Create(c.Handle, WM_KEYDOWN, (IntPtr)key, IntPtr.Zero);
            if (!c.PreProcessMessage(ref m))
                Call(c, "WndProc", m);
        }

        /// <summary>
        /// A typed character: PreProcessMessage, then WM_CHAR to the control.
        /// </summary>
        public static void Char(Control c, char ch)
        {
            var m = Message.Create(c.Handle, WM_CHAR, (IntPtr)ch, IntPtr.Zero);
            if (!c.PreProcessMessage(ref m))
                Call(c, "WndProc", m);
        }

        public static void Click(Control c) => Call(c, "OnClick", EventArgs.Empty);

        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        public static T Shown<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }
    }

    public class TestDialog : ModalForm
    {
        public void AddShortcut(Keys key, Action callback, Func<bool> conditional = null) => AddKeyboardShortcut(key, callback, conditional);

        public StandardButton Ok => OkButtonEx;

        public StandardButton Cancel => CancelButtonEx;
    }
}
