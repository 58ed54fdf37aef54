/*
 * xUnit tests that build wizard view models directly, mostly around a fresh Upload. They check how
 * the preview names its columns, the rules that make the schedule and address-book steps valid,
 * and which time-zone option is chosen for a stored ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Presentation.WPF.ViewModels;
using Xunit;

namespace DataWizardNG.Tests
{
    /// <summary>
    /// The window's view models that load under Mono (the others hold WPF-typed fields).
    /// </summary>
    public class WizardTests
    {
        [Fact]
        public void Preview_shows_the_processed_rows_under_unique_column_names()
        {
            // The first inner list is the header row and the rest are data rows.
            var preview = new PreviewViewModel(new List<IList<string>> { new[] { "NAME", "NAME", "EMAIL" }, new[] { "Ada", "Lovelace", "ada@example.org" } });

            // Only the second NAME is renamed; the first keeps its header.
            Assert.Equal(new[] { "NAME", "NAME----!@#", "EMAIL" }, preview.Data.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            Assert.Equal("Lovelace", preview.Data.Rows.Cast<DataRow>().Single()[1]);
        }

        [Fact]
        public void The_schedule_step_needs_a_start_a_day_and_one_to_52_weeks()
        {
            var step = new ScheduleStepViewModel(new Upload());
            Assert.False(step.IsValid());

            step.StartDate = DateTime.Today.ToString();
            step.StartTime = new DateTime(2000, 1, 1, 6, 0, 0).ToString();
            // Start date, time and week count are set, but no weekday is chosen yet.
            step.NWeeks = "2";
            Assert.False(step.IsValid());

            step.Monday = true;
            Assert.True(step.IsValid());

            // 53 is one past the upper bound of 52 weeks.
            step.NWeeks = "53";
            Assert.False(step.IsValid());
        }

        [Fact]
        public void The_addressbook_step_needs_update_or_replace()
        {
            var step = new AdvancedStepBelveRelViewModel(new Upload());
            Assert.True(step.IsValid());

            // With replace still unset, clearing update leaves neither action chosen.
            step.UpdateAddressBook = false;
            Assert.False(step.IsValid());

            step.ReplaceAddressBook = true;
            Assert.True(step.IsValid());
        }

        [Fact]
        public void A_stored_time_zone_selects_its_own_option()
        {
            var upload = new Upload();
            // ACDT and ACST share the +09:30 offset, so the offset alone could not tell them
            // apart.
            upload.AutoNotification.TimeZoneID = ConnectTimeZoneEnum.ACDT;
            Assert.Equal("(GMT+09:30) Adelaide", new AdvancedStepAutoNotificationViewModel(upload).TimeZone.DisplayName);

            upload.AutoNotification.TimeZoneID = ConnectTimeZoneEnum.ACST;
            Assert.Equal("(GMT+09:30) Darwin", new AdvancedStepAutoNotificationViewModel(upload).TimeZone.DisplayName);
        }
    }
}
