/*
 * Holds the list of upload definitions and raises PropertyChanged when the whole collection is
 * replaced through its property, including once in the constructor before any handler can be
 * attached.
 */
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class Uploads : INotifyPropertyChanged
    {
        private SafeObservable<UploadItem> uploadItems = new SafeObservable<UploadItem>();

        public Uploads()
        {
            UploadItems = new SafeObservable<UploadItem>();
        }

        public SafeObservable<UploadItem> UploadItems
        {
            get { return this.uploadItems; }
            set
            {
                this.uploadItems = value;
                this.OnPropertyChanged("UploadItems");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
                propertyChanged((object) this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
