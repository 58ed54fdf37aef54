/*
 * Runs one upload. It waits until the upload appears in the shared Uploads list, then reads rows
 * from the source plugin named in DataSourceProperties. It filters and reorders the columns by the
 * upload's header mapping and passes the result to the target plugin chosen by ProductType. Each
 * stage sets a status on the upload item, and the outcome is appended to the upload history. In
 * preview mode the mapped rows are only exposed through ProcessedData: nothing is transferred, and
 * no status or history is written. Any exception ends the run with status Failed and a Failed
 * history entry.
 */
using System;
using System.Collections.Generic;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine.Serialization;
using System.Diagnostics;
using System.Threading;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugins.Api.Interfaces;
using System.Linq;

namespace DataWizardNG.Engine.Transformation
{
    public class Processor
    {
        #region Delegates

        public delegate void StatusChangedEventHandler(Guid uploadId, string newStatus, bool cancel);

        #endregion

        /// <summary>
        /// Static, so every Processor in the process takes turns rewriting and serializing the
        /// upload history.
        /// </summary>
        private static readonly Object lockObject = new Object();
        private Uploads uploads;
        private IUpload upload;
        private bool previewOnly;
        /// <summary>
        /// Header row followed by mapped data rows; rebuilt on each Process call and null before
        /// the first.
        /// </summary>
        private IList<IList<string>> processedData;
        /// <summary>
        /// Nothing sets it yet, so the cancel checks below never stop the run.
        /// </summary>
        private bool cancel;
        private UploadHistory uploadHistory;

        #region Events

        public event StatusChangedEventHandler StatusChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Arguments are stored as given; upload and uploads are checked for null only when Process
        /// runs.
        /// </summary>
        public Processor(Uploads uploads, IUpload upload, UploadHistory uploadHistory, bool previewOnly)
        {
            this.uploads = uploads;
            this.upload = upload;
            this.uploadHistory = uploadHistory;
            this.previewOnly = previewOnly;
        }

        #endregion

        #region Methods

        public void Process()
        {
            if (upload == null)
            {
                throw new ArgumentNullException("upload", "The upload argument cannot be null.");
            }

            if (uploads == null)
            {
                throw new ArgumentNullException("uploads", "The uploads argument cannot be null.");
            }

            UploadItem uploadItem = uploads.UploadItems.FirstOrDefault(x => x.Id == upload.Id);
            // Polls with no limit: each second it calls Serializer.Deserialize on uploads and
            // searches again, so Process blocks until an item with this upload's Id exists.
            while (uploadItem == null)
            {
                Thread.Sleep(1000);
                Serializer.Deserialize(uploads);
                uploadItem = uploads.UploadItems.FirstOrDefault(x => x.Id == upload.Id);
            }

            // Checked before UpdateStatus overwrites Status, so a rerun of a failed upload is
            // counted as a retry.
            if(uploadItem.Status == "Failed")
            {
                uploadItem.RetryCount++;
            }

            UpdateStatus(uploads, upload, "Processing...");

            ITargetPlugin targetPlugin = null;

            try
            {
                targetPlugin = PluginManager.GetTargetPluginByName(upload.ProductType);
                ISourcePlugin sourcePlugin = PluginManager.GetSourcePluginByName(upload.DataSourceProperties["Name"]);

                processedData = new List<IList<string>>();

                // The header row goes in first, so ProcessedData starts with the column names that
                // line up with every mapped row.
                processedData.Add(CreateHeaderRow(upload.Headers));

                // Clears the plugin's cached data so that GetData reads this upload afresh.
                sourcePlugin.ClearCachedData();
                IList<IList<string>> data = sourcePlugin.GetData(upload);

                for (int i = 0; i < data.Count; i++)
                {
                    // When the source's first row is its own header it is skipped, since the
                    // mapped header row already stands in for it.
                    if (i > 0 || !upload.ContainsHeaderRow)
                    {
                        processedData.Add(MapDataRow(upload.Headers, data[i]));
                    }

                    if (cancel)
                    {
                        break;
                    }
                }
            }
            catch(NullReferenceException nrEx)
            {
                UpdateStatus(uploads, upload, "Failed");
                CreateUploadHistoryItem("Failed", string.Format("Error 90100 - The selected data file was not available for processing '{0}'. Please select another file.",upload.Name), nrEx.StackTrace, upload.Id);
                Logger.Error(string.Format("Error 90100 - The selected data file was not available for processing '{0}'. Please select another file.", upload.Name), nrEx);
                return;
            }
            catch (Exception ex)
            {
                UpdateStatus(uploads, upload, "Failed");
                CreateUploadHistoryItem("Failed", ex.Message, ex.StackTrace, upload.Id);
                Logger.Error(string.Format("An error occurred processing '{0}'.", upload.Name), ex);
                return;
            }

            string importId = string.Empty;
            // Preview skips the transfer; the Ready status and Success entry below then do
            // nothing, because both helpers check previewOnly.
            if (!previewOnly && !cancel)
            {
                UpdateStatus(uploads, upload, "Transferring...");
                try
                {
                    // The returned id becomes the history item's CompletedUploadId; it stays empty
                    // in preview.
                    importId = targetPlugin.Transfer(upload, processedData);
                }
                catch (Exception ex)
                {
                    UpdateStatus(uploads, upload, "Failed");
                    CreateUploadHistoryItem("Failed", ex.Message, ex.StackTrace, upload.Id);
                    Logger.Error(string.Format("An error occurred processing '{0}'.", upload.Name), ex);
                    return;
                }
            }

            UpdateStatus(uploads, upload, "Ready");
            CreateUploadHistoryItem("Success", "", "", upload.Id, importId);
        }

