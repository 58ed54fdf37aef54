/*
 * Stand-in for the WinSCP .NET library, which no package registry here serves. It holds only the
 * members the ConnectTeacher target calls. No SFTP server is contacted: the host name is kept and
 * not used, and PutFiles copies the file into the local folder that the program's setting
 * "WinSCPLocalFolder" names, under the remote file name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace WinSCP
{
    public enum Protocol
    {
        Sftp
    }

    public enum TransferMode
    {
        Binary
    }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SshHostKey { get; set; }
    }

    public class TransferOptions
    {
        public TransferMode TransferMode { get; set; }
    }

    public class TransferOperationResult
    {
        private readonly List<Exception> failures = new List<Exception>();

        public IList<Exception> Failures
        {
            get { return failures; }
        }

        /// <summary>
        /// Throws the first failure, if any file failed to transfer.
        /// </summary>
        public void Check()
        {
            if (failures.Count > 0)
                throw new InvalidOperationException("The transfer failed: " + failures[0].Message, failures[0]);
        }
    }

    public class Session : IDisposable
    {
        private string folder;

        public void Open(SessionOptions sessionOptions)
        {
            folder = ConfigurationManager.AppSettings["WinSCPLocalFolder"];
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("The setting WinSCPLocalFolder names no folder to put files in.");

            if (string.IsNullOrEmpty(sessionOptions.UserName))
                throw new InvalidOperationException("Authentication failed: no user name.");

            Directory.CreateDirectory(folder);
        }

        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove, TransferOptions options)
        {
            if (folder == null)
                throw new InvalidOperationException("The session is not open.");

            var result = new TransferOperationResult();
            try
            {
                File.Copy(localPath, Path.Combine(folder, Path.GetFileName(remotePath)), true);
                if (remove)
                    File.Delete(localPath);
            }
            catch (Exception ex)
            {
                result.Failures.Add(ex);
            }

            return result;
        }

        public void Dispose()
        {
            folder = null;
        }
    }
}
