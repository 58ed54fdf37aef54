/*
 * Groups the recorded results of upload runs in a SafeObservable collection of UploadHistoryItem
 * entries. The collection is not created here, so it is null until assigned.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains results of previous uploads.
    /// </summary>
    public class UploadHistory : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the upload history for this class.
        /// </summary>
        public SafeObservable<UploadHistoryItem> UploadHistoryItems { get; set; }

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
            // The local copy keeps the check and the call consistent if subscribers change on
            // another thread.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // The name passed here should match the property's declared name so bindings can
                // refresh.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
