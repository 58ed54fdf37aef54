/*
 * Holds the list of upload definitions and raises PropertyChanged when the whole collection is
 * replaced through its property, including once in the constructor before any handler can be
 * attached.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains all the upload items to be run.
    /// </summary>
    public class Uploads : INotifyPropertyChanged
    {
        /// <summary>
        /// The upload models linked to the GUI.
        /// </summary>
        private SafeObservable<UploadItem> uploadItems = new SafeObservable<UploadItem>();

        /// <summary>
        /// Initializes a new instance of the Uploads class.
        /// </summary>
        public Uploads()
        {
            // Assigning through the property replaces the field's initial collection and raises
            // "UploadItems". No listener can be attached yet during construction.
            this.UploadItems = new SafeObservable<UploadItem>();
        }

        /// <summary>
        /// Gets or sets a list of uploads.
        /// </summary>
        public SafeObservable<UploadItem> UploadItems
        {
            get
            {
                return this.uploadItems;
            }

            set
            {
                // Bindings hold the old collection instance, so replacing it needs the
                // notification below, or the queue view keeps showing the old items.
                this.uploadItems = value;
                // The name must match the property exactly for WPF bindings to rebind to the new
                // collection.
                this.OnPropertyChanged("UploadItems");
            }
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
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
