/*
 * Backs the wizard's schedule step, exposing the upload's start date, start time, weekdays and
 * week interval as bindable properties and validating them through IDataErrorInfo. Validation is
 * deferred: the indexer returns messages only while the processingErrors flag is set, and IsValid
 * sets that flag, raises a property change for each failing field so the bound controls query the
 * indexer again, then clears the flag. NWeeks keeps the raw text the user typed in its own field,
 * so input that is not a number can still be shown and checked while the stored schedule keeps its
 * last good number.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class ScheduleStepViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// True only during IsValid; the indexer reports errors only while it is set.
        /// </summary>
        private bool processingErrors;
        /// <summary>
        /// Raw text last typed for NWeeks, kept even when it does not parse; null until the first
        /// assignment.
        /// </summary>
        private string nWeeksValue;

        public ScheduleStepViewModel(IUpload upload)
            : base(upload)
        {
        }

        public string StartDate
        {
            // DateTime.MinValue stands for "not set" and is shown as null, which IsValid treats as
            // missing.
            get { return Upload.StartDate != DateTime.MinValue.Date ? Upload.StartDate.ToString() : null; }
            set
            {
                // Empty text clears the date to MinValue; other text is parsed with the current
                // culture and throws if it cannot be parsed.
                Upload.StartDate = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.CurrentCulture);
                OnPropertyChanged("StartDate");
            }
        }

        public string StartTime
        {
            // Only the time of day is shown, for example 14:30:00, with MinValue again meaning
            // unset.
            get { return Upload.StartTime != DateTime.MinValue.Date ? Upload.StartTime.TimeOfDay.ToString() : null; }
            set
            {
                Upload.StartTime = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.CurrentCulture);
                OnPropertyChanged("StartTime");
            }
        }

        public bool Sunday
        {
            get { return Upload.Schedule.Sunday; }
            set
            {
                // Each weekday setter skips unchanged values, so a notification is raised only on
                // a real change.
                if (value == Upload.Schedule.Sunday) return;
                Upload.Schedule.Sunday = value;
                OnPropertyChanged("Sunday");
            }
        }

        public bool Monday
        {
            get { return Upload.Schedule.Monday; }
            set
            {
                if (value == Upload.Schedule.Monday) return;
                Upload.Schedule.Monday = value;
                OnPropertyChanged("Monday");
            }
        }

        public bool Tuesday
        {
            get { return Upload.Schedule.Tuesday; }
            set
            {
                if (value == Upload.Schedule.Tuesday) return;
                Upload.Schedule.Tuesday = value;
                OnPropertyChanged("Tuesday");
            }
        }

        public bool Wednesday
        {
            get { return Upload.Schedule.Wednesday; }
            set
            {
                if (value == Upload.Schedule.Wednesday) return;
                Upload.Schedule.Wednesday = value;
                OnPropertyChanged("Wednesday");
            }
        }

        public bool Thursday
        {
            get { return Upload.Schedule.Thursday; }
            set
            {
                if (value == Upload.Schedule.Thursday) return;
                Upload.Schedule.Thursday = value;
                OnPropertyChanged("Thursday");
            }
        }

        public bool Friday
        {
            get { return Upload.Schedule.Friday; }
            set
            {
                if (value == Upload.Schedule.Friday) return;
                Upload.Schedule.Friday = value;
                OnPropertyChanged("Friday");
            }
        }

        public bool Saturday
        {
            get { return Upload.Schedule.Saturday; }
            set
            {
                if (value == Upload.Schedule.Saturday) return;
                Upload.Schedule.Saturday = value;
                OnPropertyChanged("Saturday");
            }
        }

        public string NWeeks
        {
            // Before any edit, the stored number is shown as text.
            get { return nWeeksValue ?? Upload.Schedule.NWeeks.ToString(); }
            set
            {
                int numericValue;
                var isValidInteger = int.TryParse(value, out numericValue);

                // Returns early only when the text parses, matches the stored number and matches
                // the shown text; "04" against a stored 4 shown as "4" still goes through and is
                // kept as "04".
                if (isValidInteger && numericValue == Upload.Schedule.NWeeks && value == NWeeks) return;

                if (isValidInteger)
                {
                    // Only text that parses updates the schedule; the range 1 to 52 is not
                    // enforced here, so 60 is stored and later rejected by validation.
                    Upload.Schedule.NWeeks = numericValue;
                    nWeeksValue = value;
                }
                else
                {
                    nWeeksValue = value;
                }

                OnPropertyChanged("NWeeks");
            }
        }

        public override string DisplayName
        {
            get { return "Schedule"; }
        }

        public override bool IsValid()
        {
            var hasError = false;
            processingErrors = true;
            int v;
            bool converts = int.TryParse(NWeeks, out v);

            // Each failing field raises a change notification, which makes the bound control ask
            // the indexer again while processingErrors is true.
            if (StartDate == null)
            {
                hasError = true;
                OnPropertyChanged("StartDate");
            }

            if (StartTime == null)
            {
                hasError = true;
                OnPropertyChanged("StartTime");
            }

            if (!Sunday && !Monday && !Tuesday && !Wednesday && !Thursday && !Friday && !Saturday)
            {
                hasError = true;
                // The missing-weekday error is reported under the Monday key only.
                OnPropertyChanged("Monday");
            }

            if (!converts)
            {
                hasError = true;
                OnPropertyChanged("NWeeks");
            }
            else if (String.IsNullOrWhiteSpace(NWeeks) || int.Parse(NWeeks) < 1 || int.Parse(NWeeks) > 52)
            {
                hasError = true;
                OnPropertyChanged("NWeeks");
            }

            processingErrors = false;
            return !hasError;
        }


        public string Error
        {
            // No error applies to the object as a whole; all messages are reported per property.
            get { return null; }
        }

        /// <summary>
        /// Returns a message for StartDate, StartTime, Monday or NWeeks, and null for any other
        /// name or whenever processingErrors is false.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                var converts = false;
                int v;
                converts = int.TryParse(NWeeks, out v);
                if (columnName == "StartDate")
                {
                    if (string.IsNullOrEmpty(StartDate) && processingErrors)
                        result = "Required.";
                }
                else if (columnName == "StartTime")
                {
                    if (string.IsNullOrEmpty(StartTime) && processingErrors)
                        result = "Required.";
                }
                else if (columnName == "Monday")
                {
                    if (!Sunday && !Monday && !Tuesday && !Wednesday && !Thursday && !Friday && !Saturday &&
                        processingErrors)
                        result = "You must select at least one day of the week.";
                }
                else if (columnName == "NWeeks")
                {
                    // Blank text, which also fails to parse, reports "Required." rather than the
                    // range message.
                    if (string.IsNullOrWhiteSpace(NWeeks) && processingErrors)
                    {
                        result = "Required.";
                    }
                    else if (!converts && processingErrors)
                    {
                        result = "Must be between 1 and 52.";
                    }
                    else if (converts)
                    {
                        if (int.Parse(NWeeks) < 1 || int.Parse(NWeeks) > 52)
                        {
                            if (processingErrors)
                                result = "Must be between 1 and 52.";
                        }
                    }
                }
                return result;
            }
        }
    }
}
