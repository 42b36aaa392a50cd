using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Forms;
using CalvoRio.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvoRio.Aviation.BuildLog.Tests
{
	/// <summary>
	/// One step of a dialog script: acts on the top form once it is of the expected kind.
	/// </summary>
	public class Step
	{
		public Func<Form, bool> Match;
		public Action<Form> Act;
	}

	/// <summary>
	/// Base of the tests: the constants as Main sets them, a scratch folder, and drivers for the
	/// forms (modal dialogs are scripted, so no test waits for a person).
	/// </summary>
	public abstract class Ui : IDisposable
	{
		protected static readonly DateTime Day = new DateTime(2024, 3, 4, 9, 0, 0);
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "buildlog-" + Guid.NewGuid().ToString("N"));

		protected Ui()
		{
			Constants.Initialize(LicenseTypes.Free, "Aircraft Build Log", "AircraftBuildLog");
			Directory.CreateDirectory(Dir);
		}

		public void Dispose()
		{
			foreach (var form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
			Directory.Delete(Dir, true);
		}

		protected string PathOf(string name) => Path.Combine(Dir, name);

		protected static Entry NewEntry(string component, int day, int minutes, uint breakSeconds = 0, string notes = null, params string[] pictures)
		{
			var entry = new Entry { TemporaryComponentName = component, StartTime = Day.AddDays(day), StopTime = Day.AddDays(day).AddMinutes(minutes), BreakSeconds = breakSeconds, Notes = notes };
			foreach (var picture in pictures)
				entry.Pictures.Add(new Picture { FilePath = picture, Notes = "n" + entry.Pictures.Count });
			return entry;
		}

		/// <summary>A saved log that is also the active one, as the main window leaves it.</summary>
		protected Log NewLog(string name, params Entry[] entries)
		{
			var log = new Log { FileName = PathOf(name) };
			foreach (var entry in entries)
				log.SaveEntry(entry);
			log.Save();
			return Program.ActiveLog = log;
		}

		internal static MainForm ShowMain(string fileName)
		{
			var main = new MainForm(fileName);
			main.Show();
			return main;
		}

		protected static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

		protected static object Call(object target, string method, params object[] args)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var m = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m != null)
					return m.Invoke(target, args);
			}
			throw new MissingMethodException(target.GetType().Name, method);
		}

		/// <summary>A click as the control raises it.</summary>
		protected static void Click(Control control) => Call(control, "OnClick", EventArgs.Empty);

		protected static void Click(Control parent, string name) => Click(Find<Control>(parent, name));

		protected static void Select(ListView list, int index)
		{
			list.Items[index].Selected = true;
			list.FocusedItem = list.Items[index];
		}

		protected static string[] Rows(ListView list, int column = 0) => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();

		protected static Step On<T>(Action<T> act) where T : Form => new Step { Match = f => f is T, Act = f => act((T)f) };

		protected static Step OnMessageBox(Action<Form> act) => new Step { Match = f => f.GetType().Name.Contains("MessageBox"), Act = act };

		protected static void Ok(Form form) => form.DialogResult = DialogResult.OK;

		protected static void Cancel(Form form) => form.DialogResult = DialogResult.Cancel;

		/// <summary>
		/// Runs <paramref name="open"/> (which shows forms and returns when they close) and gives
		/// each form that comes up on top to the next step. A failed step, or a form left open
		/// for 20 s, closes every form and fails the test.
		/// </summary>
		protected static void Drive(Action open, params Step[] steps)
		{
			var queue = new Queue<Step>(steps);
			Exception failure = null;
			var ticks = 0;

			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
					if (top == null)
						return;
					if (failure != null || ++ticks > 200)
					{
						failure = failure ?? new TimeoutException($"{top.GetType().Name} left open; steps left: {queue.Count}");
						if (top.Modal) Cancel(top); else top.Close();
					}
					else if (queue.Count > 0 && queue.Peek().Match(top) && top.DialogResult == DialogResult.None)
					{
						var step = queue.Dequeue();
						// Run from the message loop, so that a step may open a dialog of its own.
						top.BeginInvoke((Action)(() =>
						{
							try { step.Act(top); }
							catch (Exception e) { failure = failure ?? e; }
						}));
					}
				};
				timer.Start();
				open();
			}

			if (failure != null)
				throw new Exception("A step failed", failure);
			Assert.Empty(queue);
		}

		/// <summary>Fills the entry dialog as a person would type it.</summary>
		internal static void Fill(EntryDetail detail, string component, DateTime start, DateTime stop, string notes = null)
		{
			Find<Control>(detail, "_components").Text = component;
			Find<DateTimePicker>(detail, "_startDate").Value = start.Date;
			Find<DateTimePicker>(detail, "_startTime").Value = start;
			Find<DateTimePicker>(detail, "_stopDate").Value = stop.Date;
			Find<DateTimePicker>(detail, "_stopTime").Value = stop;
			Find<Control>(detail, "_notes").Text = notes;
		}
	}
}
