/*
 * Holds the contact-refresh options of an upload: one removal flag per contact category, plus
 * flags for preserving data, refreshing or emptying groups, and updating or replacing the address
 * book. Upload's constructor sets UpdateAddressBook to true, and every other flag starts false.
 */
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class Contacts : INotifyPropertyChanged
    {
        public ContactTypeEnum? ContactType { get; set; }
        /// <summary>
        /// Nine RemoveByRefresh flags follow, one per category, and each is an independent boolean
        /// with no rule tying them together.
        /// </summary>
        public bool RemoveByRefreshStudent { get; set; }
        public bool RemoveByRefreshFaculty { get; set; }
        public bool RemoveByRefreshStaff { get; set; }
        public bool RemoveByRefreshAdmin { get; set; }
        public bool RemoveByRefreshOther { get; set; }
        public bool RemoveByRefreshResident { get; set; }
        public bool RemoveByRefreshBusiness { get; set; }
        public bool RemoveByRefreshEmployee { get; set; }
        public bool RemoveByRefreshProspect { get; set; }
        public bool PreserveData { get; set; }
        public bool RefreshGroups { get; set; }
        public bool UpdateAddressBook { get; set; }
        public bool ReplaceAddressBook { get; set; }
        public bool EmptyGroups { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
