/*
 * Backs the main window by loading the upload list and the upload history through Serializer and
 * exposing them as bindable collections, with commands to create, edit, preview, delete, queue and
 * inspect uploads. Edits made from the view are written out as one-item Uploads files named
 * "UploadsChangedByView" plus the current tick count; the in-memory list is then updated and
 * "Uploads" is announced by hand. A FileSystemWatcher on a folder under common application data
 * picks up files whose names contain "UploadChangedByService" or "UploadHistory" and merges them
 * back into the lists. RefreshCommand replaces both backing objects, so views must read them
 * through the Uploads and UploadHistoryItems properties rather than keep old references.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine.Serialization;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugin.Api.Interfaces.Command;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing object for the Uploads property; RefreshCommand swaps in a new instance, while
        /// open wizards keep the one they were handed.
        /// </summary>
        private Uploads uploads;
        private UploadHistory uploadHistory;
        private RelayCommand createNewCommand;
        private RelayCommand propertiesCommand;
        private RelayCommand previewCommand;
        private RelayCommand refreshCommand;
        private RelayCommand uploadNowCommand;
        private RelayCommand deleteCommand;
        private RelayCommand showAboutBoxCommand;
        private RelayCommand<UploadHistoryItem> showResultsCommand;
        private RelayCommand<UploadItem> enableToggleCommand;
        /// <summary>
        /// Holds only the most recently opened wizard and its view model; closing looks the window
        /// up through Application.Current.Windows instead.
        /// </summary>
        private UploadWizard uploadWizard;
        private UploadWizardViewModel uploadWizardViewModel;
        private UploadItem selectedUpload;
        private Cursor windowCursor = Cursors.Arrow;
        private UploadHistoryItem selectedHistoryItem;
        private readonly System.IO.FileSystemWatcher fileSystemWatcher;
        private bool refreshingSelectedItem;
        /// <summary>
        /// Filled by ShowResultsCommand just before the results dialog opens, which reads it
        /// through ResultsView because its DataContext is this view model.
        /// </summary>
        private FrameworkElement resultsView;


        /// <summary>
        /// Both lists are loaded before the watcher is created, so no change event can arrive
        /// against an unloaded list.
        /// </summary>
        public MainWindowViewModel()
        {
            uploadHistory = new UploadHistory();
            Serializer.Deserialize(uploadHistory);

            uploads = new Uploads();
            Serializer.Deserialize(uploads);

            // With no filter set, the watcher sees every file in that folder; only Changed is
            // subscribed, so Created, Deleted and Renamed are ignored.
            fileSystemWatcher = new System.IO.FileSystemWatcher(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader"));
            fileSystemWatcher.Changed += FileSystemWatcherChanged;
            fileSystemWatcher.EnableRaisingEvents = true;

            // Subscribed to the whole AppDomain and never removed; it only logs, and the process
            // still terminates.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void ProcessorStatusChanged(Guid uploadId, string newStatus, bool cancel)
        {
        }

        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            Logger.Fatal("An unhandled exception has occurred.  The application will stop now.", (Exception)e.ExceptionObject);
        }

        /// <summary>
        /// FileSystemWatcher raises this on a worker thread, so the list edits and notifications
        /// below happen off the UI thread.
        /// </summary>
        private void FileSystemWatcherChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            // The two checks sit in separate try blocks, so a failed service-change file does not
            // skip the history check. Exceptions are swallowed, and the file is then left in
            // place; the watcher is turned back on.
            try
            {
                if (e.Name.Contains("UploadChangedByService"))
                {
                    // Raising is paused while the file is read, so change events for any file in
                    // the folder are dropped during the read.
                    fileSystemWatcher.EnableRaisingEvents = false;
                    var tempUploads = new Uploads();
                    Serializer.Deserialize(tempUploads, e.Name);
                    fileSystemWatcher.EnableRaisingEvents = true;

                    // Only the first item in the file is used; a file with no items throws here
                    // and lands in the catch.
                    var changedUpload = uploads.UploadItems.Where(x => x.Id == tempUploads.UploadItems[0].Id).FirstOrDefault();
                    if (changedUpload != null)
                    {
                        var ndx = uploads.UploadItems.IndexOf(changedUpload);
                        // Replacing at the same index keeps the list order, and the remove and
                        // insert make bound views redraw that row.
                        if (ndx != -1)
                        {
                            uploads.UploadItems.RemoveAt(ndx);
                            uploads.UploadItems.Insert(ndx, tempUploads.UploadItems[0]);
                            OnPropertyChanged("Uploads");
                        }
                    }

                    // Deleted even when no loaded upload has a matching Id, in which case the file
                    // is discarded without effect.
                    System.IO.File.Delete(e.FullPath);
                }
            }
            catch (Exception)
            {
                fileSystemWatcher.EnableRaisingEvents = true;
            }

            try
            {
                if (e.Name.Contains("UploadHistory"))
                {
                    // Uses the overload without an Id, unlike SelectedUpload, so the history shown
                    // after this reload is not narrowed to the selected upload.
                    Serializer.Deserialize(uploadHistory);
                    OnPropertyChanged("UploadHistoryItems");
                }
            }
            catch (Exception)
            {
            }
        }

        public Visibility SelectedMenuVisible
        {
            get
            {
                if (selectedUpload != null)
                    return Visibility.Visible;
                // Hidden keeps the menu's layout space, unlike Collapsed.
                return Visibility.Hidden;
            }
        }

        public FrameworkElement ResultsView
        {
            get
            {
                return resultsView;
            }
        }

        public SafeObservable<UploadItem> Uploads
        {
            get
            {
                return uploads.UploadItems;
            }
            set
            {
                // Reference comparison, so reassigning the same collection instance raises
                // nothing.
                if (value == uploads.UploadItems)
                    return;

                uploads.UploadItems = value;
                OnPropertyChanged("Uploads");
            }
        }

        public SafeObservable<UploadHistoryItem> UploadHistoryItems
        {
            get
            {
                return uploadHistory.UploadHistoryItems;
            }
            set
            {
                if (value == uploadHistory.UploadHistoryItems)
                    return;

                uploadHistory.UploadHistoryItems = value;
                OnPropertyChanged("UploadHistoryItems");
            }
        }

        public UploadItem SelectedUpload
        {
            get
            {
                return selectedUpload;
            }
            set
            {
                if (value == selectedUpload)
                    return;

                selectedUpload = value;
                OnPropertyChanged("SelectedUpload");
                OnPropertyChanged("SelectedMenuVisible");

                // Choosing an upload reloads the history with its Id; clearing the selection
                // leaves the history as it was.
                if (!refreshingSelectedItem && selectedUpload != null)
                {
                    Serializer.Deserialize(uploadHistory, selectedUpload.Id);
                    OnPropertyChanged("UploadHistoryItems");
                }
            }
        }

        public UploadHistoryItem SelectedHistoryItem
        {
            get
            {
                return selectedHistoryItem;
            }
            set
            {
                // No notification is raised, so bindings do not see values set from code.
                if (value == selectedHistoryItem)
                    return;

                selectedHistoryItem = value;
            }
        }

        public ICommand CreateNewCommand
        {
            get
            {
                // Created on first read and reused afterwards, as in every command property here.
                if (createNewCommand == null)
                {
                    createNewCommand = new RelayCommand(
                        () =>
                            {
                                uploadWizard = new UploadWizard();
                                // The wizard edits the shared uploads object; Show does not block,
                                // so the command returns at once.
                                uploadWizardViewModel = new UploadWizardViewModel(uploads);
                                uploadWizardViewModel.RequestClose += UploadWizardViewModelRequestClose;
                                uploadWizard.DataContext = uploadWizardViewModel;

                                uploadWizard.Show();
                            }
                    );
                }

                return createNewCommand;
            }
        }

        public ICommand ShowAboutBoxCommand
        {
            get
            {
                if (showAboutBoxCommand == null)
                {
                    showAboutBoxCommand = new RelayCommand(
                        () => {
                                     // MainWindow must be set by the view before this runs, as it
                                     // becomes the dialog's owner.
                                     var aboutBox = new AboutBox(MainWindow);
                                     aboutBox.ShowDialog();
                                 }
                    );
                }

                return showAboutBoxCommand;
            }
        }

        public Window MainWindow { get; set; }

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(
                        () => {
                                    if (SelectedUpload != null)
                                        if (MessageBox.Show("Are you sure you wish to delete the selected upload?", "Delete Selected Upload", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                        {
                                            var uploadsConfig = new Uploads();
                                            // The marker name is written onto the live item itself
                                            // just before it is removed from the list, so the file
                                            // carries it.
                                            SelectedUpload.Name = "DELETETHISUPLOAD****";
                                            uploadsConfig.UploadItems.Add(SelectedUpload);
                                            Serializer.Serialize(uploadsConfig, "UploadsChangedByView" + DateTime.Now.Ticks + ".xml");

                                            // Goes through the property, so this edits the current
                                            // backing list even after a refresh.
                                            Uploads.Remove(SelectedUpload);
                                            OnPropertyChanged("Uploads");
                                        }
                                 }
                    );
                }

                return deleteCommand;
            }
        }

        public ICommand PropertiesCommand
        {
            get
            {
                if (propertiesCommand == null)
                {
                    propertiesCommand = new RelayCommand(
                        () => {
                                     if (SelectedUpload != null)
                                     {
                                         // The source plugin's cache is cleared first, so the
                                         // wizard opened for editing reads fresh source data.
                                         PluginManager.GetSourcePluginByName(SelectedUpload.DataSourceName).ClearCachedData();

                                         uploadWizard = new UploadWizard();
                                         uploadWizardViewModel = new UploadWizardViewModel(SelectedUpload.Id, uploads);
                                         uploadWizardViewModel.RequestClose += UploadWizardViewModelRequestClose;
                                         // Unlike CreateNewCommand, this also listens for item
                                         // changes while the wizard stays open.
                                         uploadWizardViewModel.UploadItemsChanged += UploadWizardViewModelUploadItemsChanged;
                                         uploadWizard.DataContext = uploadWizardViewModel;
                                         uploadWizard.Show();
                                     }
                                 }
                    );
                }

                return propertiesCommand;
            }
        }

        public ICommand ShowResultsCommand
        {
            get
            {
                if (showResultsCommand == null)
                {
                    showResultsCommand = new RelayCommand<UploadHistoryItem>(
                        param => {
                                     // The cursor is restored just before ShowDialog, which blocks
                                     // until the results window closes.
                                     Mouse.OverrideCursor = Cursors.Wait;
                                     SelectedHistoryItem = param;
                                     var upload = new Upload();
                                     Serializer.Deserialize(upload, SelectedHistoryItem.UploadId);
                                     // The target plugin is chosen by the stored upload's
                                     // ProductType and builds the view for this history entry's
                                     // completed upload.
                                     resultsView = PluginManager.GetTargetPluginByName(upload.ProductType).GetResultsView(SelectedHistoryItem.CompletedUploadId, upload);

                                     var importResults = new ImportResults();
                                     Mouse.OverrideCursor = null;
                                     importResults.DataContext = this;
                                     importResults.ShowDialog();
                                 }
                    );
                }

                return showResultsCommand;
            }
        }

        /// <summary>
        /// The commands here set Mouse.OverrideCursor directly and do not go through this property.
        /// </summary>
        public Cursor WindowCursor
        {
            get
            {
                return windowCursor;
            }
            set
            {
                if (windowCursor == value)
                    return;

                windowCursor = value;
                OnPropertyChanged("WindowCursor");
            }
        }

        public ICommand EnableToggleCommand
        {
            get
            {
                if (enableToggleCommand == null)
                {
                    enableToggleCommand = new RelayCommand<UploadItem>(
                        param => {
                                     // Only the passed item is written; the in-memory list is
                                     // untouched and no notification is raised.
                                     Serializer.Serialize(new Uploads { UploadItems = { param } }, "UploadsChangedByView" + DateTime.Now.Ticks + ".xml");
                                 }
                    );
                }

                return enableToggleCommand;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    refreshCommand = new RelayCommand(
                        () => {
                                     // Selection is cleared before the lists are replaced, and the
                                     // null also skips the per-upload history reload in the
                                     // setter.
                                     SelectedUpload = null;
                                     uploads = new Uploads();
                                     uploadHistory = new UploadHistory();

                                     Serializer.Deserialize(uploads);
                                     OnPropertyChanged("Uploads");

                                     Serializer.Deserialize(uploadHistory);
                                     OnPropertyChanged("UploadHistoryItems");
                                 }
                    );
                }

                return refreshCommand;
            }
        }

        public ICommand PreviewCommand
        {
            get
            {
                if (previewCommand == null)
                {
                    previewCommand = new RelayCommand(
                        () => {
                                     if (SelectedUpload != null)
                                     {
                                         Mouse.OverrideCursor = Cursors.Wait;

                                         // The upload definition is read fresh by Id, and the
                                         // processor output is shown without being sent anywhere
                                         // by this command.
                                         IUpload upload = new Upload();
                                         Serializer.Deserialize(upload, selectedUpload.Id);
                                         var processor = new DataWizardNG.Engine.Transformation.Processor(uploads, upload, uploadHistory, true);
                                         processor.Process();
                                         // ProcessedData's first row is treated as column headers
                                         // by PreviewViewModel.
                                         var previewViewModel = new PreviewViewModel(processor.ProcessedData);
                                         var preview = new Preview();
                                         Mouse.OverrideCursor = null;
                                         preview.DataContext = previewViewModel;
                                         preview.ShowDialog();
                                     }
                                 }
                    );
                }

                return previewCommand;
            }
        }

        public ICommand UploadNowCommand
        {
            get
            {
                if (uploadNowCommand == null)
                {
                    uploadNowCommand = new RelayCommand(
                        () => {
                                     if (SelectedUpload != null)
                                         if (MessageBox.Show("Are you sure you wish to send the selected upload now?", "Upload Now", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                         {
                                             // The Id is kept so the same upload can be reselected
                                             // after the list edit below.
                                             var id = SelectedUpload.Id;
                                             // First throws if the selected upload is no longer in
                                             // the current list.
                                             var upload = uploads.UploadItems.Where(x => x.Id == SelectedUpload.Id).First();
                                             upload.UploadNow = true;
                                             upload.Status = "Queued";
                                             int ndx = uploads.UploadItems.IndexOf(upload);
                                             // Remove and insert at the same index make bound
                                             // views redraw the row, but a bound list can drop its
                                             // selection when its item is removed.
                                             uploads.UploadItems.RemoveAt(ndx);
                                             uploads.UploadItems.Insert(ndx, upload);
                                             // The written item carries UploadNow set and Status
                                             // "Queued".
                                             Serializer.Serialize(new Uploads { UploadItems = { upload } }, "UploadsChangedByView" + DateTime.Now.Ticks + ".xml");

                                             OnPropertyChanged("Uploads");
                                             
                                             // Reselects the row only if the same upload still
                                             // sits at that index.
                                             if (uploads.UploadItems[ndx].Id == id)
                                                 SelectedUpload = uploads.UploadItems[ndx];
                                         }
                                 }
                    );
                }

                return uploadNowCommand;
            }
        }

        private void CreateUploadNowFile()
        {
            // Creates an empty file named "UploadNow" plus the tick count in the watched folder,
            // opened with no sharing and closed at once.
            var fs = new System.IO.FileStream(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", "UploadNow" + DateTime.Now.Ticks + ".xml"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// Lets an open edit wizard have the main list redrawn while it is still open.
        /// </summary>
        private void UploadWizardViewModelUploadItemsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Uploads");
        }

        private void UploadWizardViewModelRequestClose(object sender, EventArgs e)
        {
            // The wizard edited the shared list, so the list is refreshed after the wizard closes.
            // The window closed is the one whose view model asked, as several may be open.
            Application.Current.Windows.OfType<UploadWizard>().First(x => x.DataContext == sender).Close();
            OnPropertyChanged("Uploads");
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber leaving between the check and the call
            // cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
