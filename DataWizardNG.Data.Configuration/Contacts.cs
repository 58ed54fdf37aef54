/*
 * Holds the contact-refresh options of an upload: one removal flag per contact category, plus
 * flags for preserving data, refreshing or emptying groups, and updating or replacing the address
 * book. Upload's constructor sets UpdateAddressBook to true, and every other flag starts false.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Specifies how contacts are to be uploaded.
    /// </summary>
    public class Contacts : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the contact type.
        /// </summary>
        public ContactTypeEnum? ContactType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Student contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshStudent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Faculty contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshFaculty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Staff contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshStaff { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Admin contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshAdmin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Other contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshOther { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Resident contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshResident { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Business contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshBusiness { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Employee contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshEmployee { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Remove By Refresh - Prospect contacts.
        /// Defaults to false.
        /// </summary>
        public bool RemoveByRefreshProspect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Preserve Data.
        /// Defaults to false.
        /// </summary>
        public bool PreserveData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Refresh Groups.
        /// Defaults to false.
        /// </summary>
        public bool RefreshGroups { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Update Address Book only.
        /// Defaults to false.
        /// </summary>
        public bool UpdateAddressBook { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Replace Address Book.
        /// Defaults to false.
        /// </summary>
        public bool ReplaceAddressBook { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Empty Groups.
        /// Defaults to false.
        /// </summary>
        public bool EmptyGroups { get; set; }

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
            // Taking a local copy of the delegate means the check and the call see the same
            // subscriber list, even if handlers are added or removed concurrently.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            // The event field stays null until something subscribes, for example a WPF binding.
            // Without this check, raising the event with no listeners would throw
            // NullReferenceException.
            if (handler != null)
            {
                // Listeners receive the property name as given. By the INotifyPropertyChanged
                // convention, a null or empty name means every property on this object should be
                // treated as changed, so callers should pass one exact property name.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
