/*
 * Checks the holiday calendar and the log file. The calendar covers Easter dates, holiday names,
 * weekends and holiday maps for a year or a range; the log file covers level filtering,
 * timestamps, headers, indenting, per-thread settings and size-based rollover into an ".old" file.
 */
using System;
using System.IO;
using System.Threading;
using TalriTia;
using Xunit;

namespace Tests.TalriTia
{
	public class HolidaysLogTests
	{
		[Fact]
		public void HolidaysItalianCalendar()
		{
			Assert.Equal(new DateTime(2024, 3, 31), Holidays.GetEaster(2024));
			Assert.Equal(new DateTime(2025, 4, 21), Holidays.GetEastersMonday(2025));
			Assert.True(Holidays.IsHoliday(new DateTime(2025, 4, 21)));
			// Easter Sunday is itself a holiday, while the Tuesday after it is not.
			Assert.True(Holidays.IsHoliday(2025, 4, 20));
			Assert.False(Holidays.IsHoliday(2025, 4, 22));
			Assert.Equal(new[] { "Natale" }, Holidays.GetHolidayName(2025, 12, 25));
			Assert.Equal(new[] { "Lunedì dell'Angelo" }, Holidays.GetHolidayName(new DateTime(2025, 4, 21)));
			Assert.Equal(new[] { "Pasqua" }, Holidays.GetHolidayName(2024, 3, 31));
			Assert.Empty(Holidays.GetHolidayName(2025, 3, 3));
			Assert.True(Holidays.IsWeekEnd(2025, 3, 1));
			Assert.False(Holidays.IsWeekEnd(new DateTime(2025, 3, 3)));
			// 2025 is no leap year, so 29 February is rejected as an invalid date.
			Assert.Throws<ArgumentException>(() => Holidays.IsWeekEnd(2025, 2, 29));
			var y = Holidays.GetHolidays(2011);
			Assert.Equal(12, y.Count);
			// Keys take the day, then the month, then the year. In 2011 Easter Monday fell on 25
			// April, so that one key holds both names.
			Assert.Equal(new[] { "Festa della liberazione", "Lunedì dell'Angelo" }, y[new MonthDayKey(25, 4, 2011)]);
		}

		[Fact]
		public void HolidaysFaults()
		{
			// Over several years every year's Easter is listed and the fixed dates once each.
			var d = Holidays.GetHolidays(new DateTime(2024, 6, 1), new DateTime(2025, 2, 1));
			// Easter 2024 is before the range start and Easter 2025 after its end, yet both are
			// listed.
			Assert.Equal(new[] { "Pasqua" }, d[new MonthDayKey(31, 3, 2024)]);
			Assert.Equal(new[] { "Pasqua" }, d[new MonthDayKey(20, 4, 2025)]);
			// The single Christmas entry carries the year 2025 in its key.
			Assert.Equal(new[] { "Natale" }, d[new MonthDayKey(25, 12, 2025)]);
			Assert.Equal(15, d.Count);
			// This year's Easter is no holiday in the year before (its date is no Sunday then).
			DateTime e = Holidays.GetEaster(DateTime.Now.Year);
			Assert.False(Holidays.IsHoliday(e.Year - 1, e.Month, e.Day));
			Assert.Equal(new[] { "Epifania" }, Holidays.GetHolidayName(2025, 1, 6));
		}

		[Fact]
		public void LogFileLevelsHeadersRolloverAndThreadSettings()
		{
			string dir = Path.Combine(Path.GetTempPath(), "talri-log-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "app.log");
			var ts = new DateTime(2024, 1, 2, 3, 4, 5);
			var log = new LogFile();
			try
			{
				Assert.True(log.Open(file));
				log.SetLogLevel(1);
				log.Settings.LineLen = 5;
				// LineLen 5 sets the width of the asterisk rule around the header, and the
				// timestamp is written as yyMMdd HHmmss.
				Assert.True(log.LogHeader("Start", ts));
				// A message above the set level is dropped from the file but still reports
				// success.
				Assert.True(log.LogString(2, "hidden", ts));
				// The empty line is dropped, and the following line is indented with a tab.
				Assert.True(log.LogString(1, "a\n\nb", ts));
				log.Settings.Indent = 1;
				// A DateTime.MinValue timestamp writes no time, and Indent 1 adds one tab.
				Assert.True(log.LogString(0, "c", DateTime.MinValue));
				// The line from another thread has no tab, so the Indent set above applies only to
				// the thread that set it.
				var t = new Thread(() => log.LogString(0, "d", DateTime.MinValue));
				t.Start(); t.Join();
				Assert.Equal("*****\r\n240102 030405 Start\r\n*****\r\n240102 030405 a\r\n\tb\r\n\tc\r\nd\r\n", File.ReadAllText(file));

				log.SetLimit(10);
				// The file is already longer than the 10-byte limit, so setting the limit moves
				// its contents to app.old.log and starts an empty file.
				Assert.Equal("", File.ReadAllText(file));
				Assert.StartsWith("*****", File.ReadAllText(Path.Combine(dir, "app.old.log")));
				log.LogString(0, "0123456789", DateTime.MinValue);
				// The tab, the ten characters and the line end make 13 bytes, more than the limit,
				// so the new line is rolled over into the old file at once.
				Assert.Equal("\t0123456789\r\n", File.ReadAllText(Path.Combine(dir, "app.old.log")));
				Assert.Equal("", File.ReadAllText(file));
			}
			finally
			{
				log.Close();
				Directory.Delete(dir, true);
			}
		}
	}
}
