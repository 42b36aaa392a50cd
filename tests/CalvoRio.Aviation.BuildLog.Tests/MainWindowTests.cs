/*
 * Drives the build log program through its real forms. Each test writes a log file with the
 * inherited NewLog, NewEntry and PathOf helpers, then opens MainForm through ShowMain or
 * Program.Main. The test answers each dialog with the On<T> handlers passed to Drive, in the order
 * the dialogs open. Controls are found by their private names, and events are raised by Click or
 * by calling protected On methods. Program.ActiveLog is static state shared by all tests, and
 * results are checked both on screen and by reloading the file with Log.Load.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Forms;
using CalvoRio.Core;
using CalvoRio.WinForms.Forms;
using Xunit;

namespace CalvoRio.Aviation.BuildLog.Tests
{
	/// <summary>Start, logs, entries, pictures, report and About, each through the main window as the program joins it.</summary>
	public class MainWindowTests : Ui
	{
		[Fact]
		public void MainStartsOnTheLogGiven()
		{
			var file = NewLog("start.xml", NewEntry("Wing", 0, 90)).FileName;
			// ActiveLog is cleared first so the assertion below shows that Main itself loaded the
			// file named in args.
			Program.ActiveLog = null;

			Drive(() => Program.Main(new[] { file }), On<MainForm>(main =>
			{
				// The checks run inside the handler while Main is still running; main.Close at the
				// end lets it finish.
				Assert.True(Constants.IsRunMode);
				Assert.Equal(LicenseTypes.Free, Constants.LicenseType);
				Assert.Equal("Aircraft Build Log", Constants.AppTitle);
				Assert.Equal("AircraftBuildLog", Constants.PackageName);
				Assert.Equal(file, Program.ActiveLog.FileName);
				Assert.Equal(new[] { "Wing" }, Rows(Find<ListView>(main, "_entries")));
				main.Close();
			}));
		}

		[Fact]
		public void StartANewLogThenReopenIt()
		{
			Program.ActiveLog = null;
			var file = PathOf("new.xml");
			using (var main = ShowMain(null))
			{
				// With no log open, the label keeps its designer text and adding is disabled.
				Assert.Equal("No log file is open", Find<Label>(main, "_fileName").Text);
				Assert.False(Find<Control>(main, "_addEntryButton").Enabled);

				// Given a path that does not exist yet, OpenLog writes a new log file at once,
				// with root element BuildLog.
				main.OpenLog(file);
				Assert.Equal("BuildLog", XDocument.Load(file).Root.Name.LocalName);

				Drive(() => Click(main, "_addEntryButton"), On<EntryDetail>(d =>
				{
					// Fill takes component, start, end and notes; this entry spans 2 hours.
					Fill(d, "Wing", Day, Day.AddHours(2), "Ribs");
					Ok(d);
				}));
			}

			using (var main = ShowMain(file))
			{
				Assert.Equal(file, Find<Label>(main, "_fileName").Text);
				var entry = Program.ActiveLog.Entries.Single();
				Assert.Equal("Wing", Program.ActiveLog.GetComponent(entry.ComponentId).Name);
				// Column 6 is Notes in the designer's column order.
				Assert.Equal(new[] { "Ribs" }, Rows(Find<ListView>(main, "_entries"), 6));
			}
		}

		[Fact]
		public void AddEntriesTypedBlankAndWithABreak()
		{
			var picture = PathOf("rib.png");
			var log = NewLog("add.xml", NewEntry("Wing", 0, 60));
			using (var main = ShowMain(log.FileName))
			{
				Drive(() => Click(main, "_addEntryButton"), On<EntryDetail>(d =>
				{
					Assert.Equal("Wing", Find<Control>(d, "_components").Text);
					// A blank component name appears as N/A in the list.
					Fill(d, " ", Day.AddDays(1), Day.AddDays(1).AddHours(2), "Spar");
					Click(d, "_breakButton");
					Assert.Equal(Properties.Resources.StopBreak, Find<Control>(d, "_breakButton").Text);
					// The break began 15 minutes ago and is still running when OK is pressed.
					d.GetType().GetProperty("StartBreakTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(d, DateTime.Now.AddMinutes(-15));
					// What AddPictures does with a file chosen in its dialog (file dialogs aren't driven).
					d.Entry.Pictures.Add(new Picture { FilePath = picture });
					Ok(d);
				}));

				var list = Find<ListView>(main, "_entries");
				Assert.Equal(new[] { "Wing", "N/A" }, Rows(list));
				// The total from start to end is 2:00. The 15-minute break leaves 1:45 worked and
				// 0:15 break, with one picture. Index 1, the date, is left out of the comparison.
				Assert.Equal(new[] { "N/A", "2:00", "1:45", "0:15", "1", "Spar" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).Where((s, i) => i != 1));
			}

			var saved = Log.Load(log.FileName).Entries[1];
			// The break still running when OK was pressed is saved as 15 × 60 = 900 seconds.
			Assert.Equal(900u, saved.BreakSeconds);
			Assert.Equal(picture, saved.Pictures.Single().FilePath);
			Assert.Equal(Day.AddDays(1), saved.StartTime);
		}

		[Fact]
		public void EditEntryCancelThenOk()
		{
			var log = NewLog("edit.xml", NewEntry("Wing", 0, 60, notes: "Ribs"));
			var before = File.ReadAllText(log.FileName);
			using (var main = ShowMain(log.FileName))
			{
				var list = Find<ListView>(main, "_entries");
				Select(list, 0);
				Drive(() => Click(main, "_editEntryButton"), On<EntryDetail>(d =>
				{
					Fill(d, "Tail", Day, Day.AddHours(3), "Changed");
					Cancel(d);
				}));
				// Cancel must leave the file byte for byte unchanged and the entry in memory
				// untouched.
				Assert.Equal(before, File.ReadAllText(log.FileName));
				Assert.Equal("Ribs", Program.ActiveLog.Entries[0].Notes);

				Select(list, 0);
				// Activating the item is wired to EditEntry, the same handler as the Edit button.
				Drive(() => Call(list, "OnItemActivate", EventArgs.Empty), On<EntryDetail>(d =>
				{
					Assert.Equal("Wing", Find<Control>(d, "_components").Text);
					Assert.Equal("Ribs", Find<Control>(d, "_notes").Text);
					Fill(d, "Tail", Day, Day.AddHours(3), "Changed");
					// 20 typed minutes become the break, so 3:00 minus 0:20 gives 2:40 worked in
					// column 3.
					Find<Control>(d, "_breakMinutes").Text = "20";
					Ok(d);
				}));
				Assert.Equal(new[] { "Tail" }, Rows(list));
				Assert.Equal("2:40", list.Items[0].SubItems[3].Text);
			}

			var saved = Log.Load(log.FileName);
			Assert.Equal("Tail", saved.Components.Single().Name);
			// Wing is no longer listed because no entry uses it; the break is saved as 20 × 60 =
			// 1200 seconds.
			Assert.Equal(1200u, saved.Entries.Single().BreakSeconds);
		}

		[Fact]
		public void DeleteEntryDropsItsComponent()
		{
			// NewEntry takes the component, a day offset, total minutes, then optional break
			// seconds, notes and pictures.
			var log = NewLog("delete.xml", NewEntry("Wing", 0, 60), NewEntry("Tail", 1, 60));
			using (var main = ShowMain(log.FileName))
			{
				var list = Find<ListView>(main, "_entries");
				// Delete is disabled until a row is selected, because SelectedIndexChanged runs
				// SetUiState.
				Assert.False(Find<Control>(main, "_deleteEntryButton").Enabled);
				Select(list, 0);
				Assert.True(Find<Control>(main, "_deleteEntryButton").Enabled);
				Click(main, "_deleteEntryButton");
				Assert.Equal(new[] { "Tail" }, Rows(list));
			}

			// Deleting the only Wing entry drops Wing from the saved components.
			Assert.Equal(new[] { "Tail" }, Log.Load(log.FileName).Components.Select(c => c.Name));
		}

		[Fact]
		public void HeaderClicksSortEachColumnBothWays()
		{
			// No two entries share a value in any column.
			var log = NewLog("sort.xml", NewEntry("Wing", 1, 30, 0, "b"), NewEntry("Flap", 0, 90, 600, "a", "p"), NewEntry("Tail", 2, 60, 60, "c", "p", "q"));
			var ascending = new[] { SortOrders.ComponentAscending, SortOrders.DateAscending, SortOrders.TimeTotalAscending, SortOrders.TimeWorkedAscending, SortOrders.BreakTimeAscending, SortOrders.PictureCountAscending, SortOrders.NotesAscending };
			// Worked trace, by initial. Component: Flap, Tail, Wing. Date: days 0, 1, 2 give F, W,
			// T. Total minutes 30, 60, 90 give W, T, F. Worked 30, 59, 80 give W, T, F. Break 0,
			// 60, 600 give W, T, F. Pictures 0, 1, 2 give W, F, T. Notes a, b, c give F, W, T.
			var expected = new[] { "FTW", "FWT", "WTF", "WTF", "WTF", "WFT", "FWT" };
			using (var main = ShowMain(log.FileName))
			{
				var list = Find<ListView>(main, "_entries");
				string Initials() => string.Concat(Rows(list).Select(r => r[0]));
				for (var column = 0; column < 7; column++)
				{
					Call(list, "OnColumnClick", new ColumnClickEventArgs(column));
					Assert.Equal((ascending[column], expected[column]), (Program.ActiveLog.SortOrder, Initials()));
					Call(list, "OnColumnClick", new ColumnClickEventArgs(column));
					// A second click on the same header reverses the rows; the order expected is
					// the SortOrders value right after the ascending one.
					Assert.Equal((ascending[column] + 1, new string(expected[column].Reverse().ToArray())), (Program.ActiveLog.SortOrder, Initials()));
				}
			}
		}

		[Fact]
		public void PicturesEditReplaceDeleteAndMissingPlaceholder()
		{
			string rib = PathOf("rib.png"), jig = PathOf("jig.png"), missing = PathOf("missing.png");
			// Two real 8×8 PNGs are written; missing.png is never written, so that picture's file
			// does not exist.
			using (var bitmap = new Bitmap(8, 8))
			{
				bitmap.Save(rib, ImageFormat.Png);
				bitmap.Save(jig, ImageFormat.Png);
			}
			var log = NewLog("pictures.xml", NewEntry("Wing", 0, 60, 0, null, rib, missing));
			using (var main = ShowMain(log.FileName))
			{
				Select(Find<ListView>(main, "_entries"), 0);
				PictureBox[] thumbnails = null;
				Drive(() => Click(main, "_editEntryButton"),
					On<EntryDetail>(d =>
					{
						thumbnails = Find<Control>(d, "_pictures").Controls.Cast<PictureBox>().ToArray();
						Assert.Equal(new[] { rib, missing }, thumbnails.Select(t => t.ImageLocation));
						// Edit picture is disabled until a thumbnail is clicked.
						Assert.False(Find<Control>(d, "_editPictureButton").Enabled);
						Click(thumbnails[0]);
						Click(d, "_editPictureButton");
					}),
					On<PictureDetail>(p =>
					{
						Assert.Equal(rib, Find<PictureBox>(p, "_picture").ImageLocation);
						Find<Control>(p, "_notes").Text = "Jig";
						// The path set on the detail form's picture box is what the entry takes on
						// OK.
						Find<PictureBox>(p, "_picture").ImageLocation = jig;
						Ok(p);
					}),
					On<EntryDetail>(d =>
					{
						Assert.Equal(jig, thumbnails[0].ImageLocation);
						// The missing file ends with the box showing its ErrorImage once
						// background loading fails.
						Assert.Same(thumbnails[1].ErrorImage, WaitForImage(thumbnails[1]));
						Click(thumbnails[1]);
						Click(d, "_deletePictureButton");
						Assert.Single(Find<Control>(d, "_pictures").Controls);
						Ok(d);
					}));
			}

			// Only the edited picture remains, saved with its new path and notes.
			var picture = Log.Load(log.FileName).Entries.Single().Pictures.Single();
			Assert.Equal((jig, "Jig"), (picture.FilePath, picture.Notes));
		}

		[Fact]
		public void ReportPerComponentAndExport()
		{
			var log = NewLog("report.xml", NewEntry("Wing", 0, 90), NewEntry("Tail", 1, 60, 600), NewEntry("Wing", 3, 30));
			using (var main = ShowMain(log.FileName))
			{
				Drive(() => Click(main, "_reportButton"), On<Forms.Report>(r =>
				{
					var data = Find<ListView>(r, "_data");
					Assert.Equal(View.Details, data.View);
					// Tail has 60 minutes minus a 600-second break, giving 0:50 on day 1 only.
					// Wing has 90 + 30 = 2:00, from day 0 to day 3. The total is 2:50.
					Assert.Equal(new[] { "Tail", "0:50", Day.AddDays(1).ToShortDateString(), Day.AddDays(1).ToShortDateString() }, data.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
					Assert.Equal(new[] { "Wing", "2:00", Day.ToShortDateString(), Day.AddDays(3).ToShortDateString() }, data.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
					Assert.Equal("2:50", Find<Label>(r, "_totalTime").Text);
					Assert.Equal($"{Day.ToLongDateString()} to {Day.AddDays(3).ToLongDateString()}", Find<Label>(r, "_totalDateRange").Text);
					Ok(r);
				}));
			}

			var export = PathOf("log.tsv");
			Program.ActiveLog.Export(export);
			// Four lines fit a header plus the three entries; Tail on the third line fits rows in
			// entry order, days 0, 1 and 3.
			Assert.Equal(4, File.ReadAllLines(export).Length);
			Assert.StartsWith("Tail\t", File.ReadAllLines(export)[2]);
		}

		[Fact]
		public void AboutBoxFromTheMainWindow()
		{
			using (var main = ShowMain(NewLog("about.xml").FileName))
			{
				Drive(() => Click(main, "aboutButton"), On<About>(a =>
				{
					Assert.EndsWith("Aircraft Build Log", a.Text);
					Constants.GetLicenseText(out var title, out var text);
					Assert.Equal((title, text), (Find<Control>(a, "_licenseGroup").Text, Find<Control>(a, "_licenseAgreement").Text));
					Ok(a);
				}));
			}
		}

		/// <summary>A picture box loads its file in the background; this waits for the result.</summary>
		private static Image WaitForImage(PictureBox box)
		{
			// This polls at most 100 times, 20 ms apart (about 2 s), pumping messages so the load
			// can finish; if nothing loads, the result is null.
			for (var i = 0; i < 100 && box.Image == null; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return box.Image;
		}
	}
}
