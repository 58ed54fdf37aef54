/*
 * Backs the data-source wizard page of a delimited text file upload, keeping every setting as a
 * string in the upload's DataSourceProperties dictionary rather than in fields. The constructor
 * seeds the keys that the properties index, so the getters and setters can use the indexer without
 * checks. The delimiter choice is exposed in two ways: as three boolean properties, and as a
 * lazily built list of option view models whose selection writes back to the same Delimiter key.
 * IsValid checks the path, then asks a source plugin looked up by name to read the file. The
 * IDataErrorInfo indexer reports a missing path only while that check runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;

namespace DataWizardNG.Plugins.Source.Generic.TextFile
{
    public class DataSourceViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        public event EventHandler HeadersChanged;
        
        /// <summary>
        /// Only missing keys are added, so values already held by an upload that is being edited
        /// are kept. The two flags are seeded in bool's string form, which the BackupFile and
        /// DeleteFile getters compare against and their setters parse.
        /// </summary>
        public DataSourceViewModel(IUpload upload): base(upload)
        {
            if (!upload.DataSourceProperties.Keys.Contains("FilePath"))
            {
                upload.DataSourceProperties.Add("FilePath", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("Delimiter"))
            {
                upload.DataSourceProperties.Add("Delimiter", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("OtherDelimiterValue"))
            {
                upload.DataSourceProperties.Add("OtherDelimiterValue", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("BackupFile"))
            {
                upload.DataSourceProperties.Add("BackupFile", false.ToString());
            }
            if (!upload.DataSourceProperties.Keys.Contains("DeleteFile"))
            {
                upload.DataSourceProperties.Add("DeleteFile", false.ToString());
            }
        }

        #region IDataErrorInfo interface implementation

        /// <summary>
        /// No object-level error is reported; validation is per property, through the indexer
        /// below.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion // IDataErrorInfo interface implementation

        public string FilePath
        {
            get
            {
                return Upload.DataSourceProperties["FilePath"];
            }
            set
            {
                // PropertyChanged is raised only on a real change, so a binding writing back the
                // same value raises nothing.
                if (value != Upload.DataSourceProperties["FilePath"])
                {
                    Upload.DataSourceProperties["FilePath"] = value;

                    OnPropertyChanged("FilePath");
                }
            }
        }

        public bool BackupFile
        {
            get
            {
                // The getter compares with true.ToString() rather than parsing, so any stored text
                // other than that form reads as false.
                return (Upload.DataSourceProperties["BackupFile"] == true.ToString());
            }
            set
            {
                if (value != bool.Parse(Upload.DataSourceProperties["BackupFile"]))
                {
                    Upload.DataSourceProperties["BackupFile"] = value.ToString();

                    OnPropertyChanged("BackupFile");
                }
            }
        }

        public bool DeleteFile
        {
            get
            {
                return (Upload.DataSourceProperties["DeleteFile"] == true.ToString());
            }
            set
            {
                if (value != bool.Parse(Upload.DataSourceProperties["DeleteFile"]))
                {
                    Upload.DataSourceProperties["DeleteFile"] = value.ToString();

                    OnPropertyChanged("DeleteFile");
                }
            }
        }

        public bool CommaDelimiter
        {
            get
            {
                return (Upload.DataSourceProperties["Delimiter"] == DelimiterTypeEnum.Comma.ToString());
            }
            set
            {
                // The setter compares the requested value with the current state and, on any
                // difference, stores the Comma name. Only CommaDelimiter is notified, so bindings
                // to TabDelimiter and OtherDelimiter are not refreshed by this change.
                if (this.CommaDelimiter != value)
                {
                    Upload.DataSourceProperties["Delimiter"] = DelimiterTypeEnum.Comma.ToString();

                    OnPropertyChanged("CommaDelimiter");
                }
            }
        }

        public bool TabDelimiter
        {
            get
            {
                return (Upload.DataSourceProperties["Delimiter"] == DelimiterTypeEnum.Tab.ToString());
            }
            set
            {
                if (this.TabDelimiter != value)
                {
                    Upload.DataSourceProperties["Delimiter"] = DelimiterTypeEnum.Tab.ToString();

                    OnPropertyChanged("TabDelimiter");
                }
            }
        }

        public bool OtherDelimiter
        {
            get
            {
                return (Upload.DataSourceProperties["Delimiter"] == DelimiterTypeEnum.Other.ToString());
            }
            set
            {
                if (this.OtherDelimiter != value)
                {
                    Upload.DataSourceProperties["Delimiter"] = DelimiterTypeEnum.Other.ToString();

                    OnPropertyChanged("OtherDelimiter");
                }
            }
        }

        public string OtherDelimiterValue
        {
            get
            {
                return (Upload.DataSourceProperties["OtherDelimiterValue"]);
            }
            set
            {
                if (value != Upload.DataSourceProperties["OtherDelimiterValue"])
                {
                    Upload.DataSourceProperties["OtherDelimiterValue"] = value;

                    OnPropertyChanged("OtherDelimiterValue");
                }
            }
        }

        /// <summary>
        /// The list is built on first read and then reused, so the preselected option reflects
        /// Delimiter only as it was at that moment. Later choices flow back through option events,
        /// but nothing here updates the options when Delimiter changes.
        /// </summary>
        public ReadOnlyCollection<OptionViewModel<DelimiterTypeEnum>> AvailableDelimiterTypes
        {
            get
            {
                if (availableDelimiterTypes == null)
                {
                    CreateAvailableDelimiterTypes();
                }

                return availableDelimiterTypes;
            }
        }

        private void CreateAvailableDelimiterTypes()
        {
            List<OptionViewModel<DelimiterTypeEnum>> delimiterTypes = new List<OptionViewModel<DelimiterTypeEnum>>();

            delimiterTypes.Add(new OptionViewModel<DelimiterTypeEnum>("Comma", DelimiterTypeEnum.Comma));
            delimiterTypes.Add(new OptionViewModel<DelimiterTypeEnum>("Tab", DelimiterTypeEnum.Tab));
            delimiterTypes.Add(new OptionViewModel<DelimiterTypeEnum>("Other", DelimiterTypeEnum.Other));

            DelimiterTypeEnum selectedType;
            // If the stored Delimiter is not a DelimiterTypeEnum name, no option starts selected.
            bool hasSelectedType = Enum.TryParse(Upload.DataSourceProperties["Delimiter"], out selectedType);

            foreach (OptionViewModel<DelimiterTypeEnum> type in delimiterTypes)
            {
                if (hasSelectedType && type.GetValue() == selectedType)
                {
                    type.IsSelected = true;
                }

                // Each option is subscribed, so choosing it in the view writes back to the
                // Delimiter key.
                type.PropertyChanged += OnPropertyTypeOptionPropertyChanged;
            }

            // The sort uses the options' own default comparison, so the list order need not be
            // Comma, Tab, Other.
            delimiterTypes.Sort();

            availableDelimiterTypes = new ReadOnlyCollection<OptionViewModel<DelimiterTypeEnum>>(delimiterTypes);
        }

        /// <summary>
        /// The handler reacts to any property change on an option but writes only when that option
        /// is selected. A deselection leaves Delimiter as it is, and the boolean delimiter
        /// properties are not notified.
        /// </summary>
        private void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<DelimiterTypeEnum>)
            {
                OptionViewModel<DelimiterTypeEnum> optionViewModel = sender as OptionViewModel<DelimiterTypeEnum>;

                if (optionViewModel.IsSelected)
                {
                    Upload.DataSourceProperties["Delimiter"] = optionViewModel.GetValue().ToString();
                }
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Data Source";
            }
        }

        /// <summary>
        /// Sets processingErrors while it runs so the indexer can flag FilePath. With an empty path
        /// it raises FilePath's PropertyChanged, so a bound view re-queries the indexer while the
        /// flag is set and shows Required., and the method returns false. With a path to a missing
        /// file it disables the tab and throws with code 90100, leaving processingErrors set. With
        /// an existing file it marks the properties changed and has the plugin read the file,
        /// discarding the rows; a SourcePlugin whose cache still matches clears that mark again.
        /// </summary>
        public override bool IsValid()
        {
            bool filePathMissing = false;

            processingErrors = true;

            if (string.IsNullOrEmpty(FilePath))
            {
                filePathMissing = true;
                OnPropertyChanged("FilePath");
            }
            else
            {
                if (!File.Exists(Upload.DataSourceProperties["FilePath"]))
                {
                    IsTabEnabled = false;

                    OnPropertyChanged("IsTabEnabled");

                    throw new Exception("[" + ErrorCodeFileNotFound + "] File not found.  Please select another file.");
                }
                else
                {
                    Upload.DataSourcePropertiesChanged = true;

                    // A read error from the plugin, such as a delimiter that is not a single
                    // character, propagates out of IsValid with processingErrors still set.
                    PluginManager.GetSourcePluginByName("Delimited Text File").GetData(Upload);
                }
            }

            processingErrors = false;

            return !filePathMissing;
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns null, meaning no error, for every column except FilePath, and for FilePath it
        /// returns an error only while the flag is set and the path is empty.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string msg = null;

                // return an error string if the field is empty
                if (columnName == "FilePath" && string.IsNullOrEmpty(FilePath) && processingErrors)
                {
                    msg = "Required.";
                }

                return msg;
            }
        }

        #endregion // IDataErrorInfo Members

        const string ErrorCodeFileNotFound = "90100";

        private ReadOnlyCollection<OptionViewModel<DelimiterTypeEnum>> availableDelimiterTypes;

        /// <summary>
        /// Set during IsValid, and left set if IsValid threw. It gates the Required. message so
        /// that an untouched page shows no error.
        /// </summary>
        private bool processingErrors;
    }
}
