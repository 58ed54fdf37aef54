/*
 * Round-trip tests for the XML persistence of the upload list, the upload history and single
 * uploads, all kept in the shared data folder. Each test builds objects in memory, calls
 * Serialize, reads them into fresh objects with Deserialize and compares fields. Most tests remove
 * their files before asserting, so a failed check leaves nothing behind. The tests also pin the
 * rules applied on reading: a Failed status comes back as Ready, a missing file empties the list,
 * history comes back newest first, and a save into a missing folder throws at once.
 */
using System;
using System.IO;
using System.Linq;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Engine.Serialization;
using Xunit;

namespace DataWizardNG.Tests
{
    /// <summary>
    /// Sharing the DataFolder collection with the service tests keeps xUnit from running them in
    /// parallel, since both read and write the same files.
    /// </summary>
    [Collection("DataFolder")]
    public class SerializerTests
    {
        public SerializerTests()
        {
            Directory.CreateDirectory(DataFolder.Path);
        }

        [Fact]
        public void Uploads_are_written_and_read_back_and_a_failed_status_comes_back_ready()
        {
            DataFolder.Delete("TestUploads.xml");
            // The two items differ on each field that reading may treat specially: a Failed
            // against a Running status, enabled against disabled, and a set against a null
            // LastRunTime.
            var first = new UploadItem { Id = Guid.NewGuid(), Name = "Staff", Status = "Failed", DataSourceName = "Delimited Text File", Enabled = true, Frequency = "At 9:00 every Monday", LastRunResult = "Error", LastRunTime = new DateTime(2026, 12, 1, 9, 0, 0), SqlQueryName = "", NextRunTime = new DateTime(2026, 12, 7, 9, 0, 0), RetryCount = 2, UploadNow = true, ProductType = "Connect 5", UploadType = "Contacts" };
            var second = new UploadItem { Id = Guid.NewGuid(), Name = "Parents", Status = "Running", DataSourceName = "ODBC", Enabled = false, Frequency = "", LastRunResult = "", LastRunTime = null, SqlQueryName = "Custom SQL Query", NextRunTime = new DateTime(2026, 12, 8, 10, 30, 0), ProductType = "BelveRel (Global)", UploadType = "Contacts" };
            var uploads = new Uploads();
            uploads.UploadItems.AddToList(first);
            uploads.UploadItems.AddToList(second);

            uploads.Serialize("TestUploads.xml");
            var read = new Uploads();
            read.Deserialize("TestUploads.xml");
            DataFolder.Delete("TestUploads.xml");

            Assert.Equal(2, read.UploadItems.Count);
            var a = read.UploadItems.Single(x => x.Id == first.Id);
            // Reading turns a Failed status into Ready, while the Running status below comes back
            // unchanged.
            Assert.Equal("Ready", a.Status);
            Assert.Equal("Staff", a.Name);
            Assert.True(a.Enabled);
            Assert.True(a.UploadNow);
            Assert.Equal(2, a.RetryCount);
            Assert.Equal(first.NextRunTime, a.NextRunTime);
            Assert.Equal(first.LastRunTime, a.LastRunTime);
            Assert.Equal("Delimited Text File", a.DataSourceName);
            var b = read.UploadItems.Single(x => x.Id == second.Id);
            Assert.Equal("Running", b.Status);
            Assert.False(b.Enabled);
            Assert.Null(b.LastRunTime);
            Assert.Equal("BelveRel (Global)", b.ProductType);
            Assert.Equal("Custom SQL Query", b.SqlQueryName);
        }

        [Fact]
        public void A_save_into_a_missing_folder_fails_instead_of_retrying()
        {
            Exception failure = null;
            // The save runs on its own thread so that, if it looped instead of throwing, the test
            // would fail after ten seconds rather than hang. Abort then ends that thread.
            var save = new System.Threading.Thread(() => failure = Record.Exception(() => new Uploads().Serialize(Path.Combine("NoSuchFolder", "Uploads.xml"))));
            save.Start();
            bool finished = save.Join(TimeSpan.FromSeconds(10));
            if (!finished)
                save.Abort();

            Assert.True(finished);
            // Assert.IsType requires this exact type and does not accept a subclass.
            Assert.IsType<DirectoryNotFoundException>(failure);
        }

        [Fact]
        public void A_missing_uploads_file_gives_an_empty_list()
        {
            var uploads = new Uploads();
            // A stale item is put in first, so the empty result shows that a missing file clears
            // the list rather than leaving it untouched.
            uploads.UploadItems.AddToList(new UploadItem());
            uploads.Deserialize("NoSuchUploads.xml");
            Assert.Empty(uploads.UploadItems);
        }

