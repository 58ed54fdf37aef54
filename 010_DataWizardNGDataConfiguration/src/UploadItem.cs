/*
 * Tracks scheduling state for one upload, with fields copied from its definition by
 * Upload.ToUploadItem.
 */
using System;
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class UploadItem : INotifyPropertyChanged
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string DataSourceName { get; set; }
        public string Frequency { get; set; }
        /// <summary>
        /// ToUploadItem sets this to the combined start date and time for a new item, and for an
        /// existing item only while that start is still ahead.
        /// </summary>
        public DateTime NextRunTime { get; set; }
        /// <summary>
        /// Null means no run has been recorded. A new item starts with null here and a Status of
        /// "Ready".
        /// </summary>
        public DateTime? LastRunTime { get; set; }
        public string LastRunResult { get; set; }
        public bool Enabled { get; set; }
        public string SqlQueryName { get; set; }
        public int RetryCount { get; set; }
        public bool UploadNow { get; set; }
        public bool IsSelected { get; set; }
        public string ProductType { get; set; }
        public string UploadType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
