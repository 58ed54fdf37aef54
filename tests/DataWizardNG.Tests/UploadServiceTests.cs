/*
 * Tests the upload service's two steps. ApplyViewChanges merges change files written by the window
 * into the saved upload list, and RunDueUploads runs uploads that are due or asked for now,
 * recording each run in history. A last test drives Processor directly to check retry counting.
 * All of them use the shared data folder, so Keep sets the real Uploads and history files aside
 * while they run.
 */
using System;
using System.IO;
using System.Linq;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine;
using DataWizardNG.Engine.Serialization;
using DataWizardNG.Engine.Transformation;
using DataWizardNG.Service;
using Xunit;

namespace DataWizardNG.Tests
{
    [Collection("DataFolder")]
    public class UploadServiceTests
    {
        /// <summary>
        /// Each change file holds one item. The pause lets DateTime.Now move on, so the next name
        /// differs and the files sort in write order.
        /// </summary>
        private static void WriteChange(UploadItem item)
        {
            // As the window writes it: one item, named by the tick count.
            Serializer.Serialize(new Uploads { UploadItems = { item } }, "UploadsChangedByView" + DateTime.Now.Ticks + ".xml");
            System.Threading.Thread.Sleep(2);
        }

        private static UploadItem Item(Guid id, string name, bool uploadNow = false, bool enabled = true)
        {
            // A NextRunTime three days ahead keeps the item from being due unless UploadNow is
            // set.
            return new UploadItem { Id = id, Name = name, Status = "Ready", DataSourceName = "Delimited Text File", Enabled = enabled, Frequency = "", LastRunResult = "", SqlQueryName = "", NextRunTime = DateTime.Now.AddDays(3), UploadNow = uploadNow, ProductType = "Connect 5", UploadType = "Contacts" };
        }

        private static string[] SavedNames()
        {
            var saved = new Uploads();
            // Deserialize without a name reads the saved list that the service writes.
            saved.Deserialize();
            return saved.UploadItems.Select(x => x.Name).ToArray();
        }

        [Fact]
        public void Change_files_add_replace_and_delete_uploads_in_tick_order()
        {
            using (DataFolder.Keep("Uploads.xml", "UploadHistory.xml"))
            {
                var first = Guid.NewGuid();
                var second = Guid.NewGuid();
                var service = new UploadService();

                WriteChange(Item(first, "Students"));
                WriteChange(Item(second, "Staff"));
                // A change whose Id is already listed replaces that item in place, so the renamed
                // upload keeps first position ahead of Staff.
                WriteChange(Item(first, "Students renamed"));
                service.ApplyViewChanges();
                Assert.Equal(new[] { "Students renamed", "Staff" }, SavedNames());

                // This name marks a deletion: the item with that Id is removed from the list.
                WriteChange(Item(second, "DELETETHISUPLOAD****"));
                service.ApplyViewChanges();
                Assert.Equal(new[] { "Students renamed" }, SavedNames());
                // Change files are deleted from the folder once they have been applied.
                Assert.Empty(Directory.GetFiles(DataFolder.Path, "UploadsChangedByView*.xml"));
            }
        }

        [Fact]
        public void An_upload_now_change_is_run_recorded_in_history_and_cleared()
        {
            using (DataFolder.Keep("Uploads.xml", "UploadHistory.xml"))
            {
                var source = Path.Combine(Path.GetTempPath(), "service-students.csv");
                File.WriteAllText(source, "FIRST NAME,LAST NAME\nAda,Lovelace\n");
                var upload = new Upload { Name = "Students", ProductType = "Connect 5", UploadType = "Contacts", StartDate = DateTime.Now.AddDays(-7), StartTime = new DateTime(2000, 1, 1, 6, 0, 0) };
                upload.DataSourceProperties["Name"] = "Delimited Text File";
                upload.DataSourceProperties["FileName"] = source;
                upload.Contacts.ContactType = ContactTypeEnum.Student;
                upload.Schedule.Monday = true;
                // The full upload is saved under its Id so the run can load it. The item below is
                // its summary, made due by UploadNow and by a NextRunTime one minute in the past.
                upload.Serialize();
                var due = upload.ToUploadItem();
                due.UploadNow = true;
                due.NextRunTime = DateTime.Now.AddMinutes(-1);
                var disabled = Item(Guid.NewGuid(), "Disabled", uploadNow: true, enabled: false);

                var service = new UploadService();
                WriteChange(due);
                WriteChange(disabled);
                service.ApplyViewChanges();
                // Only the enabled due item runs, and the disabled one keeps UploadNow set.
                service.RunDueUploads();
                DataFolder.Delete(upload.Id + ".xml");

                var history = new UploadHistory();
                history.Deserialize();
                var run = Assert.Single(history.UploadHistoryItems);
                Assert.Equal(upload.Id, run.UploadId);
                Assert.Equal("Students", run.Name);

                var saved = new Uploads();
                saved.Deserialize();
                var item = saved.UploadItems.Single(x => x.Id == upload.Id);
                Assert.False(item.UploadNow);
                // Either outcome is accepted: LastRunResult holds Success or the error message
                // recorded in history.
                Assert.Equal(run.Result == "Success" ? "Success" : run.ErrorMessage, item.LastRunResult);
                // After the run, the next time moves to the coming Monday, the only day in the
                // schedule.
                Assert.Equal(DayOfWeek.Monday, item.NextRunTime.DayOfWeek);
                Assert.True(item.NextRunTime > DateTime.Now);
                Assert.True(saved.UploadItems.Single(x => x.Name == "Disabled").UploadNow);
            }
        }

        [Fact]
        public void A_run_after_a_failed_run_counts_a_retry()
        {
            using (DataFolder.Keep("UploadHistory.xml"))
            {
                var upload = new Upload { Name = "Broken", ProductType = "Connect 5", UploadType = "Contacts" };
                upload.DataSourceProperties["Name"] = "No such source";
                var uploads = new Uploads();
                var item = upload.ToUploadItem();
                uploads.UploadItems.AddToList(item);
                var history = new UploadHistory();

                // The source name matches no plugin, so each Process fails. The first failure
                // leaves RetryCount at 0, and the run after it raises it to 1.
                new Processor(uploads, upload, history, false).Process();
                Assert.Equal("Failed", item.Status);
                Assert.Equal(0, item.RetryCount);
                new Processor(uploads, upload, history, false).Process();
                Assert.Equal(1, item.RetryCount);
            }
        }
    }
}
