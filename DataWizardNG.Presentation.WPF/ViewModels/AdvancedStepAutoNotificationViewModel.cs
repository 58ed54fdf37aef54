/*
 * Backs the "Advanced" upload wizard page, where the user sets up an automatic notification:
 * template name, send time, contact type and time zone. Each editable property reads and writes
 * straight through to Upload.AutoNotification, so the page keeps only the chosen option objects.
 * The two option lists are built lazily on first read, and every option is subscribed so that
 * selecting it in the view also writes its value into the upload. On construction, a missing time
 * zone is guessed from the machine's standard time-zone name, and a stored contact type is matched
 * to its option. Validation goes through IDataErrorInfo, but messages are reported only while
 * IsValid runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using System.Collections.ObjectModel;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    /// <summary>
    /// Upload and OnPropertyChanged come from the base class; IDataErrorInfo lets WPF bindings ask
    /// the indexer for a message per bound property.
    /// </summary>
    public class AdvancedStepAutoNotificationViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Selected time zone option; every constructor path assigns one or throws.
        /// </summary>
        private OptionViewModel<ConnectTimeZoneEnum> timeZone;
        /// <summary>
        /// Selected contact type option; stays null when the upload has no stored contact type,
        /// which keeps the hint label visible and makes IsValid fail until the view sets
        /// ContactType.
        /// </summary>
        private OptionViewModel<ContactTypeEnum> contactType;
        /// <summary>
        /// Both lists are caches filled once by their Create methods on the first getter read.
        /// </summary>
        private ReadOnlyCollection<OptionViewModel<ContactTypeEnum>> availableContactTypes;
        private ReadOnlyCollection<OptionViewModel<ConnectTimeZoneEnum>> availableTimeZones;
        /// <summary>
        /// True only for the duration of IsValid; the indexer returns messages only while it is
        /// set.
        /// </summary>
        private bool processingErrors;
    

        /// <summary>
        /// Reading AvailableTimeZones here builds the list before TimeZoneID is written, so in the
        /// detection branch no option is preselected; assigning through the TimeZone property then
        /// stores the chosen value in the upload.
        /// </summary>
        public AdvancedStepAutoNotificationViewModel(IUpload upload) : base(upload)
        {
            if (!upload.AutoNotification.TimeZoneID.HasValue)
            {
                // The checks run in order, and the first word found in the local standard name
                // wins. For example, a name containing both "Mountain" and "Arizona" gives MT,
                // because Mountain is tested first. Every value looked up in these branches has an
                // entry in the list, so First() finds one.
                if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Eastern"))
                {
                    //(GMT-5:00) Eastern Time(US & Canada)
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.ET).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Central"))
                {
                    //(GMT-6:00) Central Time(US & Canada)
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.CT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Mountain"))
                {
                    //(GMT-7:00) Mountain Time(US & Canada)
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.MT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Pacific"))
                {
                    //(GMT-8:00) Pacific Time(US & Canada)
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.PT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Alaska"))
                {
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AK).First();
                    //(GMT-9:00) Alaska
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Hawaii"))
                {
                    //(GMT-10:00) Hawaii
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.HT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Atlantic"))
                {
                    //(GMT-4:00) Atlantic Time(Canada)
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AT).First();

                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Arizona"))
                {
                    //(GMT-7:00) Arizona
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AZ).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("London"))
                {
                    //(GMT) Dublin, Edinburgh, Lisbon, London
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.GMT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Perth"))
                {
                    //(GMT+08:00) Perth
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AWST).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Adelaide"))
                {
                    //(GMT+09:30) Adelaide
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.ACDT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Darwin"))
                {
                    //(GMT+09:30) Darwin
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.ACST).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Brisbane"))
                {
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AEST).First();
                    //(GMT+10:00) Brisbane
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Sydney"))
                {
                    //(GMT+10:00) Canberra, Melbourne, Sydney
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AEDT).First();
                }
                else if (System.TimeZone.CurrentTimeZone.StandardName.Contains("Hobart"))
                {
                    // Hobart maps to the same value as Sydney, because both list entries carry
                    // AEDT.
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.AEDT).First();
                    //(GMT+10:00) Canberra, Melbourne, Sydney
                }
                else
                {
                    // A name that matches none of the words above falls back to ET, so TimeZone is
                    // never left null on this path.
                    TimeZone = AvailableTimeZones.Where(x => x.GetValue() == ConnectTimeZoneEnum.ET).First();
                    //(GMT-5:00) Eastern Time(US & Canada)
                }

            }
            else
            {
                // First() throws InvalidOperationException if the stored ID has no entry in the
                // list. Because two entries share AEDT, that value returns whichever of the
                // two comes first after sorting.
                TimeZone = AvailableTimeZones.Where(x => x.GetValue() == upload.AutoNotification.TimeZoneID).First();
            }
            // Assigns the field rather than the property, so the upload value is not rewritten and
            // no change notification is raised; with no stored value the field stays null.
            if (upload.AutoNotification.ContactType.HasValue)
            {
                contactType = AvailableContactTypes.Where(x => x.GetValue() == upload.AutoNotification.ContactType).First();
            }

        }

        /// <summary>
        /// No object-level error; all messages come from the per-property indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// WPF calls this with the bound property name, and null means no error. Outside IsValid,
        /// processingErrors is false, so every name returns null, even for empty fields.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                if (columnName == "TemplateName")
                {
                    if (string.IsNullOrWhiteSpace(TemplateName) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                if (columnName == "TimeToSend")
                {
                    if (string.IsNullOrWhiteSpace(TimeToSend) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                if (columnName == "ContactType")
                {
                    if (ReferenceEquals(ContactType, null) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                // IsValid raises no TimeZone notification, so this message shows only if WPF
                // happens to query TimeZone while IsValid is running.
                if (columnName == "TimeZone")
                {
                    if (ReferenceEquals(TimeZone, null) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the upload; the equality check skips redundant
        /// notifications.
        /// </summary>
        public string TemplateName
        {
            get { return Upload.AutoNotification.TemplateName; }
            set
            {
                if (value == Upload.AutoNotification.TemplateName) return;
                Upload.AutoNotification.TemplateName = value;
                OnPropertyChanged("TemplateName");
                // The hint label depends on the same value, so it must be notified too or it would
                // keep its old visibility.
                OnPropertyChanged("TemplateNameLabelVisible");
            }
        }


        /// <summary>
        /// Visible while the template name is empty or whitespace, acting as a prompt; Hidden
        /// rather than Collapsed keeps its layout space.
        /// </summary>
        public Visibility TemplateNameLabelVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Upload.AutoNotification.TemplateName))
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Stored as free text; the only check made on it here is IsValid's non-blank test.
        /// </summary>
        public string TimeToSend
        {
            get { return Upload.AutoNotification.TimeToSend; }
            set
            {
                if (value == Upload.AutoNotification.TimeToSend) return;
                Upload.AutoNotification.TimeToSend = value;
                OnPropertyChanged("TimeToSend");
            }
        }

        /// <summary>
        /// Built on first read and then reused, so the handlers attached in
        /// CreateAvailableTimeZones are attached only once.
        /// </summary>
        public ReadOnlyCollection<OptionViewModel<ConnectTimeZoneEnum>> AvailableTimeZones
        {
            get
            {
                if (availableTimeZones == null)
                {
                    CreateAvailableTimeZones();
                }

                return availableTimeZones;
            }
        }

        /// <summary>
        /// The setter copies the option's value into TimeZoneID so the upload follows the
        /// selection. It notifies only TimeZoneLabelVisible, not TimeZone itself.
        /// </summary>
        public OptionViewModel<ConnectTimeZoneEnum> TimeZone
        {
            get
            {
                return timeZone;
            }
            set
            {
                if (ReferenceEquals(value, timeZone)) return;
                timeZone = value;
                Upload.AutoNotification.TimeZoneID = value.GetValue();
                OnPropertyChanged("TimeZoneLabelVisible");
            }
        }

        /// <summary>
        /// Visible only while no option is chosen; since the constructor always assigns a time
        /// zone, it is Hidden from then on.
        /// </summary>
        public Visibility TimeZoneLabelVisible
        {
            get
            {
                if (ReferenceEquals(timeZone, null))
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Each option's third argument is passed to OptionViewModel and may affect the Sort()
        /// below. Every option is marked selected if it matches the stored ID, and both Hobart and
        /// Sydney match AEDT. The handler is attached after IsSelected is set, so this
        /// preselection does not trigger it.
        /// </summary>
        private void CreateAvailableTimeZones()
        {

            List<OptionViewModel<ConnectTimeZoneEnum>> options = new List<OptionViewModel<ConnectTimeZoneEnum>>();
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-10:00) Hawaii", ConnectTimeZoneEnum.HT,1));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-09:00) Alaska", ConnectTimeZoneEnum.AK,2));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-08:00) Pacific Time (US & Canada)", ConnectTimeZoneEnum.PT,3));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-07:00) Mountain Time (US & Canada)", ConnectTimeZoneEnum.MT,4));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-07:00) Arizona", ConnectTimeZoneEnum.AZ,5));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-06:00) Central Time (US & Canada)", ConnectTimeZoneEnum.CT,6));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-05:00) Eastern Time (US & Canada)", ConnectTimeZoneEnum.ET,7));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT-04:00) Atlantic Time (Canada)", ConnectTimeZoneEnum.AT,8));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT) Dublin, Edinburgh, Lisbon, London", ConnectTimeZoneEnum.GMT,9));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+08:00) Perth", ConnectTimeZoneEnum.AWST,10));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+09:30) Adelaide", ConnectTimeZoneEnum.ACDT,11));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+09:30) Darwin", ConnectTimeZoneEnum.ACST,12));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+10:00) Brisbane", ConnectTimeZoneEnum.AEST,13));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+10:00) Canberra, Melbourne, Sydney", ConnectTimeZoneEnum.AEDT,14));
            options.Add(new OptionViewModel<ConnectTimeZoneEnum>("(GMT+10:00) Hobart", ConnectTimeZoneEnum.AEDT,15));




            // The comparison is against a nullable ID: when TimeZoneID is null no option matches,
            // so nothing is preselected.
            foreach (var option in options)
            {
                if (option.GetValue() == base.Upload.AutoNotification.TimeZoneID)
                {
                    option.IsSelected = true;
                }

                option.PropertyChanged += new PropertyChangedEventHandler(OnPropertyTypeOptionPropertyChanged);
            }

            options.Sort();

            // The read-only wrapper exposes the sorted order to bindings and stops them from
            // adding or removing options.
            availableTimeZones = new ReadOnlyCollection<OptionViewModel<ConnectTimeZoneEnum>>(options);
        }

        /// <summary>
        /// Same pattern as TimeZone: store the option, copy its value into
        /// AutoNotification.ContactType and refresh the hint label.
        /// </summary>
        public OptionViewModel<ContactTypeEnum> ContactType
        {
            get
            {
                return contactType;
            }
            set
            {
                if (ReferenceEquals(value, contactType)) return;
                contactType = value;
                Upload.AutoNotification.ContactType = ContactType.GetValue();
                OnPropertyChanged("ContactTypeLabelVisible");
            }
        }

        /// <summary>
        /// Visible while contactType is null, which happens when the upload had no stored contact
        /// type and none has been chosen since.
        /// </summary>
        public Visibility ContactTypeLabelVisible
        {
            get
            {
                if (ReferenceEquals(contactType, null))
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Built once on first read, so each contact option gets the change handler only once.
        /// </summary>
        public ReadOnlyCollection<OptionViewModel<ContactTypeEnum>> AvailableContactTypes
        {
            get
            {
                if (availableContactTypes == null)
                {
                    CreateAvailableContactTypes();
                }

                return availableContactTypes;
            }
        }

        /// <summary>
        /// Preselection here compares against Upload.Contacts.ContactType, a different field of the
        /// upload from the AutoNotification.ContactType the constructor uses to seed the
        /// ContactType property.
        /// </summary>
        private void CreateAvailableContactTypes()
        {
            List<OptionViewModel<ContactTypeEnum>> options = new List<OptionViewModel<ContactTypeEnum>>();

            options.Add(new OptionViewModel<ContactTypeEnum>("All", ContactTypeEnum.All, 1));
            options.Add(new OptionViewModel<ContactTypeEnum>("Student", ContactTypeEnum.Student, 2));
            options.Add(new OptionViewModel<ContactTypeEnum>("Admin", ContactTypeEnum.Admin,3));
            options.Add(new OptionViewModel<ContactTypeEnum>("Faculty", ContactTypeEnum.Faculty,4));
            options.Add(new OptionViewModel<ContactTypeEnum>("Staff", ContactTypeEnum.Staff,5));
            options.Add(new OptionViewModel<ContactTypeEnum>("Other", ContactTypeEnum.Other,6));
            options.Add(new OptionViewModel<ContactTypeEnum>("Resident", ContactTypeEnum.Resident,7));
            options.Add(new OptionViewModel<ContactTypeEnum>("Business", ContactTypeEnum.Business,8));
            options.Add(new OptionViewModel<ContactTypeEnum>("Employee", ContactTypeEnum.Employee,9));
            options.Add(new OptionViewModel<ContactTypeEnum>("Prospect", ContactTypeEnum.Prospect,10));

            foreach (var option in options)
            {
                if (option.GetValue() == base.Upload.Contacts.ContactType)
                {
                    option.IsSelected = true;
                }

                option.PropertyChanged += new PropertyChangedEventHandler(OnPropertyTypeOptionPropertyChanged);
            }

            options.Sort();

            availableContactTypes = new ReadOnlyCollection<OptionViewModel<ContactTypeEnum>>(options);
        }

        /// <summary>
        /// One handler serves both option lists and tells them apart by the sender's generic type.
        /// It reacts to any property change, not only IsSelected, and writes to the upload only
        /// while the option is selected, so deselecting leaves the stored value as it was. It does
        /// not touch the timeZone or contactType fields, so the label visibility properties are not
        /// refreshed from here.
        /// </summary>
        private void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<ContactTypeEnum>)
            {
                OptionViewModel<ContactTypeEnum> viewModel = sender as OptionViewModel<ContactTypeEnum>;
                if (viewModel.IsSelected)
                {
                    this.Upload.AutoNotification.ContactType = viewModel.GetValue();
                }
            }
            else if (sender is OptionViewModel<ConnectTimeZoneEnum>)
            {
                OptionViewModel<ConnectTimeZoneEnum> viewModel = sender as OptionViewModel<ConnectTimeZoneEnum>;
                if (viewModel.IsSelected)
                {
                    this.Upload.AutoNotification.TimeZoneID = viewModel.GetValue();
                }
            }

        }

        public override string DisplayName
        {
            get { return "Advanced"; }
        }

        /// <summary>
        /// Turns on processingErrors, then raises PropertyChanged for each blank required field, so
        /// that WPF re-reads it and queries the indexer, which now answers "Required.". For
        /// example, a blank TemplateName and TimeToSend with a chosen contact type raise two
        /// notifications and return false. TimeZone is not tested here.
        /// </summary>
        public override bool IsValid()
        {
            bool hasError = false;
            processingErrors = true;

            if (string.IsNullOrWhiteSpace(TemplateName))
            {
                hasError = true;
                this.OnPropertyChanged("TemplateName");
            }
            if (ReferenceEquals(ContactType, null))
            {
                hasError = true;
                this.OnPropertyChanged("ContactType");
            }
            if (string.IsNullOrWhiteSpace(TimeToSend))
            {
                hasError = true;
                this.OnPropertyChanged("TimeToSend");
            }
            // Clearing the flag before returning means a message lasts only until its binding next
            // queries the indexer, such as after the user edits that field.
            processingErrors = false;
            return !hasError;
        }
    }
}
