/*
 * Defines one scheduled upload: identity, data-source settings, column headers, credentials, start
 * date and time, weekly schedule, and contact and notification options. ToUploadItem projects it
 * into the UploadItem row that tracks runs. It builds a readable frequency string through
 * GetFrequency from Schedule, StartTime and StartDate.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Data.Configuration
{
    public class Upload : INotifyPropertyChanged, IUpload
    {
        private IDictionary<string, string> dataSourceProperties;
        private bool dataSourcePropertiesChanged;
        /// <summary>
        /// Gives each new upload a fresh Guid, a data-source "Name" entry (empty) and a "Delimiter"
        /// of "Comma", a one-week schedule, address-book updating turned on, and Enabled and
        /// ContainsHeaderRow set to true. StartDate and StartTime stay at the DateTime default.
        /// </summary>
        public Upload()
        {
            DataSourceProperties = new Dictionary<string, string>();
            DataSourceProperties.Add("Name", string.Empty);
            DataSourceProperties.Add("Delimiter", DelimiterTypeEnum.Comma.ToString());
            Headers = new ObservableCollection<HeaderItem>();
            this.AutoNotification = new AutoNotification();
            this.Contacts = new Contacts();
            this.Contacts.UpdateAddressBook = true;
            this.Schedule = new Schedule();
            this.Schedule.NWeeks = 1;
            Headers = new ObservableCollection<HeaderItem>();
            Id = Guid.NewGuid();
            Name = string.Empty;
            Username = string.Empty;
            Password = string.Empty;
            Enabled = true;
            ContainsHeaderRow = true;
        }
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string ProductType { get; set; }
        public string UploadType { get; set; }
        public AutoNotification AutoNotification { get; set; }
        public Contacts Contacts { get; set; }
        public IDictionary<string, string> DataSourceProperties { get => dataSourceProperties; set => dataSourceProperties = value; }
        public DateTime StartDate { get; set; }
        public DateTime StartTime { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public ObservableCollection<HeaderItem> Headers { get; set; }
        public bool ContainsHeaderRow { get; set; }
        public Schedule Schedule { get; set; }
        public bool DataSourcePropertiesChanged { get => dataSourcePropertiesChanged; set => dataSourcePropertiesChanged = value; }

        /// <summary>
        /// Passing an existing item updates it in place instead of creating a new one.
        /// </summary>
        public UploadItem ToUploadItem(UploadItem uploadItem = null)
        {
            UploadItem retVal = null;
            // Joins the calendar date of StartDate with the time of day of StartTime, dropping
            // StartTime's own date and its milliseconds.
            DateTime firstRun = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
            if (uploadItem == null)
            {
                retVal = new UploadItem();
                retVal.NextRunTime = firstRun;
                retVal.LastRunTime = null;
                retVal.Status = "Ready";
            }
            else
            {
                retVal = uploadItem;
                // For an existing item, the next run moves only when the configured start is still
                // in the future, so a schedule already under way keeps its computed NextRunTime.
                if (firstRun > DateTime.Now)
                {
                    retVal.NextRunTime = firstRun;
                }
            }

            retVal.Name = Name;
            retVal.Id = Id;
            retVal.SqlQueryName = DataSourceProperties.Keys.Contains("SqlQueryName") ? DataSourceProperties["SqlQueryName"] : string.Empty;
            // The constructor adds the "Name" key. If DataSourceProperties is replaced with a
            // dictionary that lacks it, this indexer throws KeyNotFoundException.
            retVal.DataSourceName = DataSourceProperties[("Name")];
            retVal.Enabled = Enabled;
            retVal.Frequency = GetFrequency();
            retVal.UploadType = UploadType;
            retVal.ProductType = ProductType;

            return retVal;
        }

        /// <summary>
        /// For Monday and Wednesday at 9:00 with NWeeks 2, this builds text such as "At 9:00 AM
        /// every Monday, Wednesday every 2 weeks, starting" followed by the short start date. Both
        /// the time and the date follow the current culture.
        /// </summary>
        private string GetFrequency()
        {
            List<string> days = new List<string>();
            if (this.Schedule.Sunday) days.Add("Sunday");
            if (this.Schedule.Monday) days.Add("Monday");
            if (this.Schedule.Tuesday) days.Add("Tuesday");
            if (this.Schedule.Wednesday) days.Add("Wednesday");
            if (this.Schedule.Thursday) days.Add("Thursday");
            if (this.Schedule.Friday) days.Add("Friday");
            if (this.Schedule.Saturday) days.Add("Saturday");

            var time = StartTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);

            string frequency = "At " + time;

            // Five days without Saturday or Sunday can only be Monday to Friday, which is shown as
            // "week days". Seven days show "day", and no days leave nothing after "every".
            if (days.Count == 5 && !days.Contains("Sunday") && !days.Contains("Saturday"))
            {
                frequency += " week days";
            }
            else
            {
                frequency += " every " + (days.Count == 7 ? "day" : string.Join(", ", days));
            }

            frequency += (this.Schedule.NWeeks == 1 ? " of every week" : " every " + this.Schedule.NWeeks + " weeks") + ", starting " + StartDate.Date.ToShortDateString();

            return frequency;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
