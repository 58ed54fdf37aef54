/*
 * Reads a delimited text file into rows of strings for an upload and caches the last result in the
 * instance, keyed by file path and delimiter. The view model it creates and GetData share the
 * upload's DataSourceProperties, which supply the path, the delimiter name and a custom delimiter
 * value. GetData returns the cache while the key matches and otherwise re-reads the whole file;
 * ClearCachedData forces the next call to re-read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using LumenWorks.Framework.IO.Csv;

using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Plugins.Source.Generic.TextFile
{
    public class SourcePlugin : ISourcePlugin
    {
        public SourcePlugin() { }

        private string filepath = string.Empty;
        private string delimiter = string.Empty;
        private bool backup = true;
        private bool delete = true;
        private FrameworkElement view;
        private DataSourceViewModel viewModel;
        private IList<IList<string>> data;

        #region ISource Members

        public Guid Id
        {
            get { return Guid.Parse("E40D6B3C-AAAA-46F3-AD2D-23BFCA1ED742"); }
        }

        public string Name
        {
            get { return "Text File"; }
        }

        public string DisplayName
        {
            get { return "Delimited Text File"; }
        }

        /// <summary>
        /// A new view model is made only together with a new view. ViewModel therefore returns null
        /// until this method has been called once, and after that it returns the model bound to the
        /// current view.
        /// </summary>
        public FrameworkElement GetDataSourceView(IUpload upload, bool newView)
        {
            if (view == null || newView)
            {
                viewModel = new DataSourceViewModel(upload);
                view = new DataSourceView();
                view.DataContext = viewModel;
            }

            return view;
        }

        public UploadWizardPageViewModelBase ViewModel
        {
            get { return viewModel; }
        }

        public void TestConnection(IUpload upload)
        {
            throw new NotImplementedException();
        }

        public IList<IList<string>> GetData(IUpload upload)
        {
            return OpenFileAndRetrieveData(upload);
        }

        /// <summary>
        /// Dropping the rows makes the cache check fail on the next GetData, even when the path and
        /// delimiter are unchanged.
        /// </summary>
        public void ClearCachedData()
        {
            data = null;
        }

        #endregion // ISource Members

        #region private methods

        /// <summary>
        /// Rows are cached per file path and delimiter character, so OtherDelimiterValue is part
        /// of that key.
        /// </summary>
        private IList<IList<string>> OpenFileAndRetrieveData(IUpload upload)
        {
            //First check to see whether any data source properties have changed
            if (data != null && filepath == upload.DataSourceProperties["FilePath"]
                && delimiter == GetDelimiter(upload))
            {
                // A cache hit tells the upload that its source settings did not change, undoing
                // the mark that IsValid sets before reading.
                upload.DataSourcePropertiesChanged = false;
                return data;
            }

            // Rows are re-read when the cache is empty or the path or delimiter changed.
            if (upload.DataSourceProperties.Keys.Contains("FilePath")
                && !string.IsNullOrEmpty(upload.DataSourceProperties["FilePath"]))
            {
                List<IList<string>> rows = new List<IList<string>>();

                // A missing file caches nothing, so a later call reads it once it is there.
                if (!File.Exists(upload.DataSourceProperties["FilePath"]))
                {
                    return null;
                }

                // Convert.ToChar needs a string of exactly one character, so an Other delimiter
                // that is empty or longer than one character throws here. The reader treats the
                // first line as data, not headers: for example, a|b with Other and | gives one
                // row, a and b.
                using (CsvReader csv = new CsvReader(new StreamReader(upload.DataSourceProperties["FilePath"]), false, Convert.ToChar(GetDelimiter(upload))))
                {
                    // Each row is read up to the field count the reader reports, so every stored
                    // row has that many entries.
                    int fieldCount = csv.FieldCount;

                    while (csv.ReadNextRecord())
                    {
                        List<string> rData = new List<string>();
                        for (int i = 0; i < fieldCount; i++)
                        {
                            rData.Add(csv[i].ToString());
                        }

                        rows.Add(rData);
                    }
                }

                // The rows and the cache key are stored only after a complete read, so a failed
                // read caches nothing.
                data = rows;
                filepath = upload.DataSourceProperties["FilePath"];
                delimiter = GetDelimiter(upload);
                backup = Boolean.Parse(upload.DataSourceProperties["BackupFile"]);
                delete = Boolean.Parse(upload.DataSourceProperties["DeleteFile"]);

                return data;
            }

            // Without a path, the current cache is returned unchanged, which is null if nothing
            // has been read yet.
            return data;
        }

        /// <summary>
        /// Maps the stored delimiter name to its character string, and any other name, including an
        /// unset one, falls back to a comma. For example, Delimiter Other with OtherDelimiterValue
        /// ; returns ;.
        /// </summary>
        private string GetDelimiter(IUpload upload)
        {
            if (upload.DataSourceProperties["Delimiter"] == "Comma")
            {
                return ",";
            }
            else if (upload.DataSourceProperties["Delimiter"] == "Tab")
            {
                return "\t";
            }
            else if (upload.DataSourceProperties["Delimiter"] == "Other")
            {
                return upload.DataSourceProperties["OtherDelimiterValue"];
            }

            return ",";
        }

        #endregion // private methods
    }
}
