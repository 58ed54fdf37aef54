using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using WinSCP;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugins.Api.Interfaces;

namespace DataWizardNG.Plugins.Target.ConnectTeacher
{
    public class TargetPlugin : ITargetPlugin
    {
        private IList<string> headers;
        private IList<string> uploadTypes;

        public Guid Id
        {
            // The id is fixed, so the host sees the same plugin identity on every run.
            get { return Guid.Parse("141BEF86-33D4-4912-A58D-6DB346F3495D"); }
        }

        private string uploadType = string.Empty;

        public TargetPlugin()
        {
            this.CreateUploadTypes();
        }

        public string Name
        {
            get { return "Connect for Teachers"; }
        }

        public string DisplayName
        {
            get { return "Connect for Teachers"; }
        }

        #region ITargetPlugin Members

        public IList<string> GetHeaders(IUpload upload)
        {
            if (upload == null)
            {
                throw new ArgumentNullException("upload", "The upload argument cannot be null.");
            }
            // Headers are rebuilt whenever the requested type differs from the stored uploadType
            // field.
            if (this.uploadType != upload.UploadType)
            {
                this.CreateHeaders(upload.UploadType);
            }
            return this.headers;
        }

        public IList<string> GetRequiredHeaders(IUpload upload)
        {
            // No column is mandatory for any upload type.
            return new List<string>();
        }

        /// <summary>
        /// Gets the upload types for this plugin.
        /// </summary>
        public IList<string> UploadTypes
        {
            get { return this.uploadTypes; }
        }

        public string Transfer(IUpload upload, IList<IList<string>> data)
        {
            if (upload == null)
            {
                throw new ArgumentNullException("upload", "The upload argument cannot be null.");
            }

            // Setup session options
            SessionOptions sessionOptions = new SessionOptions
            {
                Protocol = Protocol.Sftp,
                HostName = "sftp.upload.example",
                UserName = upload.Username,
                Password = upload.Password,
                SshHostKey = "ssh-rsa 2048 d1:f1:cd:24:59:4a:2f:3b:88:fc:23:b4:dc:0a:f9:8f"
            };

            // Disposing the session closes the connection even when opening or the transfer
            // throws.
            using (Session session = new Session())
            {
                // Connect
                session.Open(sessionOptions);

                // Upload files
                TransferOptions transferOptions = new TransferOptions();
                // Binary mode sends the file byte for byte, with no line-ending conversion.
                transferOptions.TransferMode = TransferMode.Binary;

                TransferOperationResult transferResult;
                // The local file is fully written before the transfer starts. Passing false keeps
                // it on disk after upload, and the remote path is the bare file name for the
                // upload type.
                transferResult = session.PutFiles(this.CreateFile(upload, data), this.GetFileName(upload), false, transferOptions);
                // Throw on any error
                transferResult.Check();
            }

            // An empty string is returned on success, because failures surface as exceptions from
            // Check.
            return string.Empty;
        }

        public FrameworkElement GetResultsView(string importId, IUpload upload)
        {
            // This target offers no results view.
            throw new NotSupportedException();
        }

        #endregion

        private String CreateFile(IUpload upload, IList<IList<string>> data)
        {
            // The local copy sits under the shared application data folder and has the same name
            // as the remote file. Each upload type therefore overwrites its own previous local
            // file.
            string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", GetFileName(upload));
            bool tryAgain = true;
            while (tryAgain)
            {
                try
                {
                    // Deleting first means every upload starts from a fresh file; File.Delete does
                    // nothing when the file is absent.
                    File.Delete(fileName);
                    using (var file = new StreamWriter(fileName))
                    {
                        foreach (IList<string> row in data)
                        {
                            // Each row becomes one pipe-separated line, and values are written as
                            // given. A value containing "|" would add an extra column.
                            file.WriteLine(string.Join("|", row));
                        }
                        file.Flush();
                        file.Close();
                    }
                }
                catch (Exception e)
                {
                    // Only a sharing violation, recognised by its message text, restarts the
                    // delete-and-write loop; any other failure is rethrown to the caller.
                    if (e.Message.Contains("another process"))
                    {
                        tryAgain = true;
                        continue;
                    }
                    throw;
                }
                tryAgain = false;
            }
            return fileName;
        }

