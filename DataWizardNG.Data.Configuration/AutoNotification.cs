/*
 * Holds automatic-notification settings: a template name, a send time kept as text, and a contact
 * type and time zone that stay null until chosen.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains the upload's post processing setttings.
    /// </summary>
    public class AutoNotification : INotifyPropertyChanged
    {
        private ConnectTimeZoneEnum? timeZoneId;

        /// <summary>
        /// Gets or sets the email template name.
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or sets the contact type.
        /// </summary>
        public ContactTypeEnum? ContactType { get; set; }

        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        public ConnectTimeZoneEnum? TimeZoneID { get; set; }

        /// <summary>
        /// Gets or sets the time to send the auto-notification email based on the TimeZoneId above.
        /// </summary>
        public string TimeToSend { get; set; }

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
            // Copy the handler to a local first, so a subscriber removed on another thread between
            // the null check and the call cannot make the invocation hit null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // The sender is this instance, so a listener watching several notification
                // settings can tell which one changed.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
