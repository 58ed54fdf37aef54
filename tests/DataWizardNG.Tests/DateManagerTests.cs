/*
 * Tests that DateManager, given an upload and a fixed current time, picks the next scheduled run.
 * The weekday flags and the week period come from the upload's Schedule, and the time of day comes
 * from StartTime. Each case builds an upload through Weekly and compares one GetNextRunTime
 * result.
 */
using System;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine;
using Xunit;

namespace DataWizardNG.Tests
{
    public class DateManagerTests
    {
        /// <summary>
        /// Builds an upload that runs every nWeeks weeks on the given days. StartTime's date part
        /// plays no role in the expected results, and its 30 seconds never appear in them, so runs
        /// fall on the whole minute.
        /// </summary>
        private static Upload Weekly(int nWeeks, DateTime startDate, params DayOfWeek[] days)
        {
            var upload = new Upload { StartDate = startDate, StartTime = new DateTime(2000, 1, 1, 7, 45, 30) };
            upload.Schedule.NWeeks = nWeeks;
            foreach (var day in days)
            {
                switch (day)
                {
                    case DayOfWeek.Sunday: upload.Schedule.Sunday = true; break;
                    case DayOfWeek.Monday: upload.Schedule.Monday = true; break;
                    case DayOfWeek.Tuesday: upload.Schedule.Tuesday = true; break;
                    case DayOfWeek.Wednesday: upload.Schedule.Wednesday = true; break;
                    case DayOfWeek.Thursday: upload.Schedule.Thursday = true; break;
                    case DayOfWeek.Friday: upload.Schedule.Friday = true; break;
                    case DayOfWeek.Saturday: upload.Schedule.Saturday = true; break;
                }
            }

            return upload;
        }

        // 2026-12-02 is a Wednesday.
        [Theory]
        [InlineData(DayOfWeek.Thursday, "2026-12-03")]
        [InlineData(DayOfWeek.Friday, "2026-12-04")]
        [InlineData(DayOfWeek.Saturday, "2026-12-05")]
        [InlineData(DayOfWeek.Sunday, "2026-12-06")]
        [InlineData(DayOfWeek.Monday, "2026-12-07")]
        [InlineData(DayOfWeek.Tuesday, "2026-12-08")]
        [InlineData(DayOfWeek.Wednesday, "2026-12-09")]
        public void A_weekly_upload_runs_next_on_its_weekday_at_the_start_time(DayOfWeek day, string expected)
        {
            // Now is Wednesday at 7:45:00, the run minute itself. The Wednesday case expects the
            // following week, so a run on today's weekday at now is not taken, while every other
            // day lands one to six days ahead.
            var upload = Weekly(1, new DateTime(2026, 11, 1), day);
            var next = new DateManager(upload, new DateTime(2026, 12, 2, 7, 45, 0)).GetNextRunTime();
            Assert.Equal(DateTime.Parse(expected).AddHours(7).AddMinutes(45), next);
        }

        [Fact]
        public void An_upload_every_two_weeks_skips_the_week_between()
        {
            // Saturday 2026-12-05: the Sunday of that week (11-29) plus 14 days is Sunday 12-13.
            var upload = Weekly(2, new DateTime(2026, 11, 1), DayOfWeek.Monday, DayOfWeek.Saturday);
            var manager = new DateManager(upload, new DateTime(2026, 12, 5, 7, 45, 0));
            // The Monday two days after now lies in the off week, so the expected run is the
            // Monday nine days on. The Saturday run at now is passed over, as in the theory above.
            Assert.Equal(new DateTime(2026, 12, 14, 7, 45, 0), manager.GetNextRunTime());
        }

        [Fact]
        public void Several_days_a_week_take_the_nearest_one()
        {
            var upload = Weekly(1, new DateTime(2026, 11, 1), DayOfWeek.Monday, DayOfWeek.Wednesday, DayOfWeek.Friday);
            // Now is Wednesday at 9:00, after that day's 7:45 run, so Friday, two days on, beats
            // Monday, five days on.
            Assert.Equal(new DateTime(2026, 12, 4, 7, 45, 0), new DateManager(upload, new DateTime(2026, 12, 2, 9, 0, 0)).GetNextRunTime());
        }

        [Fact]
        public void No_run_falls_on_or_before_the_start_date()
        {
            var upload = Weekly(1, new DateTime(2026, 12, 14, 12, 0, 0), DayOfWeek.Monday);
            // StartDate is a Monday at noon, later than now, and its own 7:45 slot lies before
            // that noon start. The first run is therefore the Monday a week later.
            Assert.Equal(new DateTime(2026, 12, 21, 7, 45, 0), new DateManager(upload, new DateTime(2026, 12, 2, 7, 45, 0)).GetNextRunTime());
        }
    }
}
