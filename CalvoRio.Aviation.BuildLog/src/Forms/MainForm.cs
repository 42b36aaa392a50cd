using System;
using System.IO;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Properties;
using CalvoRio.Core;
using CalvoRio.WinForms.Forms;

namespace CalvoRio.Aviation.BuildLog.Forms
{
	/// <summary>
	/// The program's window: the entries of the active log, and the actions on them. Every
	/// accepted change is saved to the log file at once.
	/// </summary>
	internal partial class MainForm : BaseForm
	{
		/// <summary>
		/// The ascending and descending order of each list column, in column order.
		/// </summary>
		private static readonly SortOrders[,] ColumnSortOrders =
		{
			{ SortOrders.ComponentAscending, SortOrders.ComponentDescending },
			{ SortOrders.DateAscending, SortOrders.DateDescending },
			{ SortOrders.TimeTotalAscending, SortOrders.TimeTotalDescending },
			{ SortOrders.TimeWorkedAscending, SortOrders.TimeWorkedDescending },
			{ SortOrders.BreakTimeAscending, SortOrders.BreakTimeDescending },
			{ SortOrders.PictureCountAscending, SortOrders.PictureCountDescending },
			{ SortOrders.NotesAscending, SortOrders.NotesDescending }
		};

		/// <summary>
		/// Shows the active log, or first opens the given file: see <see cref="OpenLog"/>.
		/// </summary>
		public MainForm(string fileName)
		{
			InitializeComponent();

			if (Constants.IsRunMode)
			{
				MinimumSize = Size;

				if (fileName != null)
					OpenLog(fileName);

				ShowLog();

				AddKeyboardShortcut(Keys.O | Keys.Alt, () => OpenLog(this, EventArgs.Empty));

				AddKeyboardShortcut(Keys.A | Keys.Alt, () => AddEntry(this, EventArgs.Empty), () => _addEntryButton.Enabled);

				AddKeyboardShortcut(Keys.E | Keys.Alt, () => EditEntry(this, EventArgs.Empty), () => _editEntryButton.Enabled);

				AddKeyboardShortcut(Keys.D | Keys.Alt, () => DeleteEntry(this, EventArgs.Empty), () => _deleteEntryButton.Enabled);

				AddKeyboardShortcut(Keys.R | Keys.Alt, () => ShowReport(this, EventArgs.Empty), () => _reportButton.Enabled);
			}
		}

		private void AddEntry(object sender, EventArgs e)
		{
			using (var detail = new EntryDetail())
			{
				if (detail.ShowDialog(this) == DialogResult.OK)
					SaveEntry(detail.Entry);
			}
		}

		private void DeleteEntry(object sender, EventArgs e)
		{
			Program.ActiveLog.DeleteEntry(SelectedEntry);

			SaveLog();
		}

		/// <summary>
		/// The dialog writes an accepted edit back to the original entry, which is the one saved.
		/// </summary>
		private void EditEntry(object sender, EventArgs e)
		{
			if (SelectedEntry == null)
				return;

			using (var detail = new EntryDetail(SelectedEntry))
			{
				if (detail.ShowDialog(this) == DialogResult.OK)
					SaveEntry(detail.OriginalEntry);
			}
		}

		/// <summary>
		/// Opens the log in the file, or starts a new log under that name and writes it at once.
		/// A file that can't be read or written leaves the active log as it was.
		/// </summary>
		internal void OpenLog(string fileName)
		{
			try
			{
				Log log;

				if (File.Exists(fileName))
					log = Log.Load(fileName);
				else
				{
					log = new Log { FileName = fileName };
					log.Save();
				}

				Program.ActiveLog = log;
			}
			catch (Exception e)
			{
				ShowException(e, Resources.ErrorOpenLog);
			}
		}

		private void OpenLog(object sender, EventArgs e)
		{
			if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				OpenLog(_openFileDialog.FileName);

				ShowLog();
			}
		}

		private void SaveEntry(Entry entry)
		{
			Program.ActiveLog.SaveEntry(entry);

			SaveLog();
		}

		private void SaveLog()
		{
			Program.ActiveLog.Save();

			ShowLog();
		}

		private Entry SelectedEntry => _entries.SelectedItems.Count > 0 ? (Entry)_entries.SelectedItems[0].Tag : null;

		private void SetUiState(object sender = null, EventArgs e = null)
		{
			_addEntryButton.Enabled = _reportButton.Enabled = Program.ActiveLog != null;
			_editEntryButton.Enabled = _deleteEntryButton.Enabled = SelectedEntry != null;
		}

		private void ShowLog()
		{
			var log = Program.ActiveLog;

			_entries.BeginUpdate();
			_entries.Items.Clear();

			if (log != null)
			{
				_fileName.Text = log.FileName;

				log.EnumEntries(entry =>
				{
					var item = _entries.Items.Add(log.GetComponent(entry.ComponentId).Name);
					item.Tag = entry;

					var subs = item.SubItems;
					subs.Add($"{entry.StartTime.ToShortDateString()} {entry.StartTime.ToShortTimeString()}");
					subs.Add(Program.FormatTimeSpan(entry.TotalTime));
					subs.Add(Program.FormatTimeSpan(entry.WorkingTime));
					subs.Add(Program.FormatTimeSpan(TimeSpan.FromSeconds(entry.BreakSeconds)));
					subs.Add(entry.Pictures.Count.ToString());
					subs.Add(entry.Notes);
					return true;
				});
			}

			_entries.EndUpdate();

			SetUiState();
		}

		private void ShowReport(object sender, EventArgs e)
		{
			using (var report = new Report())
			{
				report.ShowDialog(this);
			}
		}

		/// <summary>
		/// A click sorts by the column ascending; a click on the column sorted ascending reverses
		/// it.
		/// </summary>
		private void SortByColumn(object sender, ColumnClickEventArgs e)
		{
			if (Program.ActiveLog == null)
				return;

			var ascending = ColumnSortOrders[e.Column, 0];

			Program.ActiveLog.SortOrder = Program.ActiveLog.SortOrder == ascending ? ColumnSortOrders[e.Column, 1] : ascending;

			ShowLog();
		}
	}
}
