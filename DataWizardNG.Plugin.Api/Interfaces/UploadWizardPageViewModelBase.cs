/*
 * Base for the view model of one wizard page. It holds the upload the page edits and three
 * bindable page states: tab enabled, current page and step number. Each of these setters raises
 * PropertyChanged on every set, even when the value does not change. Subclasses supply the page
 * name and IsValid, and they raise changes for their own properties through OnPropertyChanged.
 */
using System.ComponentModel;

using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Plugin.Api.Interfaces
{
    /// <summary>
    /// The view model of one page of the upload wizard, working on the upload being defined.
    /// </summary>
    public abstract class UploadWizardPageViewModelBase : INotifyPropertyChanged
    {
        private bool isTabEnabled;
        private bool isCurrentPage;
        private int stepNumber;

        protected UploadWizardPageViewModelBase(IUpload upload)
        {
            this.Upload = upload;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IUpload Upload { get; private set; }

        public abstract string DisplayName { get; }

        public bool IsTabEnabled
        {
            get { return isTabEnabled; }
            set
            {
                isTabEnabled = value;
                OnPropertyChanged("IsTabEnabled");
            }
        }

        public bool IsCurrentPage
        {
            get { return isCurrentPage; }
            set
            {
                isCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }

        public int StepNumber
        {
            get { return stepNumber; }
            set
            {
                stepNumber = value;
                OnPropertyChanged("StepNumber");
            }
        }

        public abstract bool IsValid();

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null test and
            // the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
