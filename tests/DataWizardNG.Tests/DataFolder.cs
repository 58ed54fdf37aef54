using System;
using System.IO;

namespace DataWizardNG.Tests
{
    /// <summary>
    /// The shared data folder the Serializer reads and writes. The program's installer makes it;
    /// the tests make it here and remove the files they leave.
    /// </summary>
    internal static class DataFolder
    {
        public static string Path
        {
            get
            {
                var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Delete(string fileName)
        {
            File.Delete(System.IO.Path.Combine(Path, fileName));
        }
    }
}
