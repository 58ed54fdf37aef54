/*
 * Holds automatic-notification settings: a template name, a send time kept as text, and a contact
 * type and time zone that stay null until chosen.
 */
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class AutoNotification : INotifyPropertyChanged
    {
        private ConnectTimeZoneEnum? timeZoneId = null;
        public event PropertyChangedEventHandler PropertyChanged;
        public string TemplateName { get; set; }
        public ContactTypeEnum? ContactType { get; set; }
        public ConnectTimeZoneEnum? TimeZoneID { get; set; }
        public string TimeToSend { get; set; }
        /// <summary>
        /// Copies the event to a local first so that an unsubscribe between the check and the call
        /// cannot leave it null.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
