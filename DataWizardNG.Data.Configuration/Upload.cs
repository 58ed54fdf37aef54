/*
 * Defines one scheduled upload: identity, data-source settings, column headers, credentials, start
 * date and time, weekly schedule, and contact and notification options. ToUploadItem projects it
 * into the UploadItem row that tracks runs. It builds a readable frequency string through
 * GetFrequency from Schedule, StartTime and StartDate.
 */
namespace DataWizardNG.Data.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains the Connect upload process inputs.
    /// </summary>
    public class Upload : INotifyPropertyChanged, IUpload
    {
        /// <summary>
        /// The data source properties.
        /// </summary>
        private IDictionary<string, string> dataSourceProperties;

        /// <summary>
        /// Determine when datasource properties have changed.
        /// </summary>
        private bool dataSourcePropertiesChanged;

        /// <summary>
        /// Initializes a new instance of the Upload class.
        /// </summary>
        public Upload()
        {
            this.DataSourceProperties = new Dictionary<string, string>();
            // "Name" is seeded because ToUploadItem reads this key with the indexer, which throws
            // KeyNotFoundException when the key is absent.
            this.DataSourceProperties.Add("Name", string.Empty);
            // New uploads default to a comma delimiter, stored as the enum's name string, so the
            // dictionary holds only strings.
            this.DataSourceProperties.Add("Delimiter", DelimiterTypeEnum.Comma.ToString());
            this.Headers = new ObservableCollection<HeaderItem>();
          
            this.AutoNotification = new AutoNotification();

            this.Contacts = new Contacts();
            // Updating the address book is the only contact option turned on for a new upload. All
            // other contact flags stay false.
            this.Contacts.UpdateAddressBook = true;

            this.Schedule = new Schedule();
            // A value of 1 makes GetFrequency describe the schedule as " of every week". Any other
            // value is described as " every N weeks".
            this.Schedule.NWeeks = 1;
         
            this.Headers = new ObservableCollection<HeaderItem>();
            this.Id = Guid.NewGuid();
            this.Name = string.Empty;
            this.Username = string.Empty;
            this.Password = string.Empty;
            // New uploads start enabled, so the scheduler will pick them up unless the flag is
            // turned off.
            this.Enabled = true;
            // Input files are assumed to have a header row unless this is changed.
            this.ContainsHeaderRow = true;
        }
     
        /// <summary>
        /// Gets or sets the unique upload id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the upload will run.
        /// If False the upload will be skipped by the scheduler.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the upload name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of product created from the upload executed.
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// Gets or sets the type of upload process run.
        /// </summary>
        public string UploadType { get; set; }

        /// <summary>
        /// Gets or sets the post processing settings.
        /// </summary>
        public AutoNotification AutoNotification { get; set; }

        /// <summary>
        /// Gets or sets the upload contacts settings.
        /// </summary>
        public Contacts Contacts { get; set; }

        /// <summary>
        /// Gets or sets the data source properties discovered by reflection.
        /// Currently one of: SQL, CSV or XML.
        /// </summary>
        public IDictionary<string, string> DataSourceProperties
        {
            get
            {
                return this.dataSourceProperties;
            }

            set
            {
                this.dataSourceProperties = value;
            }
        }

        /// <summary>
        /// Gets or sets the save start date, used by IndividualUploadTrigger.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the save start time, used by IndividualUploadTrigger.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the headers selected.
        /// </summary>
        public ObservableCollection<HeaderItem> Headers { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CSV or XML data has a header row.
        /// </summary>
        public bool ContainsHeaderRow { get; set; }

        /// <summary>
        /// Gets or sets the upload schedule.
        /// </summary>
        public Schedule Schedule { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there are changes in the datasource properties.
        /// </summary>
        public bool DataSourcePropertiesChanged
        {
            get
            {
                return this.dataSourcePropertiesChanged;
            }

            set
            {
                this.dataSourcePropertiesChanged = value;
            }
        }

        /// <summary>
        /// Converts the upload settings to an UploadItem.
        /// </summary>
        /// <returns>The UploadItem generated.</returns>
        public UploadItem ToUploadItem(UploadItem uploadItem = null)
        {
            UploadItem tmpUploadItem = null;
            // Takes the calendar day from StartDate and the time of day from StartTime, dropping
            // milliseconds. For example, StartDate's day with StartTime 14:30:05 gives that day at
            // 14:30:05. The DateTimeKind is Unspecified.
            DateTime nextRunTime = new DateTime(this.StartDate.Year, this.StartDate.Month, this.StartDate.Day, this.StartTime.Hour, this.StartTime.Minute, this.StartTime.Second);

            // A brand-new queue item always takes the configured start as its next run, has no
            // previous run, and starts in the "Ready" status.
            if (uploadItem == null)
            {
                tmpUploadItem = new UploadItem();
                tmpUploadItem.NextRunTime = nextRunTime;
                tmpUploadItem.LastRunTime = null;
                tmpUploadItem.Status = "Ready";
            }
            else
            {
                tmpUploadItem = uploadItem;

                // An existing queue item keeps its current NextRunTime when the configured start
                // is now or earlier, measured on the local clock. Only a future start replaces it,
                // and Status and LastRunTime are left as they were.
                if (nextRunTime > DateTime.Now)
                {
                    tmpUploadItem.NextRunTime = nextRunTime;
                }
            }

            tmpUploadItem.Name = this.Name;
            tmpUploadItem.Id = this.Id;
            // SqlQueryName is optional in the dictionary. When it is absent, the item gets an
            // empty string instead of an exception.
            tmpUploadItem.SqlQueryName = this.DataSourceProperties.Keys.Contains("SqlQueryName") ? this.DataSourceProperties["SqlQueryName"] : string.Empty;
            // This key is required. If the dictionary was replaced without "Name", the indexer
            // throws KeyNotFoundException.
            tmpUploadItem.DataSourceName = this.DataSourceProperties["Name"];
            tmpUploadItem.Enabled = this.Enabled;
            // The description is rebuilt on every conversion, so it reflects the current schedule,
            // start date and start time.
            tmpUploadItem.Frequency = GetFrequency();
            tmpUploadItem.UploadType = this.UploadType;
            tmpUploadItem.ProductType = this.ProductType;

            return tmpUploadItem;
        }

        /// <summary>
        /// Gets a description of what days and times the upload will run.
        /// </summary>
        /// <returns>Description of schedule, e.g. 'At 12:00 AM every day'.</returns>
        private string GetFrequency()
        {
            // Days are added in a fixed order, Sunday through Saturday, so the text does not
            // depend on the order in which they were ticked.
            List<string> daysSelected = new List<string>();
            if (this.Schedule.Sunday)
            {
                daysSelected.Add("Sunday");
            }

            if (this.Schedule.Monday)
            {
                daysSelected.Add("Monday");
            }

            if (this.Schedule.Tuesday)
            {
                daysSelected.Add("Tuesday");
            }

            if (this.Schedule.Wednesday)
            {
                daysSelected.Add("Wednesday");
            }

            if (this.Schedule.Thursday)
            {
                daysSelected.Add("Thursday");
            }

            if (this.Schedule.Friday)
            {
                daysSelected.Add("Friday");
            }

            if (this.Schedule.Saturday)
            {
                daysSelected.Add("Saturday");
            }

            // Formatted with the current culture's short time pattern, so the same time reads
            // "2:30 PM" under en-US and "14:30" under many other cultures.
            string selectedTime = this.StartTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            string frequency = "At " + selectedTime;

            // Exactly the five days Monday to Friday produce, for example, "At 9:00 AM week days".
            if ((daysSelected.Count == 5) && !daysSelected.Contains("Sunday") && !daysSelected.Contains("Saturday"))
            {
                frequency = frequency + " week days";
            }
            else
            {
                // All seven days produce "every day". Any other set is joined with commas. With no
                // days selected the join is empty, giving "At 9:00 AM every ".
                frequency = frequency + " every " + (daysSelected.Count == 7 ? "day" : string.Join(", ", daysSelected));
            }

            // Only NWeeks equal to 1 gives " of every week". For example, NWeeks 2 with Monday and
            // Wednesday at 9:00 AM gives "At 9:00 AM every Monday, Wednesday every 2 weeks,
            // starting " plus the start date in the culture's short date format.
            frequency = frequency + (this.Schedule.NWeeks != 1 ? " every " + this.Schedule.NWeeks.ToString() + " weeks" : " of every week") + ", starting " + this.StartDate.Date.ToShortDateString();

            return frequency;
        }

        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChange event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The local copy guards against the delegate becoming null between the check and the
            // call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // The sender is this upload, and the property name should match a declared
                // property.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
