/*
 * Computes an upload's next run from its last run time. It steps forward one day at a time. A step
 * from a Saturday instead jumps to the Sunday NWeeks weeks after that week's Sunday. The search
 * stops at the first date whose weekday is enabled in the upload's Schedule and which is later
 * than StartDate. GetNextRunTime drives the loop, IsDayOfWeekToRun tests each candidate, and
 * GetSundayOfCurrentWeek finds the week start for the jump.
 */
using System;
using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Engine
{
    public class DateManager
    {
        /// <summary>
        /// Supplies the Schedule day flags, NWeeks, StartDate and StartTime used by every
        /// calculation.
        /// </summary>
        private IUpload upload;
        /// <summary>
        /// Starting point of the search; its time of day carries through the candidates and counts
        /// in the StartDate comparison.
        /// </summary>
        private DateTime lastRunTime;

        public DateManager(IUpload upload, DateTime lastRunTime)
        {
            this.upload = upload;
            this.lastRunTime = lastRunTime;
        }

        /// <summary>
        /// The loop ends only once an enabled weekday falls after StartDate, so at least one
        /// Schedule day must be set. Example with NWeeks 2 and only Monday set, starting on a
        /// Saturday: the jump goes back six days to that week's Sunday and adds 14 days, landing
        /// eight days after the start. That Sunday fails, so the Monday nine days after the start
        /// is returned.
        /// </summary>
        public DateTime GetNextRunTime()
        {           
            DateTime nextRunDate = lastRunTime;
            do
            {
                // Tomorrow being Sunday means the candidate is a Saturday, the last day of a
                // Sunday-based week, so the search skips ahead by whole weeks; with NWeeks 1 this
                // equals a one-day step.
                if (nextRunDate.AddDays(1).DayOfWeek == DayOfWeek.Sunday)
                {
                    nextRunDate = GetSundayOfCurrentWeek(nextRunDate);
                    nextRunDate = nextRunDate.AddDays(7 * upload.Schedule.NWeeks);                    
                }
                else
                {
                    nextRunDate = nextRunDate.AddDays(1);
                }                
            } while (!IsDayOfWeekToRun(nextRunDate));

            // Keeps only the date of the chosen day and takes its hour and minute from StartTime,
            // with seconds set to zero.
            return new DateTime(nextRunDate.Year, nextRunDate.Month, nextRunDate.Day, upload.StartTime.Hour, upload.StartTime.Minute, 0);
        }

        /// <summary>
        /// True when the date's weekday flag is set in Schedule and the date is strictly after
        /// StartDate, time of day included.
        /// </summary>
        private bool IsDayOfWeekToRun(DateTime dateTime)
        {
            if ((upload.Schedule.Sunday) && (dateTime.DayOfWeek == DayOfWeek.Sunday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Monday) && (dateTime.DayOfWeek == DayOfWeek.Monday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Tuesday) && (dateTime.DayOfWeek == DayOfWeek.Tuesday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Wednesday) && (dateTime.DayOfWeek == DayOfWeek.Wednesday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Thursday) && (dateTime.DayOfWeek == DayOfWeek.Thursday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Friday) && (dateTime.DayOfWeek == DayOfWeek.Friday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            if ((upload.Schedule.Saturday) && (dateTime.DayOfWeek == DayOfWeek.Saturday))
            {
                if (dateTime > upload.StartDate)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Steps back to the Sunday on or before the date; for example, a Wednesday moves back
        /// three days.
        /// </summary>
        private DateTime GetSundayOfCurrentWeek(DateTime dateTime)
        {
            switch (dateTime.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    return dateTime.AddDays(-5);

                case DayOfWeek.Monday:
                    return dateTime.AddDays(-1);

                case DayOfWeek.Saturday:
                    return dateTime.AddDays(-6);

                case DayOfWeek.Sunday:
                    return dateTime;

                case DayOfWeek.Thursday:
                    return dateTime.AddDays(-4);

                case DayOfWeek.Tuesday:
                    return dateTime.AddDays(-2);

                case DayOfWeek.Wednesday:
                    return dateTime.AddDays(-3);

                default:
                    break;
            }

            return dateTime;
        }
    }
}
