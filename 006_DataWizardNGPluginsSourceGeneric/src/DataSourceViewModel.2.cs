using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;

using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugin.Api.Interfaces.Command;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    /// <summary>
    /// View model for the ODBC data source page; every setting is read from and written to
    /// Upload.DataSourceProperties, so the page state survives a new view being built.
    /// </summary>
    public class DataSourceViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Sentinel stored in both Username and Password when Windows sign-in is chosen, so the
        /// required-field checks pass and the mode can be recovered from saved properties.
        /// </summary>
        private const string WindowsAuthFlag = "WindowsAuthentication!@#$%^&*()";

        private ReadOnlyCollection<OptionViewModel<string>> availableDSNs;
        private OptionViewModel<string> dsn;
        private SqlQuery sqlQuery;
        private RelayCommand resetCommand;

        private bool processingErrors;

        private bool windowsAuth;

        /// <summary>
        /// Seeds every key this class reads with an empty string, so later indexer reads on
        /// DataSourceProperties never hit a missing key.
        /// </summary>
        public DataSourceViewModel(IUpload upload)
            : base(upload)
        {
            if (!upload.DataSourceProperties.Keys.Contains("Username"))
            {
                upload.DataSourceProperties.Add("Username", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("Password"))
            {
                upload.DataSourceProperties.Add("Password", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("SqlQuery"))
            {
                upload.DataSourceProperties.Add("SqlQuery", string.Empty);
            }
            if (!upload.DataSourceProperties.Keys.Contains("SqlQueryName"))
            {
                upload.DataSourceProperties.Add("SqlQueryName", string.Empty);
            }

            if (!upload.DataSourceProperties.Keys.Contains("DsnName"))
            {
                upload.DataSourceProperties.Add("DsnName", string.Empty);
            }

            // Restores the saved DSN and query selection; if the saved name no longer matches an
            // entry, FirstOrDefault leaves the field null.
            if (upload.DataSourceProperties["DsnName"] != string.Empty)
            {
                dsn = AvailableDSNs
                        .Where(x => x.GetValue() == upload.DataSourceProperties["DsnName"])
                        .FirstOrDefault();
            }

            if (upload.DataSourceProperties["SqlQueryName"] != string.Empty)
            {
                sqlQuery = SqlQueries.QueryList
                        .Where(x => x.Name == upload.DataSourceProperties["SqlQueryName"])
                        .FirstOrDefault();
            }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        public bool WindowsAuthentication
        {
            // Sticky: once the username equals the sentinel this stays true until the setter
            // clears it, so a saved upload reopens in Windows sign-in mode.
            get
            {
                windowsAuth = windowsAuth || Username == WindowsAuthFlag;
                return windowsAuth;
            }
            set
            {
                windowsAuth = value;
                if (windowsAuth)
                {
                    Username = WindowsAuthFlag;
                    Password = WindowsAuthFlag;
                }
                else
                {
                    // Only the sentinel is wiped when switching back; credentials the user typed
                    // are kept.
                    Username = Username == WindowsAuthFlag ? string.Empty : Username;
                    Password = Password == WindowsAuthFlag ? string.Empty : Password;
                }

                // Username and Password setters raise only their label notifications, so the field
                // notifications are raised here for the bound text boxes.
                OnPropertyChanged("WindowsAuthentication");
                OnPropertyChanged("CredentialsVisibility");
                OnPropertyChanged("Username");
                OnPropertyChanged("Password");
            }
        }

        public Visibility CredentialsVisibility
        {
            get
            {
                if (WindowsAuthentication)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// IDataErrorInfo lookup; errors show only while processingErrors is set, which IsValid
        /// does for the span of its checks, so empty fields are not flagged before the user tries
        /// to move on.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "Dsn")
                {
                    if (Dsn == null && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                else if (columnName == "Username")
                {
                    if (String.IsNullOrEmpty(Username) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                else if (columnName == "Password")
                {
                    if (String.IsNullOrEmpty(Password) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                else if (columnName == "SqlQuery")
                {
                    if (string.IsNullOrEmpty(SqlQuery) && processingErrors)
                    {
                        result = "Required.";
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Restores the text of the selected saved query, discarding edits to SqlQuery.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    // Created once and reused so the binding keeps one command instance.
                    resetCommand = new RelayCommand(() =>
                        {
                            SqlQuery = Query.Query;
                            OnPropertyChanged("SqlQuery");
                        });
                }
                return resetCommand;
            }
        }

        #region User Interaction Properties

        public List<SqlQuery> Queries { get { return SqlQueries.QueryList; } }

        public SqlQuery Query
        {
            // Falls back to the first saved query when none was restored; this assumes QueryList
            // is not empty.
            get
            {
                if (sqlQuery == null)
                {
                    sqlQuery = Queries[0];
                }
                return sqlQuery;
            }
            set
            {
                // Choosing a saved query overwrites any edited SQL text and records the query name
                // for the next load.
                sqlQuery = value;
                SqlQuery = sqlQuery.Query;
                Upload.DataSourceProperties["SqlQueryName"] = sqlQuery.Name;
                OnPropertyChanged("SqlQuery");
                OnPropertyChanged("Query");
            }
        }

        public OptionViewModel<string> Dsn
        {
            get { return dsn; }
            set
            {
                // Same-value guard keeps reselection from rewriting the stored name; a null value
                // passed here would fail at GetValue.
                if (value == dsn)
                {
                    return;
                }
                dsn = value;
                OnPropertyChanged("DsnLabelVisible");

                Upload.DataSourceProperties["DsnName"] = value.GetValue();
            }
        }
        public Visibility DsnLabelVisible { get { return Dsn == null ? Visibility.Visible : Visibility.Hidden; } }

        public string Username
        {
            get { return Upload.DataSourceProperties["Username"]; }
            set
            {
                if (value == Upload.DataSourceProperties["Username"])
                {
                    return;
                }
                Upload.DataSourceProperties["Username"] = value; ;
                OnPropertyChanged("UsernameLabelVisible");
            }
        }

        /// <summary>
        /// The hint label hides in Windows mode too, since the fields are hidden and hold the
        /// sentinel.
        /// </summary>
        public Visibility UsernameLabelVisible { get { return Username != string.Empty || WindowsAuthentication  ? Visibility.Hidden : Visibility.Visible; } }

        public string Password
        {
            get { return Upload.DataSourceProperties["Password"]; }
            set
            {
                if (value == Upload.DataSourceProperties["Password"])
                {
                    return;
                }
                Upload.DataSourceProperties["Password"] = value; ;
                OnPropertyChanged("PasswordLabelVisible");
            }
        }

        public Visibility PasswordLabelVisible { get { return Password != string.Empty || WindowsAuthentication ? Visibility.Hidden : Visibility.Visible; } }

        public string SqlQuery
        {
            get { return Upload.DataSourceProperties["SqlQuery"]; }
            set
            {
                if (value == Upload.DataSourceProperties["SqlQuery"])
                {
                    return;
                }
                // SqlQuery raises its own change, unlike Username and Password, because
                // ResetCommand and Query rely on it refreshing the editor.
                Upload.DataSourceProperties["SqlQuery"] = value; ;
                OnPropertyChanged("SqlQuery");
                OnPropertyChanged("SqlQueryLabelVisible");
            }
        }

        public Visibility SqlQueryLabelVisible { get { return SqlQuery != string.Empty ? Visibility.Hidden : Visibility.Visible; } }

        public ReadOnlyCollection<OptionViewModel<string>> AvailableDSNs
        {
            get
            {
                if (availableDSNs == null)
                {
                    CreateAvailableDSNs();
                }
                return availableDSNs;
            }
        }

        /// <summary>
        /// Builds the DSN options once, marks the one matching the "Name" property as selected, and
        /// sorts them; sorting depends on OptionViewModel's own ordering.
        /// </summary>
        private void CreateAvailableDSNs()
        {
            var dsns = OdbcWrapper.GetOdbcList().Select(x => new OptionViewModel<string>(x, x)).ToList();
            foreach (OptionViewModel<string> dsnViewModel in dsns)
            {
                if (dsnViewModel.GetValue() == Upload.DataSourceProperties["Name"])
                {
                    dsnViewModel.IsSelected = true;
                }
                dsnViewModel.PropertyChanged += OnPropertyTypeOptionPropertyChanged;
            }
            dsns.Sort();
            availableDSNs = new ReadOnlyCollection<OptionViewModel<string>>(dsns);
        }

        /// <summary>
        /// Keeps the "Name" property in step with whichever option becomes selected.
        /// </summary>
        void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<string>)
            {
                OptionViewModel<string> option = sender as OptionViewModel<string>;
                if (option.IsSelected)
                {
                    Upload.DataSourceProperties["Name"] = option.GetValue();
                }
            }
        }
        #endregion

        public override string DisplayName { get { return "Data Source"; } }

        /// <summary>
        /// Raising PropertyChanged while processingErrors is true makes the bindings re-query the
        /// indexer and display "Required." on each empty field.
        /// </summary>
        public override bool IsValid()
        {
            bool hasError = false;
            processingErrors = true;
            if (String.IsNullOrEmpty(SqlQuery))
            {
                hasError = true;
                OnPropertyChanged("SqlQuery");
            }
            if (String.IsNullOrEmpty(Username))
            {
                hasError = true;
                OnPropertyChanged("Username");
            }
            if (String.IsNullOrEmpty(Password))
            {
                hasError = true;
                OnPropertyChanged("Password");
            }
            if (Dsn == null)
            {
                hasError = true;
                OnPropertyChanged("Dsn");
            }
            // Reset so errors vanish again as the user edits.
            processingErrors = false;

            try
            {
                if (!hasError)
                {
                    // Running the query here both validates the connection and fills the plug-in's
                    // cache before the wizard moves on.
                    PluginManager.GetSourcePluginByName("ODBC").GetData(Upload);
                }
            }
            catch (Exception exception)
            {
                // Keeps only the text after the last ']' so bracketed prefixes in ODBC messages
                // are dropped; with no ']' the index is -1 and the whole message is kept.
                int lastSquareBracket = exception.Message.LastIndexOf(']');
                IsTabEnabled = false;
                OnPropertyChanged("IsTabEnabled");
                throw new ApplicationException(exception.Message.Substring(lastSquareBracket + 1));
            }
            return !hasError;
        }
    }
}
