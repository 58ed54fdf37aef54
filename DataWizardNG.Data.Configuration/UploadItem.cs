/*
 * Tracks scheduling state for one upload, with fields copied from its definition by
 * Upload.ToUploadItem.
 */
namespace DataWizardNG.Data.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains the Image CONNECT upload process inputs.
    /// </summary>
    public class UploadItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the id of the upload.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name the upload.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the status of the up;pad.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the name of the datasource.
        /// </summary>
        public string DataSourceName { get; set; }

        /// <summary>
        /// Gets or sets how often the schedule runs the upload.
        /// </summary>
        public string Frequency { get; set; }

        /// <summary>
        /// Gets or sets the next date/time the upload will run.
        /// </summary>
        public DateTime NextRunTime { get; set; }

        /// <summary>
        /// Gets or sets the last date/time that the upload ran.
        /// </summary>
        public DateTime? LastRunTime { get; set; }

        /// <summary>
        /// Gets or sets the last result of the upload.
        /// Result could be "Success", "Failure" or exception text.
        /// </summary>
        public string LastRunResult { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the upload will run as scheduled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the SQL Query perform.
        /// This property is only relevant if the DataSource is SQLDataSource.
        /// </summary>
        public string SqlQueryName { get; set; }

        /// <summary>
        /// Gets or sets the number of consecutive time we retry an upload that failed.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the upload will run immediately.
        /// </summary>
        public bool UploadNow { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this item in the uploads queue is selected in the UI.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the type of product that will be created by the service example "Connect".
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// Gets or sets the type of upload that will occur "IMAGES" or "Express".
        /// </summary>
        public string UploadType { get; set; }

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
            // The local copy keeps the null check and the invocation working on one delegate
            // instance, even when a handler unsubscribes on another thread in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            // With no subscribers, such as an item that is not yet shown in the queue, the event
            // is null and raising is skipped.
            if (handler != null)
            {
                // Bindings match on the property name string, so it must equal the property's
                // declared name exactly, or the UI will not refresh.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