        /// <summary>
        /// Maps each upload type to its remote file name. An unrecognised type yields an empty
        /// name.
        /// </summary>
        private string GetFileName(IUpload upload)
        {
            string fileName = String.Empty;
            switch (upload.UploadType)
            {
                case "Student":
                    fileName = "sdata.txt";
                    break;
                case "Student/Period":
                    fileName = "spdata.txt";
                    break;
                case "Teacher":
                    fileName = "tdata.txt";
                    break;
                case "Altdata":
                    fileName = "altdata.txt";
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// An unrecognised type leaves an empty header list.
        /// </summary>
        private void CreateHeaders(string uploadType)
        {
            this.headers = new List<string>();
            switch (uploadType)
            {
                case "Student":
                    this.CreateStudentHeaders();
                    break;
                case "Student/Period":
                    this.CreatePeriodHeaders();
                    break;
                case "Teacher":
                    this.CreateTeacherHeaders();
                    break;
                case "Altdata":
                    this.CreateAltdataHeaders();
                    break;
            }
        }

        /// <summary>
        /// The leading "Ignore" column is shared by every record kind. The order of the adds is the
        /// column order expected in the file.
        /// </summary>
        private void CreateStudentHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("SCHOOLID");
            this.headers.Add("STUDENTID");
            this.headers.Add("PERMID");
            this.headers.Add("LNAME");
            this.headers.Add("FNAME");
            this.headers.Add("GENDER");
            this.headers.Add("GRADE");
            this.headers.Add("TRACK");
            this.headers.Add("PHONE");
            this.headers.Add("LANGUAGE");
            this.headers.Add("COUNSELOR");
            this.headers.Add("EMAIL");
            this.headers.Add("CUSTOM1");
            this.headers.Add("CUSTOM2");
            this.headers.Add("CUSTOM3");
            this.headers.Add("CUSTOM4");
            this.headers.Add("CUSTOM5");
            this.headers.Add("CUSTOM6");
            this.headers.Add("CUSTOM7");
            this.headers.Add("CUSTOM8");
            this.headers.Add("CUSTOM9");
            this.headers.Add("CUSTOM0");
        }

        private void CreatePeriodHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("SCHOOLID");
            this.headers.Add("STUDENTID");
            this.headers.Add("PERMID");
            this.headers.Add("PERIOD");
            this.headers.Add("TEACHERID");
            this.headers.Add("EMPLOYEEID");
            this.headers.Add("TERM");
            this.headers.Add("COURSEID");
            this.headers.Add("COURSENAME");
            this.headers.Add("SECTIONID");
        }

        private void CreateTeacherHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("SCHOOLID");
            this.headers.Add("TEACHERID");
            this.headers.Add("EMPLOYEEID");
            this.headers.Add("LNAME");
            this.headers.Add("FNAME");
            this.headers.Add("EMAIL");
            this.headers.Add("CUSTOM1");
            this.headers.Add("CUSTOM2");
            this.headers.Add("CUSTOM3");
            this.headers.Add("CUSTOM4");
            this.headers.Add("CUSTOM5");
            this.headers.Add("CUSTOM6");
            this.headers.Add("CUSTOM7");
            this.headers.Add("CUSTOM8");
            this.headers.Add("CUSTOM9");
            this.headers.Add("CUSTOM0");
        }

        private void CreateAltdataHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("SCHOOLID");
            this.headers.Add("STUDENTID");
            this.headers.Add("PERMID");
            this.headers.Add("CONTACTID");
            this.headers.Add("LNAME");
            this.headers.Add("FNAME");
            this.headers.Add("TYPE");
            this.headers.Add("RELATION");
            this.headers.Add("LANGUAGE");
            this.headers.Add("PHONE");
            this.headers.Add("PHONETYPE");
            this.headers.Add("PHONESEQUENCE");
            this.headers.Add("EMAIL");
            this.headers.Add("EMAIL2");
            this.headers.Add("PRIORITY");
            this.headers.Add("CUSTOM1");
            this.headers.Add("CUSTOM2");
            this.headers.Add("CUSTOM3");
            this.headers.Add("CUSTOM4");
            this.headers.Add("CUSTOM5");
            this.headers.Add("CUSTOM6");
            this.headers.Add("CUSTOM7");
            this.headers.Add("CUSTOM8");
            this.headers.Add("CUSTOM9");
            this.headers.Add("CUSTOM0");
        }

        /// <summary>
        /// Creates the upload types.
        /// </summary>
        private void CreateUploadTypes()
        {
            // These strings must match the case labels in GetFileName and CreateHeaders exactly,
            // including "Student/Period".
            this.uploadTypes = new List<string>();
            this.uploadTypes.Add("Student");
            this.uploadTypes.Add("Student/Period");
            this.uploadTypes.Add("Teacher");
            this.uploadTypes.Add("Altdata");
        }
    }
}
