/*
 * Backs the advanced contacts page of the upload wizard. Each boolean property reads and writes
 * straight through to Upload.Contacts and raises PropertyChanged only when the value actually
 * changes, so the upload object holds the state and this class only relays it. The contact type is
 * offered as a lazily built, sorted list of options. The constructor preselects the option
 * matching the stored type, and selecting an option writes its enum value back to the upload.
 * Validation follows the IDataErrorInfo pattern: IsValid sets a flag, re-announces the unset
 * property so bound controls re-query the indexer and show "Required.", then clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class AdvancedStepContactsViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Currently chosen option. It is null until the stored upload has a contact type or the
        /// user picks one, and ContactTypeLabelVisible is based on it.
        /// </summary>
        private OptionViewModel<ContactTypeEnum> contactType;
        /// <summary>
        /// Built on the first read of AvailableContactTypes and reused afterwards, so the same
        /// option instances serve this view model throughout.
        /// </summary>
        private ReadOnlyCollection<OptionViewModel<ContactTypeEnum>> availableContactTypes;

        /// <summary>
        /// True only inside IsValid. The indexer reports errors only while it is set, so fields
        /// don't show "Required." before a validation pass.
        /// </summary>
        private bool processingErrors;

        public AdvancedStepContactsViewModel(IUpload upload)
            : base(upload)
        {
            // Reading AvailableContactTypes builds the option list here. First throws
            // InvalidOperationException if the stored type matches none of the ten options.
            if (upload.Contacts.ContactType.HasValue)
            {
                this.contactType = this.AvailableContactTypes
                                       .Where(x => x.GetValue() == upload.Contacts.ContactType.Value)
                                       .First();
            }
        }

        #region IDataErrorInfo Members

        public string Error
        {
            // Null means there is no object-level error; errors are reported per property through
            // the indexer.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Only ContactType is validated, and every other property name yields null.
                if (columnName == "ContactType")
                {
                    if (this.ContactType == null && processingErrors)
                    {
                        result = "Required.";
                    }
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// The RemoveByRefresh flags, PreserveData and RefreshGroups all work the same way. The
        /// getter reads Upload.Contacts directly, and the setter returns early on an equal value,
        /// so an unchanged value raises no PropertyChanged.
        /// </summary>
        public bool RemoveByRefreshStudent
        {
            get { return this.Upload.Contacts.RemoveByRefreshStudent; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshStudent) return;

                this.Upload.Contacts.RemoveByRefreshStudent = value;
                this.OnPropertyChanged("RemoveByRefreshStudent");
            }
        }

        public bool RemoveByRefreshAdmin
        {
            get { return this.Upload.Contacts.RemoveByRefreshAdmin; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshAdmin) return;

                this.Upload.Contacts.RemoveByRefreshAdmin = value;
                this.OnPropertyChanged("RemoveByRefreshAdmin");
            }
        }

        public bool RemoveByRefreshFaculty
        {
            get { return this.Upload.Contacts.RemoveByRefreshFaculty; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshFaculty) return;

                this.Upload.Contacts.RemoveByRefreshFaculty = value;
                this.OnPropertyChanged("RemoveByRefreshFaculty");
            }
        }

        public bool RemoveByRefreshStaff
        {
            get { return this.Upload.Contacts.RemoveByRefreshStaff; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshStaff) return;

                this.Upload.Contacts.RemoveByRefreshStaff = value;
                this.OnPropertyChanged("RemoveByRefreshStaff");
            }
        }

        public bool RemoveByRefreshOther
        {
            get { return this.Upload.Contacts.RemoveByRefreshOther; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshOther) return;

                this.Upload.Contacts.RemoveByRefreshOther = value;
                this.OnPropertyChanged("RemoveByRefreshOther");
            }
        }

        public bool RemoveByRefreshResident
        {
            get { return this.Upload.Contacts.RemoveByRefreshResident; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshResident) return;

                this.Upload.Contacts.RemoveByRefreshResident = value;
                this.OnPropertyChanged("RemoveByRefreshResident");
            }
        }

        public bool RemoveByRefreshBusiness
        {
            get { return this.Upload.Contacts.RemoveByRefreshBusiness; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshBusiness) return;

                this.Upload.Contacts.RemoveByRefreshBusiness = value;
                this.OnPropertyChanged("RemoveByRefreshBusiness");
            }
        }

        public bool RemoveByRefreshEmployee
        {
            get { return this.Upload.Contacts.RemoveByRefreshEmployee; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshEmployee) return;

                this.Upload.Contacts.RemoveByRefreshEmployee = value;
                this.OnPropertyChanged("RemoveByRefreshEmployee");
            }
        }

        public bool RemoveByRefreshProspect
        {
            get { return this.Upload.Contacts.RemoveByRefreshProspect; }
            set
            {
                if (value == this.Upload.Contacts.RemoveByRefreshProspect) return;

                this.Upload.Contacts.RemoveByRefreshProspect = value;
                this.OnPropertyChanged("RemoveByRefreshProspect");
            }
        }

        public bool PreserveData
        {
            get { return this.Upload.Contacts.PreserveData; }
            set
            {
                if (value == this.Upload.Contacts.PreserveData) return;

                this.Upload.Contacts.PreserveData = value;
                this.OnPropertyChanged("PreserveData");
            }
        }

        public bool RefreshGroups
        {
            get { return this.Upload.Contacts.RefreshGroups; }
            set
            {
                if (value == this.Upload.Contacts.RefreshGroups) return;

                this.Upload.Contacts.RefreshGroups = value;
                this.OnPropertyChanged("RefreshGroups");
            }
        }

        public OptionViewModel<ContactTypeEnum> ContactType
        {
            get { return this.contactType; }
            // The value must be non-null, because GetValue is called on it to copy the enum into
            // Upload.Contacts. Only ContactTypeLabelVisible is announced; this setter raises no
            // notification for ContactType itself.
            set
            {
                if (value == this.contactType) return;

                this.contactType = value;
                this.Upload.Contacts.ContactType = this.ContactType.GetValue();
                this.OnPropertyChanged("ContactTypeLabelVisible");
            }
        }

        public Visibility ContactTypeLabelVisible
        {
            get
            {
                // Visible shows the placeholder while nothing is chosen. Hidden rather than
                // Collapsed keeps its layout space once a type is chosen.
                if (this.contactType == null) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public ReadOnlyCollection<OptionViewModel<ContactTypeEnum>> AvailableContactTypes
        {
            get
            {
                if (this.availableContactTypes == null)
                    this.CreateAvailableContactTypes();

                return this.availableContactTypes;
            }
        }

        /// <summary>
        /// Builds the ten fixed options, marks the one equal to the stored contact type as
        /// selected, and subscribes to each option so that later selections are copied to the
        /// upload.
        /// </summary>
        private void CreateAvailableContactTypes()
        {
            var types = new List<OptionViewModel<ContactTypeEnum>>();

            types.Add(new OptionViewModel<ContactTypeEnum>("All", ContactTypeEnum.All, 1));
            types.Add(new OptionViewModel<ContactTypeEnum>("Student", ContactTypeEnum.Student, 2));
            types.Add(new OptionViewModel<ContactTypeEnum>("Admin", ContactTypeEnum.Admin, 3));
            types.Add(new OptionViewModel<ContactTypeEnum>("Faculty", ContactTypeEnum.Faculty, 4));
            types.Add(new OptionViewModel<ContactTypeEnum>("Staff", ContactTypeEnum.Staff, 5));
            types.Add(new OptionViewModel<ContactTypeEnum>("Other", ContactTypeEnum.Other, 6));
            types.Add(new OptionViewModel<ContactTypeEnum>("Resident", ContactTypeEnum.Resident, 7));
            types.Add(new OptionViewModel<ContactTypeEnum>("Business", ContactTypeEnum.Business, 8));
            types.Add(new OptionViewModel<ContactTypeEnum>("Employee", ContactTypeEnum.Employee, 9));
            types.Add(new OptionViewModel<ContactTypeEnum>("Prospect", ContactTypeEnum.Prospect, 10));

            foreach (var type in types)
            {
                // Upload.Contacts.ContactType is nullable. When it has no value, this lifted
                // comparison is false for every option, so none starts selected.
                if (type.GetValue() == this.Upload.Contacts.ContactType)
                    type.IsSelected = true;

                type.PropertyChanged += this.OnPropertyTypeOptionPropertyChanged;
            }

            // Sorting relies on OptionViewModel's own comparison; List.Sort throws
            // InvalidOperationException if the type provides none.
            types.Sort();

            this.availableContactTypes =
                new ReadOnlyCollection<OptionViewModel<ContactTypeEnum>>(types);
        }

        /// <summary>
        /// On any property change of an option that reports IsSelected true, copies that option's
        /// enum into the upload. It updates only the upload, not the contactType field, and raises
        /// no notification.
        /// </summary>
        void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<ContactTypeEnum>)
            {
                var type = sender as OptionViewModel<ContactTypeEnum>;

                if (type.IsSelected)
                    this.Upload.Contacts.ContactType = type.GetValue();
            }
        }

        /// <summary>
        /// Title of this wizard page.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Advanced";
            }
        }

        /// <summary>
        /// Runs the check with processingErrors set. The PropertyChanged raised for a missing
        /// ContactType then makes bindings re-read the indexer and get "Required.". The flag is
        /// cleared afterwards, so later re-reads return null until the next IsValid.
        /// </summary>
        public override bool IsValid()
        {
            bool hasErrors = false;

            this.processingErrors = true;

            if (this.ContactType == null)
            {
                hasErrors = true;
                this.OnPropertyChanged("ContactType");
            }

            this.processingErrors = false;

            // invert to return a boolean indicating whether the control is valid or not.
            return !hasErrors;
        }
    }
}