        [Fact]
        public void Upload_history_is_read_back_newest_first_and_filtered_by_upload_id()
        {
            var id = Guid.NewGuid();
            var history = new UploadHistory { UploadHistoryItems = new SafeObservable<UploadHistoryItem>() };
            // CompletedOn rises from Old to New to Other, and Other has its own UploadId. The
            // expected orders below are therefore the reverse of insertion, and Other drops out of
            // the filtered read.
            history.UploadHistoryItems.Add(new UploadHistoryItem { Name = "Old", UploadId = id, CompletedOn = new DateTime(2026, 11, 1, 8, 0, 0), DataSourceName = "ODBC", ErrorMessage = "", StackTrace = "", Result = "Success", CompletedUploadId = "17", ProductType = "Connect 5", UploadType = "Contacts" });
            history.UploadHistoryItems.Add(new UploadHistoryItem { Name = "New", UploadId = id, CompletedOn = new DateTime(2026, 12, 1, 8, 0, 0), DataSourceName = "ODBC", ErrorMessage = "Timeout", StackTrace = "at x", Result = "Failed", CompletedUploadId = "", ProductType = "Connect 5", UploadType = "Contacts" });
            history.UploadHistoryItems.Add(new UploadHistoryItem { Name = "Other", UploadId = Guid.NewGuid(), CompletedOn = new DateTime(2026, 12, 2, 8, 0, 0), DataSourceName = "ODBC", ErrorMessage = "", StackTrace = "", Result = "Success", CompletedUploadId = "", ProductType = "DordeDex", UploadType = "Contacts" });
            // Keep moves the real history file aside, so the parameterless Serialize and
            // Deserialize work on this list alone, and it puts the file back on dispose.
            using (DataFolder.Keep("UploadHistory.xml"))
            {
                history.Serialize();

                var all = new UploadHistory();
                all.Deserialize();
                Assert.Equal(new[] { "Other", "New", "Old" }, all.UploadHistoryItems.Select(x => x.Name).ToArray());

                var one = new UploadHistory();
                // Deserialize with an id keeps only that upload's entries, still newest first, so
                // index 0 is New with its error message and index 1 is Old.
                one.Deserialize(id);
                Assert.Equal(new[] { "New", "Old" }, one.UploadHistoryItems.Select(x => x.Name).ToArray());
                Assert.Equal("Timeout", one.UploadHistoryItems[0].ErrorMessage);
                Assert.Equal("17", one.UploadHistoryItems[1].CompletedUploadId);
                Assert.Equal(id, one.UploadHistoryItems[1].UploadId);
            }
        }

        [Fact]
        public void A_full_upload_is_written_with_its_headers_and_read_back_by_id()
        {
            var upload = new Upload { Name = "Students", ProductType = "Connect 5", UploadType = "Contacts", Username = "admin", Password = "secret", StartDate = new DateTime(2026, 12, 1), StartTime = new DateTime(2026, 12, 1, 14, 30, 0), ContainsHeaderRow = true };
            upload.DataSourceProperties["Name"] = "Delimited Text File";
            upload.DataSourceProperties["FileName"] = "/tmp/students.csv";
            upload.Contacts.ContactType = ContactTypeEnum.Student;
            upload.Contacts.PreserveData = true;
            upload.Contacts.RemoveByRefreshStaff = true;
            upload.Contacts.RemoveByRefreshProspect = true;
            upload.Schedule.NWeeks = 2;
            upload.Schedule.Monday = true;
            upload.Schedule.Friday = true;
            upload.Headers.Add(new HeaderItem("first name", 0, new[] { "FIRST NAME", "LAST NAME" }));
            upload.Headers.Add(new HeaderItem("last name", 1, new[] { "FIRST NAME", "LAST NAME" }));

            // Serialize writes the upload to a file named by its Id in the data folder, which the
            // next line rebuilds in order to read the raw XML.
            upload.Serialize();
            var file = Path.Combine(DataFolder.Path, upload.Id + ".xml");
            // Each Header element is flattened to Position=Name, checking the attributes in the
            // file itself and not only what Deserialize makes of them.
            var headers = System.Xml.Linq.XDocument.Load(file).Descendants("Header").Select(x => (string)x.Attribute("Position") + "=" + (string)x.Attribute("Name")).ToArray();
            var read = new Upload();
            read.Deserialize(upload.Id);
            File.Delete(file);

            // The written names are the upper-case entries of the list, not the lower-case first
            // arguments.
            Assert.Equal(new[] { "0=FIRST NAME", "1=LAST NAME" }, headers);
            Assert.Equal(upload.Id, read.Id);
            Assert.Equal("Students", read.Name);
            Assert.Equal("Connect 5", read.ProductType);
            Assert.Equal("secret", read.Password);
            Assert.Equal(upload.StartTime, read.StartTime);
            Assert.Equal("/tmp/students.csv", read.DataSourceProperties["FileName"]);
            Assert.Equal(ContactTypeEnum.Student, read.Contacts.ContactType);
            Assert.True(read.Contacts.PreserveData);
            Assert.True(read.Contacts.RemoveByRefreshStaff && read.Contacts.RemoveByRefreshProspect);
            // RemoveByRefreshStudent and Sunday were never set, and they must read back false
            // beside their set neighbours.
            Assert.False(read.Contacts.RemoveByRefreshStudent);
            Assert.Equal(2, read.Schedule.NWeeks);
            Assert.True(read.Schedule.Monday && read.Schedule.Friday);
            Assert.False(read.Schedule.Sunday);
            Assert.True(read.ContainsHeaderRow);
            // Loading the data source properties must not mark them as changed.
            Assert.False(read.DataSourcePropertiesChanged);
        }

        [Fact]
        public void An_auto_notification_upload_keeps_its_notification_settings()
        {
            var upload = new Upload { Name = "Closing", ProductType = "Connect 5", UploadType = "Auto Notification" };
            upload.AutoNotification.TemplateName = "Snow day";
            upload.AutoNotification.ContactType = ContactTypeEnum.Staff;
            // The enum's second declared value is taken by index, so the round trip carries a
            // value other than the first.
            upload.AutoNotification.TimeZoneID = (ConnectTimeZoneEnum)Enum.GetValues(typeof(ConnectTimeZoneEnum)).GetValue(1);
            upload.AutoNotification.TimeToSend = "06:00";

            upload.Serialize();
            var read = new Upload();
            read.Deserialize(upload.Id);
            DataFolder.Delete(upload.Id + ".xml");

            Assert.Equal("Snow day", read.AutoNotification.TemplateName);
            Assert.Equal(ContactTypeEnum.Staff, read.AutoNotification.ContactType);
            Assert.Equal(upload.AutoNotification.TimeZoneID, read.AutoNotification.TimeZoneID);
            Assert.Equal("06:00", read.AutoNotification.TimeToSend);
        }
    }
}