        /// <summary>
        /// Overload for entries that carry no import id.
        /// </summary>
        private void CreateUploadHistoryItem(string status, string errorMessage, string stackTrace, Guid uploadId)
        {
            CreateUploadHistoryItem(status, errorMessage, stackTrace, uploadId, string.Empty);
        }

        private void CreateUploadHistoryItem(string status, string errorMessage, string stackTrace, Guid uploadId, string importId)
        {
            if (!previewOnly)
            {
                // Copies the existing items into a new collection, appends the new item, swaps the
                // collection in and serializes the history, all under the shared lock so
                // concurrent runs do not interleave this copy-and-replace.
                lock (lockObject)
                {
                    SafeObservable<UploadHistoryItem> historyItems = new SafeObservable<UploadHistoryItem>();
                    if (uploadHistory.UploadHistoryItems != null)
                    {
                        foreach (UploadHistoryItem uploadHistoryItem in uploadHistory.UploadHistoryItems)
                        {
                            historyItems.Add(uploadHistoryItem);
                        }
                    }

                    UploadHistoryItem historyItem = new UploadHistoryItem();
                    if (uploadHistory.UploadHistoryItems == null)
                    {
                        uploadHistory.UploadHistoryItems = new SafeObservable<UploadHistoryItem>();
                    }
                    
                    historyItem.CompletedOn = DateTime.Now;
                    historyItem.DataSourceName = upload.DataSourceProperties["Name"];
                    historyItem.ErrorMessage = errorMessage;
                    historyItem.Name = upload.Name;
                    historyItem.Result = status;
                    historyItem.StackTrace = stackTrace;
                    historyItem.UploadId = uploadId;
                    historyItem.CompletedUploadId = importId;
                    historyItem.ProductType = upload.ProductType;
                    historyItem.UploadType = upload.UploadType;
                    historyItems.Add(historyItem);

                    uploadHistory.UploadHistoryItems = historyItems;
                    Serializer.Serialize(uploadHistory);
                }
            }
        }

        #endregion
        #region Properties

        public IList<IList<string>> ProcessedData
        {
            get { return processedData; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Changes the shared upload item in memory, and setting "Processing..." also stamps
        /// LastRunTime. The change is written as a one-item Uploads file, named uniquely by the
        /// current ticks. That file is written only while the WPF presentation process is running.
        /// </summary>
        private void UpdateStatus(Uploads uploads, IUpload upload, string status)
        {
            if (!previewOnly)
            {
                UploadItem uploadItem = uploads.UploadItems.FirstOrDefault(x => x.Id == upload.Id);

                if (uploadItem != null)
                {
                    uploadItem.Status = status;
                    if (status == "Processing...")
                    {
                        uploadItem.LastRunTime = DateTime.Now;
                    }

                    Uploads tempUploads = new Uploads();
                    tempUploads.UploadItems.Add(uploadItem);

                    if (IsProcessOpen())
                    {
                        Serializer.Serialize(tempUploads, "UploadChangedByService" + DateTime.Now.Ticks.ToString() + ".xml");
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the product header of every mapped column. For Connect 5 Auto Notification
        /// uploads, ignored columns are kept too and named by their Cell.
        /// </summary>
        private IList<string> CreateHeaderRow(IEnumerable<HeaderItem> headers)
        {
            IList<string> headerRow = new List<string>();

            foreach (HeaderItem header in headers)
            {
                if (header.SelectedProductHeader != "Ignore")
                {
                    headerRow.Add(header.SelectedProductHeader);
                }
                else
                {
                    if ((upload.ProductType == "Connect 5") && (upload.UploadType == "Auto Notification") && (header.SelectedProductHeader == "Ignore"))
                    {
                        headerRow.Add(header.Cell);
                    }
                }
            }

            return headerRow;
        }

        /// <summary>
        /// Picks columns under the same rule as CreateHeaderRow, so each mapped row lines up with
        /// the header row. Values come from header.Column in header order. For example, headers
        /// Name at column 2 then Email at column 1 turn the source row x, a@b, Bob into Bob, a@b.
        /// </summary>
        private IList<string> MapDataRow(IEnumerable<HeaderItem> headers, IList<string> row)
        {
            IList<string> mappedRow = new List<string>();

            foreach (HeaderItem header in headers)
            {
                // && binds tighter than ||, so a column is kept when it is not ignored, or when
                // the upload is Connect 5 Auto Notification.
                if ((header.SelectedProductHeader != "Ignore") || (upload.ProductType == "Connect 5") && (upload.UploadType == "Auto Notification"))
                {
                    mappedRow.Add(row[header.Column]);
                }
            }

            return mappedRow;
        }

        /// <summary>
        /// Matches any running process whose name contains the WPF presentation's name.
        /// </summary>
        private bool IsProcessOpen()
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process process in processes)
            {
                try
                {
                    if (process.ProcessName.Contains("DataWizardNG.Presentation.WPF"))
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException)
                {
                    // The process exited after it was listed; its name can no longer be read.
                }
            }

            return false;
        }

        #endregion
    }
}
