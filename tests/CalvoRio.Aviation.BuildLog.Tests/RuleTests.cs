/*
 * Checks the build log's rules and one dialog rule: sorting with tie-breaks, component ids matched
 * ignoring case with purge and reuse, the one-minute time clamp, tab-separated export,
 * per-component reports, and refusal of an entry with no working time. Each test builds its log
 * with inherited helpers under its own file name and asserts on the log, its saved file or the
 * dialogs it drives.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Forms;
using Xunit;

namespace CalvoRio.Aviation.BuildLog.Tests
{
	/// <summary>The rules the main window tests rest on.</summary>
	public class RuleTests : Ui
	{
		/// <summary>
		/// Entries 1-4 start on days 1-4 and are saved out of order. Ties: component and notes 1
		/// and 3; total time 1 and 3, 2 and 4; working time 1 to 3; break time 1, 3 and 4; picture
		/// count 1 and 4, 2 and 3. Ties always fall back to ascending start time.
		/// </summary>
		[Theory]
		[InlineData(SortOrders.ComponentAscending, "4213")]
		[InlineData(SortOrders.ComponentDescending, "1324")]
		[InlineData(SortOrders.DateAscending, "1234")]
		[InlineData(SortOrders.DateDescending, "4321")]
		[InlineData(SortOrders.NotesAscending, "4213")]
		[InlineData(SortOrders.NotesDescending, "1324")]
		[InlineData(SortOrders.PictureCountAscending, "2314")]
		[InlineData(SortOrders.PictureCountDescending, "1423")]
		[InlineData(SortOrders.TimeTotalAscending, "1324")]
		[InlineData(SortOrders.TimeTotalDescending, "2413")]
		[InlineData(SortOrders.TimeWorkedAscending, "1234")]
		[InlineData(SortOrders.TimeWorkedDescending, "4123")]
		[InlineData(SortOrders.BreakTimeAscending, "1342")]
		[InlineData(SortOrders.BreakTimeDescending, "2134")]
		public void SortOrdersWithTies(SortOrders order, string expected)
		{
			// Entries are saved with start days 3, 1, 4, 2. For example, TimeWorkedDescending
			// gives 4123 because entry 4 works 90 minutes while 1, 2 and 3 work 60 each, entry 2
			// being 90 minutes less its 1800-second break; that tie falls back to ascending start.
			// Entry 4's null notes sort before a and b.
			var log = NewLog("sort.xml", NewEntry("Wing", 3, 60, 0, "b"), NewEntry("Wing", 1, 60, 0, "b", "p"), NewEntry("Flap", 4, 90, 0, null, "p"), NewEntry("Tail", 2, 90, 1800, "a"));

			log.SortOrder = order;

			// Each entry becomes its start's day offset from Day, so the string spells the
			// resulting order.
			Assert.Equal(expected, string.Concat(log.Entries.Select(e => e.StartTime.Subtract(Day).Days)));
		}

		[Fact]
		public void ComponentsMatchIgnoringCaseArePurgedAndTheirIdsReused()
		{
			// wing2 differs from wing only in letter case, so both get id 1; blank's all-space
			// name gets its own component, which reads as N/A.
			Entry wing = NewEntry("Wing", 0, 60), tail = NewEntry("Tail", 1, 60), wing2 = NewEntry("wING", 2, 60, 0, "  "), blank = NewEntry("  ", 3, 60);
			var log = NewLog("ids.xml", wing, tail, wing2, blank);
			Assert.Equal(new uint[] { 1, 2, 1, 3 }, log.Entries.Select(e => e.ComponentId));
			Assert.Equal("N/A", log.GetComponent(3).Name);

			// Deleting tail leaves Tail unused, so it is purged; deleting wing keeps id 1 because
			// wing2 still uses it.
			log.DeleteEntry(tail);
			log.DeleteEntry(wing);
			Assert.Equal(new uint[] { 1, 3 }, log.Components.Select(c => c.Id));

			// Flap takes the id 2 that Tail vacated, not a new id 4.
			var flap = NewEntry("Flap", 4, 60);
			log.SaveEntry(flap);
			Assert.Equal(2u, flap.ComponentId);

			log.Save();
			var loaded = Log.Load(log.FileName);
			// After reload the ids survive and Flap stays last, so the component list is not
			// reordered by id.
			Assert.Equal(new[] { "1 Wing", "3 N/A", "2 Flap" }, loaded.Components.Select(c => $"{c.Id} {c.Name}"));
			Assert.Equal(new uint[] { 1, 3, 2 }, loaded.Entries.Select(e => e.ComponentId));
			Assert.Null(loaded.Entries[0].ValueEncoded);
		}

		/// <summary>Total and working time under one minute (negative too) count as zero.</summary>
		[Theory]
		[InlineData(45, 0, 0, 0)]
		[InlineData(-600, 0, 0, 0)]
		[InlineData(90, 0, 90, 90)]
		[InlineData(3600, 3900, 3600, 0)]
		[InlineData(1800, 1770, 1800, 0)]
		[InlineData(1800, 1740, 1800, 60)]
		public void OneMinuteClamps(int seconds, uint breakSeconds, int total, int working)
		{
			// Worked rows: 90 s with no break keeps 90 for both; 3600 s less a 3900 s break falls
			// below zero and gives 0; 1800 less 1770 leaves 30 s, under a minute, so 0; 1800 less
			// 1740 leaves exactly 60, which is kept.
			var entry = new Entry { StartTime = Day, StopTime = Day.AddSeconds(seconds), BreakSeconds = breakSeconds };

			Assert.Equal((total, working), ((int)entry.TotalTime.TotalSeconds, (int)entry.WorkingTime.TotalSeconds));
		}

		[Fact]
		public void ExportHeaderPadsPictureColumnsToTheLargestCount()
		{
			// The first entry has two pictures and the second none, so the header carries two
			// file-name and notes column pairs.
			var log = NewLog("export.xml", NewEntry("Wing", 0, 27 * 60 + 5, 120, "Ribs", "a.png", "b.png"), NewEntry("Tail", 1, 60));
			var file = PathOf("log.tsv");

			log.Export(file);

			var lines = File.ReadAllLines(file);
			const string columns = "Component\tStart Date\tStart Time\tStop Date\tStop Time\tTotal Time\tWorking Time\tBreak Time\tPictures\tNotes";
			Assert.Equal(columns + "\tPicture 1 File Name\tPicture 1 Notes\tPicture 2 File Name\tPicture 2 Notes", lines[0]);
			var stop = Day.AddMinutes(27 * 60 + 5);
			// Times print as hours and minutes past 24: 1625 minutes is 27:05, and less the
			// 120-second break it is 27:03.
			Assert.Equal($"Wing\t{Day.ToShortDateString()}\t{Day.ToLongTimeString()}\t{stop.ToShortDateString()}\t{stop.ToLongTimeString()}\t27:05\t27:03\t0:02\t2\tRibs\ta.png\tn0\tb.png\tn1", lines[1]);
			// The row without pictures keeps the ten base columns; rows are not padded to the
			// header's width.
			Assert.Equal(10, lines[2].Split('\t').Length);
			Assert.Equal(3, lines.Length);

			NewLog("plain.xml", NewEntry("Tail", 1, 60)).Export(file);
			Assert.Equal(columns, File.ReadLines(file).First());
		}

		[Fact]
		public void ComponentReportDateRangeAndTotals()
		{
			// Wing runs 90, 45 and 10 minutes with two 600-second breaks, so 145 less 20 gives its
			// 125: report totals add working time, and Tail's 30 brings the log to 155.
			var log = NewLog("report.xml", NewEntry("Wing", 2, 90, 600), NewEntry("Tail", 0, 30), NewEntry("Wing", 5, 45), NewEntry("Wing", 1, 10, 600));

			var report = log.GetReport();

			var wing = report.ComponentReports.Single(c => c.Name == "Wing");
			Assert.Equal((Day.AddDays(1), Day.AddDays(5).AddMinutes(45), TimeSpan.FromMinutes(125)), (wing.StartDate, wing.StopDate, wing.TotalTime));
			Assert.Equal(new[] { "Tail", "Wing" }, report.ComponentReports.Select(c => c.Name));
			Assert.Equal((Day, Day.AddDays(5).AddMinutes(45), TimeSpan.FromMinutes(155)), (report.StartDate, report.StopDate, report.TotalTime));
		}

		/// <summary>
		/// OK with no working time shows the error and keeps the dialog open with its input; the
		/// entry isn't saved.
		/// </summary>
		[Fact]
		public void ZeroWorkingTimeIsRefused()
		{
			var log = NewLog("refused.xml");
			using (var main = ShowMain(log.FileName))
			{
				string message = null;
				// The handlers follow the order the windows are expected to appear: entry dialog,
				// error box, then the same dialog still open.
				Drive(() => Click(main, "_addEntryButton"),
					On<EntryDetail>(d =>
					{
						// Fifty seconds is under a minute, so working time clamps to zero.
						Fill(d, "Wing", Day, Day.AddSeconds(50), "Ribs");
						Ok(d);
					}),
					OnMessageBox(box =>
					{
						// The text comes from the box's non-public msgbox_text field; if that
						// field is absent, message stays null and the final assert fails.
						message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
						Ok(box);
					}),
					On<EntryDetail>(d =>
					{
						Assert.Equal("Ribs", Find<System.Windows.Forms.Control>(d, "_notes").Text);
						Cancel(d);
					}));

				Assert.Equal(Properties.Resources.ErrorWorkTimeTooShort, message);
			}

			// Reloading the file shows that cancelling after the error stored nothing.
			Assert.Empty(Log.Load(log.FileName).Entries);
		}
	}
}
