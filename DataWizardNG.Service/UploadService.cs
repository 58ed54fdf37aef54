using System;
using System.IO;
using System.Linq;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine;
using DataWizardNG.Engine.Serialization;
using DataWizardNG.Engine.Transformation;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Service
{
    /// <summary>
    /// Keeps Uploads.xml: applies the one-item UploadsChangedByView files the window writes, and
    /// runs every enabled upload that is due or has UploadNow set through the Processor.
    /// </summary>
    public class UploadService
    {
        private const string ChangeFilePrefix = "UploadsChangedByView";
        private const string DeleteMarker = "DELETETHISUPLOAD****";

        private readonly string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader");
        private readonly Uploads uploads = new Uploads();
        private readonly UploadHistory uploadHistory = new UploadHistory();

        public UploadService()
        {
            Directory.CreateDirectory(dataFolder);
            uploads.Deserialize();
            uploadHistory.Deserialize();
        }

        /// <summary>
        /// Applies the change files oldest first: the delete marker removes the Id, a known Id is
        /// replaced in place, a new one is added. Uploads.xml is saved and the file deleted.
        /// </summary>
        public void ApplyViewChanges()
        {
            var files = Directory.GetFiles(dataFolder, ChangeFilePrefix + "*.xml")
                .Select(Path.GetFileName)
                .OrderBy(x => long.Parse(Path.GetFileNameWithoutExtension(x).Substring(ChangeFilePrefix.Length)));

            foreach (var file in files)
            {
                var changes = new Uploads();
                changes.Deserialize(file);
                foreach (var item in changes.UploadItems)
                {
                    var known = uploads.UploadItems.FirstOrDefault(x => x.Id == item.Id);
                    if (item.Name == DeleteMarker)
                    {
                        if (known != null)
                            uploads.UploadItems.Remove(known);
                    }
                    else if (known != null)
                    {
                        uploads.UploadItems[uploads.UploadItems.IndexOf(known)] = item;
                    }
                    else
                    {
                        uploads.UploadItems.AddToList(item);
                    }
                }

                uploads.Serialize();
                File.Delete(Path.Combine(dataFolder, file));
            }
        }

        /// <summary>
        /// Runs each enabled upload that has UploadNow set or whose NextRunTime has come, sets its
        /// LastRunResult from the history item the run recorded ("Success" or the error text), then
        /// clears UploadNow, moves a passed NextRunTime to the next scheduled run and saves.
        /// </summary>
        public void RunDueUploads()
        {
            foreach (var item in uploads.UploadItems.ToList())
            {
                if (!item.Enabled || !(item.UploadNow || item.NextRunTime <= DateTime.Now))
                    continue;

                try
                {
                    var upload = new Upload();
                    upload.Deserialize(item.Id);
                    new Processor(uploads, upload, uploadHistory, false).Process();

                    // Each run that Process finishes adds one history item, last in the list.
                    var run = uploadHistory.UploadHistoryItems.Last(x => x.UploadId == item.Id);
                    item.LastRunResult = run.Result == "Success" ? run.Result : run.ErrorMessage;

                    if (item.NextRunTime <= DateTime.Now)
                        item.NextRunTime = new DateManager(upload, DateTime.Now).GetNextRunTime();
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("The upload '{0}' could not be run.", item.Name), ex);
                }

                item.UploadNow = false;
                uploads.Serialize();
            }
        }
    }
}
