/*
 * Dialog that creates or edits a build-log entry: component name, start and stop timestamps, break
 * minutes, notes and picture files. The parameterless constructor fills the component list, stamps
 * start and stop with the current time and creates a blank Entry. The editing constructor runs it
 * first, then works on a copy of the given entry and loads its values into the controls. Break
 * time is timed live with the break button for new entries and typed directly for edits. On OK,
 * OnClosing writes the controls into Entry, cancels the close if working time is zero, and copies
 * the result onto the original entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Properties;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;

namespace CalvoRio.Aviation.BuildLog.Forms
{ 
	internal partial class EntryDetail : ModalForm
	{
		/// <summary>
		/// DateTime.MinValue means "not on break", which is what IsOnBreak tests.
		/// </summary>
		private DateTime StartBreakTime { get; set; } = DateTime.MinValue;
		/// <summary>
		/// Sum of finished break intervals; GetBreakMinutes reads it only for new entries.
		/// </summary>
		private TimeSpan TotalBreakTime { get; set; } = TimeSpan.Zero;

		public EntryDetail()
		{
			InitializeComponent();

			// Setup below happens only when Constants.IsRunMode is true; otherwise only the
			// designer layout is built.
			if (Constants.IsRunMode)
			{
				MinimumSize = Size;

				Application.EnableVisualStyles();

				var componentList = _components.Items;

				// Holds the name of the last component enumerated, which becomes the default combo
				// text.
				string last = null;
				Program.ActiveLog.EnumComponents(c =>
				{
					last = c.Name;
					componentList.Add(last);
					return true;
				});

				if (componentList.Count > 0)
				{
					_components.Text = last;
				}

				SetStartTime();
				SetStopTime();

				Entry = new Entry();

				SetUiState();

				AddKeyboardShortcut(Keys.A | Keys.Alt, () => AddPictures(this, EventArgs.Empty));

				// The predicate makes Alt+B do nothing while the break button is disabled, as it
				// is when editing.
				AddKeyboardShortcut(Keys.B | Keys.Alt, () => ToggleBreakTime(this, EventArgs.Empty),() => _breakButton.Enabled);

				AddKeyboardShortcut(Keys.D | Keys.Alt, () => DeletePicture(this, EventArgs.Empty), () => _deletePictureButton.Enabled);

				AddKeyboardShortcut(Keys.E | Keys.Alt, () => EditPicture(this, EventArgs.Empty), () => _editPictureButton.Enabled);

				AddKeyboardShortcut(Keys.C | Keys.Alt, SetStartTime);

				AddKeyboardShortcut(Keys.T | Keys.Alt, SetStopTime);
			}
		}

		/// <summary>
		/// Entry is a copy, so cancelling leaves the passed entry unchanged; changes reach it only
		/// through OnClosing.
		/// </summary>
		public EntryDetail(Entry editEntry) : this()
		{
			OriginalEntry = editEntry;
			Entry = new Entry(OriginalEntry);

			_components.Text = Program.ActiveLog.GetComponent(Entry.ComponentId).Name;
			_startDate.Value = _startTime.Value = Entry.StartTime;
			_stopDate.Value = _stopTime.Value = Entry.StopTime;
			_notes.Text = Entry.Notes;
			// Stored seconds become whole minutes, e.g. 5400 seconds gives "90".
			_breakMinutes.Text = ((uint)TimeSpan.FromSeconds(Entry.BreakSeconds).TotalMinutes.RoundEx()).ToString();

			foreach (var picture in Entry.Pictures)
				AddPicture(picture);

			// Edits take typed break minutes instead of live timing, matching GetBreakMinutes.
			_breakButton.Enabled = false;
			_breakMinutes.Enabled = true;

			SetUiState();
		}

		private PictureBoxEx _activePicture;
		/// <summary>
		/// Assigning a different thumbnail clears the old highlight, highlights the new one and
		/// re-enables or disables edit and delete; assigning the same one does nothing.
		/// </summary>
		private PictureBoxEx ActivePicture
		{
			get => _activePicture;
			set
			{
				if (value != _activePicture)
				{
					if (_activePicture != null)
					{
						_activePicture.BorderStyle = BorderStyle.None;
						_activePicture.BackColor = Color.White;
					}
					_activePicture = value;
					if (_activePicture != null)
					{
						_activePicture.BorderStyle = BorderStyle.FixedSingle;
						_activePicture.BackColor = Color.LightSteelBlue;
					}

					SetUiState();
				}
			}
		}

		/// <summary>
		/// Requires an active thumbnail; the edit and delete buttons and shortcuts are enabled only
		/// then.
		/// </summary>
		private Picture ActivePictureObj => (Picture)ActivePicture.Tag;

		private void AddPicture(Picture picture)
		{
			// The image loads from the file path, with ImageMissing shown while loading or on
			// error; Tag links the thumbnail back to its Picture.
			var thumbnail = new PictureBoxEx()
			{
				ErrorImage = Resources.ImageMissing,
				ImageLocation = picture.FilePath,
				InitialImage = Resources.ImageMissing,
				Size = new Size(200, 200),
				SizeMode = PictureBoxSizeMode.Zoom,
				Tag = picture
			};

			thumbnail.Click += (sender, e) => ActivePicture = (PictureBoxEx)sender;
			thumbnail.MouseDoubleClick += EditPicture;

			_pictures.Controls.Add(thumbnail);
		}

		private void AddPictures(object sender, EventArgs e)
		{
			if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				foreach (var filePath in _openFileDialog.FileNames)
				{
					// Files already on the entry are skipped, so picking one file twice adds one
					// thumbnail.
					var picture = Entry.Pictures.Find(filePath);

					if (picture == null)
					{
						picture = new Picture()
						{
							FilePath = filePath
						};

						Entry.Pictures.Add(picture);

						AddPicture(picture);
					}
				}
				SetUiState();
			}
		}

		private void DeletePicture(object sender, EventArgs e)
		{
			Entry.Pictures.Remove(ActivePictureObj);

			var thumbnail = ActivePicture;
			_pictures.Controls.Remove(thumbnail);

			// Clearing the selection before disposal lets the setter reset the thumbnail and
			// disable edit and delete.
			ActivePicture = null;
			thumbnail.Image?.Dispose();
			thumbnail.Dispose();
		}

		private void EditPicture(object sender, EventArgs e)
		{
			using (var editor = new PictureDetail(ActivePictureObj, _openFileDialog))
			{
				// The thumbnail follows a replaced file.
				if (editor.ShowDialog(this) == DialogResult.OK)
					ActivePicture.ImageLocation = ActivePictureObj.FilePath;
			}
		}

		public Entry Entry { get;  }

		/// <summary>
		/// Edits parse the text box, keeping 0 when GetText returns null; new entries round the
		/// timed TotalBreakTime.
		/// </summary>
		private uint GetBreakMinutes()
		{
			uint result = 0;

			if (OriginalEntry != null)
			{
				var text = GetText(_breakMinutes, true);

				if (text != null)
				{
					result = uint.Parse(text);
				}
			}
			else
			{
				result = (uint)TotalBreakTime.TotalMinutes.RoundEx();
			}

			return result;
		}

		private static DateTime GetTimestamp(DateTimePicker date, DateTimePicker time)
		{
			// Date from one picker, hour, minute and second from the other, e.g. date 4 Mar and
			// time 14:05:30 give 4 Mar 14:05:30; milliseconds are dropped.
			return new DateTime(date.Value.Year, date.Value.Month, date.Value.Day, time.Value.Hour, time.Value.Minute, time.Value.Second);
		}

		private bool IsOnBreak => StartBreakTime != DateTime.MinValue;

		protected override void OnClosing(CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// An open break is closed first so its time is counted.
				if (IsOnBreak)
				{
					ToggleBreakTime(this, EventArgs.Empty);
				}
				// Minutes become seconds, e.g. 15 gives 900.
				Entry.BreakSeconds = GetBreakMinutes() * 60;

				Entry.StartTime = GetTimestamp(_startDate, _startTime);

				Entry.StopTime = GetTimestamp(_stopDate, _stopTime);

				if (Entry.WorkingTime != TimeSpan.Zero)
				{
					Entry.Notes = GetText(_notes, true);

					Entry.TemporaryComponentName = GetText(_components, true);

					// A blank component name resets ComponentId to 0.
					if (Entry.TemporaryComponentName == null)
					{
						Entry.ComponentId = 0;
					}

					// Only edits copy back; a new entry stays in Entry for the caller.
					OriginalEntry?.CopyFrom(Entry);
				}
				else
				{
					ShowError(Resources.ErrorWorkTimeTooShort);
					
					e.Cancel = true;
				}
			}

			base.OnClosing(e);
		}

		public Entry OriginalEntry { get; }

		private void SetStartTime()
		{
			var now = DateTime.Now;
			// The date picker gets midnight; GetTimestamp reads only its date.
			_startDate.Value = now.Date;
			_startTime.Value = now;
		}

		private void SetStartTime(object sender, EventArgs e)
		{
			SetStartTime();
		}

		private void SetStopTime()
		{
			var now = DateTime.Now;
			_stopDate.Value = now.Date;
			_stopTime.Value = now;
		}

		private void SetStopTime(object sender, EventArgs e)
		{
			SetStopTime();
		}

		private void SetUiState()
		{
			_editPictureButton.Enabled = _deletePictureButton.Enabled = ActivePicture != null;
		}

		private void ToggleBreakTime(object sender, EventArgs e)
		{
			if (IsOnBreak)
			{
				// A break begun at 10:00:00 and ended at 10:12:40 adds 12:40, shown as rounded
				// minutes.
				TotalBreakTime += DateTime.Now - StartBreakTime;

				_breakMinutes.Text = ((uint)TotalBreakTime.TotalMinutes.RoundEx()).ToString();

				StartBreakTime = DateTime.MinValue;

				_breakButton.Text = Resources.StartBreak;
			}
			else
			{
				StartBreakTime = DateTime.Now;
				_breakButton.Text = Resources.StopBreak;
			}
		}

		private void UpdateStopDateFromStartDate(object sender, EventArgs e)
		{
			// Whenever the dates differ, the stop date follows the start date.
			if (_stopDate.Value.Date != _startDate.Value.Date)
			{
				_stopDate.Value = _startDate.Value.Date;
			}
		}

		private void UpdateStopTimeFromStartTime(object sender, EventArgs e)
		{
			// An earlier stop time is raised to the start time, e.g. start 14:00 and stop 13:30
			// leave stop at 14:00.
			if (_stopTime.Value < _startTime.Value)
			{
				_stopTime.Value = _startTime.Value;
			}
		}
	}
}
