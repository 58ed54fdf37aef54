using System;
using System.Collections.Generic;
using System.IO;

namespace DataWizardNG.Tests
{
    /// <summary>
    /// The shared data folder the Serializer reads and writes. The program's service makes it;
    /// the tests make it here, and Keep puts the program's own files back after a test.
    /// </summary>
    internal sealed class DataFolder : IDisposable
    {
        private readonly Dictionary<string, byte[]> kept = new Dictionary<string, byte[]>();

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

        /// <summary>
        /// Moves the named files aside, so the test starts without them, until disposed.
        /// </summary>
        public static DataFolder Keep(params string[] fileNames)
        {
            var folder = new DataFolder();
            foreach (var name in fileNames)
            {
                var file = System.IO.Path.Combine(Path, name);
                folder.kept[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
                File.Delete(file);
            }

            return folder;
        }

        public void Dispose()
        {
            foreach (var pair in kept)
            {
                if (pair.Value == null)
                    File.Delete(pair.Key);
                else
                    File.WriteAllBytes(pair.Key, pair.Value);
            }
        }
    }
}
