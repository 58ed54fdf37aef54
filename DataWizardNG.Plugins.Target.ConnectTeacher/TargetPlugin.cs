/*
 * Supplies the upload types and column lists a host tool asks for, and sends an upload's rows to
 * an SFTP server as a pipe-separated text file. The constructor fills the list of four upload
 * types, and GetHeaders picks a column list by upload type through CreateHeaders. Transfer first
 * writes the rows to a local file through CreateFile, which names it with GetFileName for the same
 * upload type. It then uploads that file with the upload's username and password and has WinSCP
 * delete the local copy once the upload succeeds. An upload type outside the four gets an empty
 * column list and an empty file name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using DataWizardNG.Plugins.Api.Interfaces;
using DataWizardNG.Data.Configuration;
using Microsoft.Win32;
using WinSCP;

namespace DataWizardNG.Plugins.Target.ConnectTeacher
{
  public class TargetPlugin : ITargetPlugin
  {
    #region Class Fields and Constructors
    /// <summary>
    /// Column list last built by CreateHeaders. GetHeaders hands out this same object, and each
    /// rebuild replaces it with a new list instead of editing it.
    /// </summary>
    private IList<string> headers;
    private IList<string> uploadTypes;

    public Guid Id
    {
      get { return Guid.Parse("141BEF86-33D4-4912-A58D-6DB346F3495D"); }
    }

    /// <summary>
    /// GetHeaders compares this with the upload's type to decide whether to rebuild the headers,
    /// and stores the type it built them for. The first call always builds them.
    /// </summary>
    private string uploadType = string.Empty;

    public TargetPlugin()
    {
      CreateUploadTypes();
    }
    #endregion
    
    #region ITargetPlugin Implementation
    public string Name
    {
      get
      {
        return "Connect for Teachers";
      }
    }

    public string DisplayName 
    {
      get
      {
        return "Connect for Teachers";
      }
    }

    public IList<string> GetHeaders(IUpload upload)
    {
      if (upload == null)
      {
        throw new ArgumentNullException("upload", "The upload argument cannot be null.");
      }
      else
      {
        if (headers == null || this.uploadType != upload.UploadType)
        {
          CreateHeaders(upload.UploadType);
          this.uploadType = upload.UploadType;
        }
        return headers;
      }
    }

    public IList<string> GetRequiredHeaders(IUpload upload)
    {
      // No column is mandatory, so the host gets an empty list for every upload type.
      return new List<string>();
    }

    public IList<string> UploadTypes 
    {
      get
      {
        return this.uploadTypes;
      }
    }

    public string Transfer(IUpload upload, IList<IList<string>> data)
    {
      if (upload == null)
      {
        throw new ArgumentNullException("upload", "The upload argument cannot be null.");
      }
      else
      {
        // The credentials come from the upload itself. The pinned host key makes the session
        // refuse a server that presents a different key.
        SessionOptions sessionOptions = new SessionOptions
            {
                Protocol = Protocol.Sftp,
                HostName = "sftp.schoolnotify.example",
                UserName = upload.Username,
                Password = upload.Password,
                SshHostKey = "ssh-rsa 2048 d1:f1:cd:24:59:4a:2f:3b:88:fc:23:b4:dc:0a:f9:8f"
            };

        using (Session session = new Session())
        {
          session.Open(sessionOptions);

          TransferOptions transferOptions = new TransferOptions();
          // Binary mode sends the file byte for byte, so the written line endings reach the server
          // unchanged.
          transferOptions.TransferMode = TransferMode.Binary;

          TransferOperationResult transferResult;
          // CreateFile runs first and returns the local path. The remote path is the bare file
          // name, so it resolves against the session's current remote folder. The true argument
          // removes the local file after a successful upload.
          transferResult =
            session.PutFiles(CreateFile(upload, data), GetFileName(upload), true, transferOptions);

          // Check throws if any file failed to transfer, so Transfer returns only after a
          // successful upload.
          transferResult.Check();
        }

        // Success returns an empty string, and failures surface as exceptions.
        return string.Empty;
      }
    }

    public FrameworkElement GetResultsView(string importId, IUpload upload)
    {
      return null;
    }
    #endregion

    #region Helper Methods
    private string CreateFile(IUpload upload, IList<IList<string>> data)
    {
      bool writing = true;
      // The file goes under the machine-wide application data folder, for example
      // ...\Corvanta\Connect\Data Uploader\sdata.txt for a Student upload. If that folder does
      // not exist, the writer throws and the exception propagates.
      string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", this.GetFileName(upload));
      while (writing)
      {
        try
        {
          // Deleting first makes each run start from an empty file. File.Delete does nothing when
          // the file is absent.
          System.IO.File.Delete(path);
          using (StreamWriter sw = new StreamWriter(path))
          {
            foreach (IList<string> row in data)
            {
              // Each row becomes one line with its values joined by '|', so ["1","A","B"] gives
              // 1|A|B. Values that contain '|' are written as they are.
              sw.WriteLine(String.Join("|", row));
            }
            sw.Flush();
            sw.Close();
          }
        }
        catch (Exception ex)
        {
          // A message mentioning another process means the file is locked, so the delete-and-write
          // is tried again at once. Any other error is rethrown.
          if (ex.Message.Contains("another process"))
          {
            writing = true;
            continue;
          }
          else
            throw;
        }
        // This is reached only after a write completes, and it ends the loop.
        writing = false;
      }
      return path;
    }

    private string GetFileName(IUpload upload)
    {
      string fileName = string.Empty;
      // The upload type must match exactly, including case. Any other type leaves the name empty.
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

    private void CreateHeaders(string uploadType)
    {
      // For an unrecognised type, this empty list stays as the result.
      headers = new List<string>();
      switch (uploadType)
      {
        case "Student":
          CreateStudentHeaders();
          break;
        case "Student/Period":
          CreatePeriodHeaders();
          break;
        case "Teacher":
          CreateTeacherHeaders();
          break;
        case "Altdata":
          CreateAltdataHeaders();
          break;
      }
    }

    private void CreateStudentHeaders()
    {
      headers = new List<string>();
      // Every column list begins with an Ignore entry ahead of SCHOOLID.
      headers.Add("Ignore");
      headers.Add("SCHOOLID");
      headers.Add("STUDENTID");
      headers.Add("PERMID");
      headers.Add("LNAME");
      headers.Add("FNAME");
      headers.Add("GENDER");
      headers.Add("GRADE");
      headers.Add("TRACK");
      headers.Add("PHONE");
      headers.Add("LANGUAGE");
      headers.Add("COUNSELOR");
      headers.Add("EMAIL");
      headers.Add("CUSTOM1");
      headers.Add("CUSTOM2");
      headers.Add("CUSTOM3");
      headers.Add("CUSTOM4");
      headers.Add("CUSTOM5");
      headers.Add("CUSTOM6");
      headers.Add("CUSTOM7");
      headers.Add("CUSTOM8");
      headers.Add("CUSTOM9");
      headers.Add("CUSTOM0");
    }

    private void CreatePeriodHeaders()
    {
      headers = new List<string>();
      headers.Add("Ignore");
      headers.Add("SCHOOLID");
      headers.Add("STUDENTID");
      headers.Add("PERMID");
      headers.Add("PERIOD");
      headers.Add("TEACHERID");
      headers.Add("EMPLOYEEID");
      headers.Add("TERM");
      headers.Add("COURSEID");
      headers.Add("COURSENAME");
      headers.Add("SECTIONID");
    }

    private void CreateTeacherHeaders()
    {
      headers = new List<string>();
      headers.Add("Ignore");
      headers.Add("SCHOOLID");
      headers.Add("TEACHERID");
      headers.Add("EMPLOYEEID");
      headers.Add("LNAME");
      headers.Add("FNAME");
      headers.Add("EMAIL");
      headers.Add("CUSTOM1");
      headers.Add("CUSTOM2");
      headers.Add("CUSTOM3");
      headers.Add("CUSTOM4");
      headers.Add("CUSTOM5");
      headers.Add("CUSTOM6");
      headers.Add("CUSTOM7");
      headers.Add("CUSTOM8");
      headers.Add("CUSTOM9");
      headers.Add("CUSTOM0");
    }

    private void CreateAltdataHeaders()
    {
      headers = new List<string>();
      headers.Add("Ignore");
      headers.Add("SCHOOLID");
      headers.Add("STUDENTID");
      headers.Add("PERMID");
      headers.Add("CONTACTID");
      headers.Add("LNAME");
      headers.Add("FNAME");
      headers.Add("TYPE");
      headers.Add("RELATION");
      headers.Add("LANGUAGE");
      headers.Add("PHONE");
      headers.Add("PHONETYPE");
      headers.Add("PHONESEQUENCE");
      headers.Add("EMAIL");
      headers.Add("EMAIL2");
      headers.Add("PRIORITY");
      headers.Add("CUSTOM1");
      headers.Add("CUSTOM2");
      headers.Add("CUSTOM3");
      headers.Add("CUSTOM4");
      headers.Add("CUSTOM5");
      headers.Add("CUSTOM6");
      headers.Add("CUSTOM7");
      headers.Add("CUSTOM8");
      headers.Add("CUSTOM9");
      headers.Add("CUSTOM0");
    }

    private void CreateUploadTypes()
    {
      // These strings must match the cases in GetFileName and CreateHeaders, or that type gets no
      // file name and no columns.
      uploadTypes = new List<string>();
      uploadTypes.Add("Student");
      uploadTypes.Add("Student/Period");
      uploadTypes.Add("Teacher");
      uploadTypes.Add("Altdata");
    }
    #endregion
  }
}
