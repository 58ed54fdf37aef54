/*
 * Groups the recorded results of upload runs in a SafeObservable collection of UploadHistoryItem
 * entries. The collection is not created here, so it is null until assigned.
 */
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class UploadHistory : INotifyPropertyChanged
    {
        public SafeObservable<UploadHistoryItem> UploadHistoryItems { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
