/*
 * Records the outcome of one completed upload run: when it finished, its result, any error message
 * and stack trace, and, through UploadId, the upload it came from.
 */
using System;
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class UploadHistoryItem : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string DataSourceName { get; set; }
        public DateTime CompletedOn { get; set; }
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
        public string StackTrace { get; set; }
        public string CompletedUploadId { get; set; }
        public Guid UploadId { get; set; }
        public string ProductType { get; set; }
        public string UploadType { get; set; }
        /// <summary>
        /// Concatenates ProductType, UploadType and Result with no separator, so "A", "B" and
        /// "Done" give "ABDone", and null parts add nothing.
        /// </summary>
        public string DataSourceNameAndResult { get { return ProductType + UploadType + Result; } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
