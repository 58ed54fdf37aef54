/*
 * A view model for the "Advanced" wizard page. It exposes the upload's address-book flags as
 * bindable properties and writes them straight through to Upload.Contacts, raising change
 * notifications only when a value really changes. Through IDataErrorInfo it reports a missing
 * selection when neither update nor replace is chosen, but only while IsValid runs. A handler
 * copies selected contact-type and time-zone options into Upload.AutoNotification.
 */
using System.ComponentModel;
using System.Windows;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class AdvancedStepBelveRelViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// True only inside IsValid, so the indexer returns messages only during the notifications
        /// raised there.
        /// </summary>
        private bool processingErrors = false;

        public AdvancedStepBelveRelViewModel(IUpload upload) : base(upload)
        {
        }

        #region IDataErrorInfo Members

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Both address-book columns get the same message. Any other column, or any query outside
        /// IsValid, yields null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string results = null;

                if ((columnName == "UpdateAddressBook") && processingErrors)
                {
                    results = "You must make a selection.";
                }

                if ((columnName == "ReplaceAddressBook") && processingErrors)
                {
                    results = "You must make a selection.";
                }

                return results;
            }
        }

        #endregion

        public bool UpdateAddressBook
        {
            get { return Upload.Contacts.UpdateAddressBook; }
            set
            {
                if (value != Upload.Contacts.UpdateAddressBook)
                {
                    Upload.Contacts.UpdateAddressBook = value;

                    OnPropertyChanged("UpdateAddressBook");
                }
            }
        }

        public bool ReplaceAddressBook
        {
            get { return Upload.Contacts.ReplaceAddressBook; }
            set
            {
                if (value != Upload.Contacts.ReplaceAddressBook)
                {
                    Upload.Contacts.ReplaceAddressBook = value;

                    OnPropertyChanged("ReplaceAddressBook");
                    // EmptyGroupsVisible depends on this flag, so it is announced again here.
                    OnPropertyChanged("EmptyGroupsVisible");
                }
            }
        }

        public bool EmptyGroups
        {
            get { return Upload.Contacts.EmptyGroups; }
            set
            {
                if (value != Upload.Contacts.EmptyGroups)
                {
                    Upload.Contacts.EmptyGroups = value;

                    OnPropertyChanged("EmptyGroups");
                }
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the control's layout space when replace is off.
        /// </summary>
        public Visibility EmptyGroupsVisible
        {
            get
            {
                if (ReplaceAddressBook)
                {
                    return Visibility.Visible;
                }

                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Copies the value of the option that became selected into the auto-notification settings.
        /// Deselections and senders of other types are ignored.
        /// </summary>
        private void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<ContactTypeEnum>)
            {
                OptionViewModel<ContactTypeEnum> optionViewModel = sender as OptionViewModel<ContactTypeEnum>;

                if (optionViewModel.IsSelected)
                {
                    Upload.AutoNotification.ContactType = optionViewModel.GetValue();
                }
            }
            else if (sender is OptionViewModel<ConnectTimeZoneEnum>)
            {
                OptionViewModel<ConnectTimeZoneEnum> optionViewModel = sender as OptionViewModel<ConnectTimeZoneEnum>;
                if (optionViewModel.IsSelected)
                {
                    Upload.AutoNotification.TimeZoneID = optionViewModel.GetValue();
                }
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Advanced";
            }
        }

        public override bool IsValid()
        {
            bool errors = false;

            // The flag is set before notifying so that bound views re-query the indexer and get
            // the message. Example: both flags false sets errors to true, re-notifies both
            // properties, and IsValid returns false.
            processingErrors = true;

            if ((this.UpdateAddressBook == false) && (this.ReplaceAddressBook == false))
            {
                errors = true;

                OnPropertyChanged("UpdateAddressBook");
                OnPropertyChanged("ReplaceAddressBook");
            }

            // Cleared afterwards so that later indexer queries return null again.
            processingErrors = false;

            return !errors;
        }
    }
}
