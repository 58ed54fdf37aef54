/*
 * Drives a multi-step wizard that edits one upload definition and, on finishing, saves it and
 * records it in the upload list passed in. Setup builds every step as a view paired with a step
 * view model, each constructed with the same upload object. CreatePages rebuilds the ordered page
 * and view-model lists from the product type and data source, and the data source plugin supplies
 * its own view as one of the steps. The navigation commands move CurrentPage through Pages,
 * validating the current step first and refreshing pages and headers at particular steps.
 * Finishing on the last page serializes the upload, computes its next run time, updates the list
 * and raises RequestClose, while an exception during a move shows an inline error dialog and
 * disables tabs until CloseDialogCommand is run.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Linq;

using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugin.Api.Interfaces.Command;

using DataWizardNG.Plugins.Api.Interfaces;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine;
using DataWizardNG.Engine.Serialization;
using DataWizardNG.Presentation.WPF.Views;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class UploadWizardViewModel : INotifyPropertyChanged
    {
        #region Fields
        public event EventHandler RequestClose;

        /// <summary>
        /// Backing field for CurrentPage; CurrentPageViewModel is read from this element's
        /// DataContext, so every page placed in Pages needs an UploadWizardPageViewModelBase as its
        /// DataContext.
        /// </summary>
        private FrameworkElement currentPage;
        private UploadWizardPageViewModelBase currentPageViewModel;

        /// <summary>
        /// The upload being edited, handed to every step view model in Setup; Cancel sets it to
        /// null.
        /// </summary>
        IUpload upload;
        /// <summary>
        /// Kept in step with pageViewModels: index i of both lists refers to the same step, because
        /// CreatePages fills them together and the upload-type handler replaces index 2 in both.
        /// </summary>
        private ObservableCollection<FrameworkElement> pages;
        private ObservableCollection<UploadWizardPageViewModelBase> pageViewModels;

        WelcomeStepView welcomeStepView;
        WelcomeStepViewModel welcomeStepViewModel;

        BasicStepView basicStepView;
        BasicStepViewModel basicStepViewModel;

        AdvancedStepContactsView advancedStepContactsView;
        AdvancedStepContactsViewModel advancedStepContactsViewModel;

        AdvancedStepAutoNotificationView advancedStepAutoNotificationView;
        AdvancedStepAutoNotificationViewModel advancedStepAutoNotificationViewModel;

        AdvancedStepBelveRelView advancedStepBelveRelView;
        AdvancedStepBelveRelViewModel advancedStepBelveRelViewModel;

        HeadersStepView headersStepView;
        HeadersStepViewModel headersStepViewModel;

        ScheduleStepView scheduleStepView;
        ScheduleStepViewModel scheduleStepViewModel;

        /// <summary>
        /// Each command is created on the first read of its property and reused after that.
        /// </summary>
        RelayCommand cancelCommand;
        RelayCommand moveNextCommand;
        RelayCommand movePreviousCommand;
        RelayCommand closeDialogCommand;

        /// <summary>
        /// Replaced in Setup by the list given to the constructor, so additions and replacements
        /// land in the caller's list.
        /// </summary>
        Uploads uploads = new Uploads();
        
        bool isTabEnabled = true;
        /// <summary>
        /// True only when built from an id; it locks the basic-step choices and makes finishing ask
        /// before saving.
        /// </summary>
        bool editing;
        /// <summary>
        /// Read by ErrorDialogVisible; set in MoveToNextPage's catch block and cleared by
        /// CloseDialogCommand.
        /// </summary>
        bool errorDialogVisible;
        string dialogContent = string.Empty;

        /// <summary>
        /// Raised after an existing item in the upload list has been replaced during a save.
        /// </summary>
        public event EventHandler UploadItemsChanged; 

        #endregion

        public UploadWizardViewModel(Uploads uploads)
        {
            Setup(new Upload(), uploads);
        }

        /// <summary>
        /// editing is set before Setup because Setup reads it to lock the basic-step fields.
        /// </summary>
        public UploadWizardViewModel(Guid id, Uploads uploads) 
        {
            editing = true;
            Upload upload = new Upload();
            Serializer.Deserialize(upload, id);
            Setup(upload, uploads);
        }

        /// <summary>
        /// Rebuilds upload.Headers from the first row returned by the source plugin, with one
        /// HeaderItem per column. It does nothing when either plugin can't be found, or when the
        /// source properties haven't changed and clearCache is false.
        /// </summary>
        private void AddHeaders(IUpload upload, bool clearCache = false)
        {
            if (upload == null)
                return;

            var targetPlugin = PluginManager.GetTargetPluginByName(upload.ProductType);
            var sourcePlugin = PluginManager.GetSourcePluginByName(upload.DataSourceProperties["Name"]);

            if (targetPlugin == null || sourcePlugin == null)
                return;

            if (!upload.DataSourcePropertiesChanged && !clearCache)
            {
                return;
            }

            IList<IList<String>> data = new List<IList<String>>();
            // Any exception from the source plugin is swallowed; data stays an empty list, so
            // Headers ends up cleared with nothing added.
            try
            {
                if (clearCache)
                {
                    sourcePlugin.ClearCachedData();
                }
                data = sourcePlugin.GetData(upload);
            }
            catch { }

            upload.Headers.Clear();

            // Example: a first row of ["Email", "Name"] yields two HeaderItems with indices 0 and
            // 1, each given the target plugin's header list for this upload.
            if (data.Count > 0)
            {
                for (var i = 0; i < data[0].Count; i++)
                {
                    upload.Headers.Add(new HeaderItem(data[0][i], i, targetPlugin.GetHeaders(upload)));
                }
            }
        }

        /// <summary>
        /// Order matters here: upload and both collections must be assigned, and every view built,
        /// before Pages is read, because reading an empty Pages calls CreatePages, which adds these
        /// views.
        /// </summary>
        void Setup(IUpload upload, Uploads uploads)
        {
            this.uploads = uploads;
                    
            pages = new ObservableCollection<FrameworkElement>();
            pageViewModels = new ObservableCollection<UploadWizardPageViewModelBase>();
            this.upload = upload;

            // Headers are generated only when the upload has none yet.
            if (upload.Headers.Count == 0)
                AddHeaders(this.upload); 

            // When this upload already appears in the list, the source plugin's view is requested
            // once for it before any pages are built.
            if (uploads.UploadItems.Count(x => x.Id == upload.Id) > 0)
            {
                PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).GetDataSourceView(Upload, true);
            }

            welcomeStepViewModel = new WelcomeStepViewModel(Upload);
            welcomeStepView = new WelcomeStepView();
            welcomeStepView.DataContext = welcomeStepViewModel;

            basicStepViewModel = new BasicStepViewModel(Upload);
            basicStepView = new BasicStepView();
            basicStepView.DataContext = basicStepViewModel;
            // These three events let choices made on the basic step reshape the page list.
            basicStepViewModel.UploadTypeChanged += basicStepViewModel_UploadTypeChanged;
            basicStepViewModel.DataSourceChanged += basicStepViewModel_DataSourceChanged;
            basicStepViewModel.ProductTypeChanged += basicStepViewModel_ProductTypeChanged;

            advancedStepContactsViewModel = new AdvancedStepContactsViewModel(Upload);
            advancedStepContactsView = new AdvancedStepContactsView();
            advancedStepContactsView.DataContext = advancedStepContactsViewModel;

            advancedStepAutoNotificationViewModel = new AdvancedStepAutoNotificationViewModel(Upload);
            advancedStepAutoNotificationView = new AdvancedStepAutoNotificationView();
            advancedStepAutoNotificationView.DataContext = advancedStepAutoNotificationViewModel;

            advancedStepBelveRelViewModel = new AdvancedStepBelveRelViewModel(Upload);
            advancedStepBelveRelView = new AdvancedStepBelveRelView();
            advancedStepBelveRelView.DataContext = advancedStepBelveRelViewModel;

            headersStepViewModel = new HeadersStepViewModel(Upload);
            headersStepView = new HeadersStepView();
            headersStepView.DataContext = headersStepViewModel;

            scheduleStepViewModel = new ScheduleStepViewModel(Upload);
            scheduleStepView = new ScheduleStepView();
            scheduleStepView.DataContext = scheduleStepViewModel;

            // This is the first read of Pages, so CreatePages runs here and the wizard opens on
            // the welcome step.
            CurrentPage = Pages[0];

            // In edit mode the product type, data source and upload type can't be changed, and the
            // labels say so.
            if (editing)
            {
                basicStepView.productTypeLabel.Content = "Product Type (locked)";
                basicStepView.dataSourceLabel.Content = "Data Source (locked)";
                basicStepView.uploadTypeLabel.Content = "Upload Type (locked)";
                basicStepView.ProductType.IsEnabled = false;
                basicStepView.DataSource.IsEnabled = false;
                basicStepView.UploadType.IsEnabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the pages for the new product type, then loads SQL queries for the product and
        /// upload type pair once both are set.
        /// </summary>
        private void basicStepViewModel_ProductTypeChanged(object sender, EventArgs e)
        {
            CreatePages();
            if (!String.IsNullOrWhiteSpace(upload.UploadType) & !String.IsNullOrWhiteSpace(upload.ProductType))
            {
                SqlQueries.Load(upload.ProductType, upload.UploadType);
            }
        }

        /// <summary>
        /// CreatePages already raises both notifications; they are raised again here.
        /// </summary>
        private void basicStepViewModel_DataSourceChanged(object sender, EventArgs e)
        {
            CreatePages();

            OnPropertyChanged("Pages");
            OnPropertyChanged("PageViewModels");
        }

        /// <summary>
        /// The upload type decides which advanced view sits at index 2. "Auto Notification" picks
        /// the auto-notification step for any product; "Contacts" picks the contacts step for
        /// "Connect 5" and the BelveRel step for either BelveRel product. Other combinations leave
        /// index 2 as it is.
        /// </summary>
        void basicStepViewModel_UploadTypeChanged(object sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(upload.UploadType))
            {
                headersStepViewModel.HeadersChanged();
                if (upload.UploadType == "Auto Notification")
                {
                    Pages[2] = advancedStepAutoNotificationView;
                    PageViewModels[2] = advancedStepAutoNotificationViewModel;
                }
                else if (upload.UploadType == "Contacts" && upload.ProductType == "Connect 5")
                {
                    Pages[2] = advancedStepContactsView;
                    PageViewModels[2] = advancedStepContactsViewModel;
                }
                else if (upload.UploadType == "Contacts")
                {
                    if (upload.ProductType == "BelveRel (North America)" || upload.ProductType == "BelveRel (Global)")
                    {
                        Pages[2] = advancedStepBelveRelView;
                        PageViewModels[2] = advancedStepBelveRelViewModel;
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(upload.UploadType) & !String.IsNullOrWhiteSpace(upload.ProductType))
            {
                SqlQueries.Load(upload.ProductType, upload.UploadType);
            }
            OnPropertyChanged("Pages");
            OnPropertyChanged("PageViewModels");
        }

        #region CloseDialogCommand

        /// <summary>
        /// Undoes what MoveToNextPage's catch block set: the error dialog is hidden and tabs are
        /// enabled again, both here and in the source plugin's view model.
        /// </summary>
        public ICommand CloseDialogCommand
        {
            get
            {
                if (closeDialogCommand == null)
                {
                    closeDialogCommand = new RelayCommand(
                        () =>
                        {
                            errorDialogVisible = false;
                            OnPropertyChanged("ErrorDialogVisible");
                            IsTabEnabled = true;
                            OnPropertyChanged("IsTabEnabled");
                            PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).ViewModel.IsTabEnabled = true;
                        }
                    );
                }
                return closeDialogCommand;
            }
        }

        /// <summary>
        /// Maps the flag to Visibility; Hidden keeps the dialog's layout space while it isn't
        /// shown.
        /// </summary>
        public Visibility ErrorDialogVisible
        {
            get
            {
                if (!errorDialogVisible)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        #endregion //CloseDialogCommand

        #region CancelCommand

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(
                        () => this.Cancel()
                    );
                }
                return cancelCommand;
            }
        }

        /// <summary>
        /// upload is cleared before closing, so Upload reads null once the wizard has been
        /// cancelled.
        /// </summary>
        void Cancel()
        {
            upload = null;
            this.OnRequestClose();
        }

        #endregion // CancelCommand

        #region MovePreviousCommand

        public ICommand MovePreviousCommand
        {
            get
            {
                if (movePreviousCommand == null)
                {
                    movePreviousCommand = new RelayCommand(
                        () => this.MoveToPreviousPage(),
                        () => this.CanMoveToPreviousPage
                    );
                }
                return movePreviousCommand;
            }
        }

        /// <summary>
        /// False on the first page (index 0) and when there is no current page (index -1).
        /// </summary>
        bool CanMoveToPreviousPage
        {
            get 
            { 
                return this.CurrentPageIndex > 0;
            }
        }

        /// <summary>
        /// PreviousButtonVisible is raised so the back button hides on reaching the first page.
        /// </summary>
        void MoveToPreviousPage()
        {
            if (this.CanMoveToPreviousPage)
            {
                this.CurrentPage = this.Pages[this.CurrentPageIndex - 1];
            }

            this.OnPropertyChanged("PreviousButtonVisible");
        }

        #endregion // MovePreviousCommand

        #region MoveNextCommand

        public ICommand MoveNextCommand
        {
            get
            {
                if (moveNextCommand == null)
                {
                    moveNextCommand = new RelayCommand(
                        () => this.MoveToNextPage(),
                        () => this.CanMoveToNextPage
                    );
                }
                return moveNextCommand;
            }
        }

        /// <summary>
        /// Next is allowed whenever a page is shown; on the last page MoveToNextPage saves instead
        /// of moving.
        /// </summary>
        bool CanMoveToNextPage
        {
            get
            {
                return this.CurrentPage != null;
            }
        }

        public string DialogContent
        {
            get { return dialogContent; }
        }

        public Visibility PreviousButtonVisible
        {
            get
            {
                if (CanMoveToPreviousPage)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Validates the current step and then either advances one page or, on the last page,
        /// finishes by saving. The wait cursor is shown for the whole call, and the finally block
        /// always restores it.
        /// </summary>
        void MoveToNextPage()
        {
            bool isValid = true;

            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // Moving focus off the current control first lets bindings that update on lost
                // focus push their values before IsValid runs.
                CurrentPage.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                isValid = this.CurrentPageViewModel.IsValid();
                if (this.CanMoveToNextPage & isValid)
                {
                    // Leaving the basic step (index 1) rebuilds the pages for the chosen data
                    // source and swaps in the advanced step for the upload type before the next
                    // page is picked.
                    if (this.CurrentPageIndex == 1)
                    {
                        basicStepViewModel_DataSourceChanged(this, null);
                        basicStepViewModel_UploadTypeChanged(this, null);
                    }

                    if (this.CurrentPageIndex < this.Pages.Count - 1)
                    {
                        this.CurrentPage = this.Pages[this.CurrentPageIndex + 1];
                        // Detects arrival on the headers step. With an advanced step there are 6
                        // pages and headers is step 5; without one there are 5 and it is step 4.
                        // Example: "Connect 5" gives welcome, basic, contacts, source, headers,
                        // schedule, so headers is step 5.
                        if ((this.Pages.Count == 6 && this.CurrentPageViewModel.StepNumber == 5) || (this.Pages.Count == 5 && this.CurrentPageViewModel.StepNumber == 4))
                        {
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                            try
                            {
                                headersStepViewModel.CurrentRow = 0;
                                headersStepViewModel.MoveNextEnabled = true;
                                headersStepViewModel.MovePreviousEnabled = false;
                                // Headers are reloaded from stored data for this upload's id after
                                // the grid is reset to row 0 with only forward movement enabled,
                                // then the headers step is told to refresh.
                                Serializer.DeserializeHeaders(upload, upload.Id);
                                headersStepViewModel.HeadersChanged();
                            }
                            finally
                            {
                                Mouse.OverrideCursor = null;
                            }
                        }

                        // On reaching step 3, the source plugin's view is requested again with the
                        // current upload.
                        if (this.CurrentPageViewModel.StepNumber == 3)
                        {
                            PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).GetDataSourceView(upload, true);
                        }
                    }
                    else
                    {
                        // On the last page, edit mode asks first: Cancel keeps the wizard open, No
                        // closes without saving, and Yes saves and closes. New uploads are saved
                        // without asking.
                        if (editing)
                        {
                            MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("Save changes to upload?", "Save Changes", MessageBoxButton.YesNoCancel);
                            switch (messageBoxResult)
                            {
                                case MessageBoxResult.Cancel:
                                    break;
                                case MessageBoxResult.Yes:
                                    saveUploadAndGetNextRunTime();
                                    break;
                                case MessageBoxResult.No:
                                    this.OnRequestClose();
                                    break;
                            }
                        }
                        else
                        {
                            saveUploadAndGetNextRunTime();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Mouse.OverrideCursor = null;
                errorDialogVisible = true;
                PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).ViewModel.IsTabEnabled = false;
                IsTabEnabled = false;
                dialogContent = e.Message;
                OnPropertyChanged("DialogContent");
                OnPropertyChanged("ErrorDialogVisible");
                OnPropertyChanged("IsTabEnabled");
                isValid = false;
            }
            finally
            {
                // Runs on every path so the back button and cursor are correct even after an
                // error.
                this.OnPropertyChanged("PreviousButtonVisible");
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes the upload, gives it a next run time, puts its list item into the upload list,
        /// writes a file holding only that item, and closes the wizard.
        /// </summary>
        private void saveUploadAndGetNextRunTime()
        {
            Serializer.Serialize(this.Upload);
            
            UploadItem uploadItem = null;
            // Starts one day back and keeps asking DateManager for the next run after the last
            // result, stopping at the first time no earlier than 20 minutes ago. For example, if
            // each call returned one hour later and it is 12:00 now, 11:00 today is still before
            // 11:40, so the loop goes on to 12:00 and stops. The loop ends only if each call
            // returns a later time.
            DateTime nextRunTimeDateTime = DateTime.Now.AddDays(-1);
            while (nextRunTimeDateTime < DateTime.Now.AddMinutes(-20))
            {
                var dateManager = new DateManager(Upload, nextRunTimeDateTime);
                nextRunTimeDateTime = dateManager.GetNextRunTime();
            }
            
            // When editing, the item is built from the existing entry with the same id and put
            // back at that entry's index, so list order is kept. A new upload is appended instead.
            if (editing)
            {
                uploadItem = Upload.ToUploadItem(uploads.UploadItems.Where(x => x.Id == Upload.Id).FirstOrDefault());
                uploadItem.NextRunTime = nextRunTimeDateTime;

                for (int i = 0; i < uploads.UploadItems.Count; i++)
                {
                    if (uploads.UploadItems[i].Id == uploadItem.Id)
                    {
                        uploads.UploadItems.Remove(uploads.UploadItems[i]);
                        uploads.UploadItems.Insert(i, uploadItem);
                        break;
                    }
                }
                this.UploadItemsChanged(this, null);
            }
            else
            {
                uploadItem = Upload.ToUploadItem(null);
                uploadItem.NextRunTime = nextRunTimeDateTime;
                uploads.UploadItems.Add(uploadItem);
            }
            // The file name includes the current tick count, so each save writes a separate file.
            Serializer.Serialize(new Uploads { UploadItems = { uploadItem } }, "UploadsChangedByView" + DateTime.Now.Ticks.ToString() + ".xml");
            this.OnRequestClose();
        }
        #endregion // MoveNextCommand

        /// <summary>
        /// The upload being edited; null after Cancel.
        /// </summary>
        public IUpload Upload
        {
            get { return upload; }
        }

        public bool IsTabEnabled
        {
            get { return isTabEnabled; }
            set
            {
                isTabEnabled = value;
                OnPropertyChanged("IsTabEnabled");
            }
        }

        /// <summary>
        /// Setting a page clears IsCurrentPage on the outgoing step's view model and sets it on the
        /// incoming one. Both are reached through CurrentPageViewModel, which reads currentPage, so
        /// the two reads must stay on either side of the assignment. Dependent properties are then
        /// raised.
        /// </summary>
        public FrameworkElement CurrentPage
        {
            get { return currentPage; }
            private set
            {
                if (value == currentPage)
                    return;

                if (currentPage != null)
                    this.CurrentPageViewModel.IsCurrentPage = false;

                currentPage = value;

                if (currentPage != null)
                    this.CurrentPageViewModel.IsCurrentPage = true;

                this.OnPropertyChanged("CurrentPage");
                this.OnPropertyChanged("IsOnLastPage");
                this.OnPropertyChanged("Pages");
                this.OnPropertyChanged("PageViewModels");
                this.OnPropertyChanged("CurrentPageViewModel");
            }
        }

        /// <summary>
        /// Reads the current page's DataContext, so it throws when CurrentPage is null.
        /// </summary>
        public UploadWizardPageViewModelBase CurrentPageViewModel
        {
            get { return (UploadWizardPageViewModelBase)this.CurrentPage.DataContext; }
        }

        /// <summary>
        /// Example: with 5 pages this is true only at index 4.
        /// </summary>
        public bool IsOnLastPage
        {
            get { return this.CurrentPageIndex == (this.Pages.Count - 1); }
        }

        /// <summary>
        /// Builds the pages the first time they are read while the list is empty; CreatePages also
        /// clears and refills pageViewModels.
        /// </summary>
        public ObservableCollection<FrameworkElement> Pages
        {
            get
            {
                if (pages == null)
                {
                    pages = new ObservableCollection<FrameworkElement>();
                }

                if (pages.Count == 0)
                {
                    CreatePages();
                }
                return pages;
            }
            set { this.pages = value; }
        }

        /// <summary>
        /// Reading this when it is empty also rebuilds Pages, since CreatePages fills both lists.
        /// </summary>
        public ObservableCollection<UploadWizardPageViewModelBase> PageViewModels
        {
            get
            {
                if (pageViewModels == null)
                {
                    pageViewModels = new ObservableCollection<UploadWizardPageViewModelBase>();
                }

                if (pageViewModels.Count == 0)
                {
                    CreatePages();
                }
                return pageViewModels;
            }
            set { this.pageViewModels = value; }
        }

        /// <summary>
        /// Clears and refills both lists in a fixed order: welcome, basic, an optional advanced
        /// step, the data source plugin's view, headers and schedule. Each StepNumber is
        /// pages.Count right after its page is added, so it is the 1-based position. Example: with
        /// no advanced step, source is 3, headers 4 and schedule 5.
        /// </summary>
        private void CreatePages()
        {
            pages.Clear();
            pageViewModels.Clear();

            pages.Add(welcomeStepView);
            welcomeStepViewModel.StepNumber = pages.Count;
            pageViewModels.Add(welcomeStepViewModel);

            pages.Add(basicStepView);
            basicStepViewModel.StepNumber = pages.Count;
            pageViewModels.Add(basicStepViewModel);

            try
            {
                if (upload.ProductType == "Connect 5")
                {
                    pages.Add(advancedStepContactsView);
                    advancedStepContactsViewModel.StepNumber = pages.Count;
                    // The auto-notification view model gets the same number, so swapping it into
                    // index 2 keeps step 3.
                    advancedStepAutoNotificationViewModel.StepNumber = pages.Count;
                    pageViewModels.Add(advancedStepContactsViewModel);
                }
                else if (upload.ProductType == "BelveRel (North America)" || upload.ProductType == "BelveRel (Global)")
                {
                    pages.Add(advancedStepBelveRelView);
                    advancedStepBelveRelViewModel.StepNumber = pages.Count;
                    pageViewModels.Add(advancedStepBelveRelViewModel);
                }
            }
            catch { }

            try
            {
                // Without a data source name, the ODBC plugin's view is used.
                if (Upload.DataSourceProperties.Keys.Contains("Name") && !String.IsNullOrWhiteSpace(Upload.DataSourceProperties["Name"]))
                {
                    pages.Add(PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).GetDataSourceView(Upload, true));
                    PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).ViewModel.StepNumber = pages.Count;
                    pageViewModels.Add(PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).ViewModel);
                }
                else
                {
                    pages.Add(PluginManager.GetSourcePluginByName("ODBC").GetDataSourceView(Upload, true));
                    PluginManager.GetSourcePluginByName("ODBC").ViewModel.StepNumber = pages.Count;
                    pageViewModels.Add(PluginManager.GetSourcePluginByName("ODBC").ViewModel);
                }
            }
            catch { }

            pages.Add(headersStepView);
            headersStepViewModel.StepNumber = pages.Count;
            pageViewModels.Add(headersStepViewModel);

            pages.Add(scheduleStepView);
            scheduleStepViewModel.StepNumber = pages.Count;
            pageViewModels.Add(scheduleStepViewModel);

            this.OnPropertyChanged("Pages");
            this.OnPropertyChanged("PageViewModels");
        }

        /// <summary>
        /// Returns -1 when there is no current page, or when it isn't in Pages, since IndexOf then
        /// returns -1.
        /// </summary>
        int CurrentPageIndex
        {
            get
            {
                if (this.CurrentPage == null)
                    return -1;
                return this.Pages.IndexOf(this.CurrentPage);
            }
        }

        void OnRequestClose()
        {
            // The handler is copied to a local first so it can't change between the null check and
            // the call.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Same local-copy pattern as OnRequestClose.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
