/*
 * Backs the data-source form: every input reads and writes the upload's DataSourceProperties
 * dictionary directly, so the view model keeps no copy of credentials or query text. The
 * constructor makes sure the keys it reads exist and restores the chosen DSN and saved query from
 * their stored names. Grey hint labels laid over the inputs are shown or hidden through the
 * *LabelVisible properties as fields fill. IsValid flags empty required fields through
 * IDataErrorInfo, then asks the ODBC source plug-in to run the query, so a failing connection or
 * query comes out of validation as an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugin.Api.Interfaces.Command;
using System.Windows.Input;
using System.Windows;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    public class DataSourceViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        #region ***** Ctor *****

        public DataSourceViewModel(IUpload upload)
            : base(upload)
        {
            // Each key is added with an empty string when absent, so the getters below can index
            // the dictionary without a missing-key failure.
            if (!upload.DataSourceProperties.Keys.Contains("Username"))
                upload.DataSourceProperties.Add("Username", string.Empty);

            if (!upload.DataSourceProperties.Keys.Contains("Password"))
                upload.DataSourceProperties.Add("Password", string.Empty);

            if (!upload.DataSourceProperties.Keys.Contains("SqlQuery"))
                upload.DataSourceProperties.Add("SqlQuery", string.Empty);

            if (!upload.DataSourceProperties.Keys.Contains("SqlQueryName"))
                upload.DataSourceProperties.Add("SqlQueryName", string.Empty);

            if (!upload.DataSourceProperties.Keys.Contains("DsnName"))
                upload.DataSourceProperties.Add("DsnName", string.Empty);


            // Fields are set directly rather than through the setters, so restoring writes nothing
            // back and raises no notifications; FirstOrDefault leaves the field null when the
            // stored name no longer matches any DSN or query. Reading AvailableDSNs here
            // enumerates the machine's ODBC sources.
            if (upload.DataSourceProperties["DsnName"] != string.Empty)
                dsn = AvailableDSNs.Where(x => x.GetValue() == upload.DataSourceProperties["DsnName"]).FirstOrDefault();

            if (upload.DataSourceProperties["SqlQueryName"] != string.Empty)
                sqlQuery = SqlQueries.QueryList.Where(x => x.Name == upload.DataSourceProperties["SqlQueryName"]).FirstOrDefault();
        }

        #endregion ***** Ctor *****


        #region ***** Private Vars *****

        /// <summary>
        /// Built on the first read of AvailableDSNs and kept for the life of this view model.
        /// </summary>
        private ReadOnlyCollection<OptionViewModel<string>> availableDSNs = null;
        private OptionViewModel<string> dsn;
        private SqlQuery sqlQuery;
        private RelayCommand resetCommand;
        /// <summary>
        /// True only while IsValid is raising change notifications; the indexer reports "Required."
        /// only then.
        /// </summary>
        private bool processingErrors = false;
        private bool windowsAuth = false;

        #endregion ***** Private Vars *****


        #region ***** Interface Elements *****

        /// <summary>
        /// No object-level error; errors are reported per property through the indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }

        public bool WindowsAuthentication
        {
            get
            {
                // Once Username holds the marker string, the flag turns on and stays on, so
                // reopening saved properties that used Windows sign-in shows the box checked.
                windowsAuth = windowsAuth || Username == "WindowsAuthentication!@#$%^&*()";
                return windowsAuth;
            }
            set
            {
                windowsAuth = value;
                if (windowsAuth)
                {
                    // Both credentials are set to the same fixed marker, so they are non-empty and
                    // pass the required-field checks in IsValid.
                    Username = "WindowsAuthentication!@#$%^&*()";
                    Password = "WindowsAuthentication!@#$%^&*()";
                }
                else
                {
                    // Turning the option off clears only values that still hold the marker;
                    // anything the user typed is kept.
                    Username = Username == "WindowsAuthentication!@#$%^&*()" ? string.Empty : Username;
                    Password = Password == "WindowsAuthentication!@#$%^&*()" ? string.Empty : Password;
                }
                // The Username and Password setters raise only their hint-label notifications, so
                // the bound fields and the credential row visibility are refreshed here.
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
                // Hidden rather than Collapsed, so the credential rows keep their space in the
                // layout.
                if (WindowsAuthentication)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Null means no error; every field passes unless IsValid is running, so
                // "Required." appears only during validation and clears when the binding
                // re-validates after the next edit.
                string result = null;

                if (columnName == "Dsn")
                {
                    if (Dsn == null && processingErrors)
                        result = "Required.";
                }
                else if (columnName == "Username")
                {
                    if ((string.IsNullOrEmpty(Username) == true) && processingErrors)
                        result = "Required.";
                }
                else if (columnName == "Password")
                {
                    if ((string.IsNullOrEmpty(Password) == true) && processingErrors)
                        result = "Required.";
                }
                else if (columnName == "SqlQuery")
                {
                    if ((string.IsNullOrEmpty(SqlQuery) == true) && processingErrors)
                        result = "Required.";
                }

                return result;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                // Created once and reused. The action replaces the edited SQL text with the text
                // of the selected saved query; the extra notification is raised even when the
                // setter found no change.
                if (resetCommand == null)
                    resetCommand = new RelayCommand(() =>
                    {
                        SqlQuery = Query.Query;
                        OnPropertyChanged("SqlQuery");
                    });

                return resetCommand;
            }
        }

        public List<SqlQuery> Queries { get { return SqlQueries.QueryList; } }


        public SqlQuery Query
        {
            get
            {
                // With no saved query chosen, the first entry of the list is the default.
                if (sqlQuery == null)
                    sqlQuery = Queries[0];

                return sqlQuery;
            }
            set
            {
                sqlQuery = value;
                // Choosing a query overwrites any edited SQL text with the saved text and records
                // its name for the constructor to restore later.
                SqlQuery = sqlQuery.Query;
                Upload.DataSourceProperties["SqlQueryName"] = sqlQuery.Name;
                OnPropertyChanged("SqlQuery");
                OnPropertyChanged("Query");
            }
        }

        public OptionViewModel<string> Dsn
        {
            get
            {
                return dsn;
            }
            set
            {
                // DsnLabelVisible is raised but not Dsn itself; the chosen option's value is what
                // is saved under DsnName.
                if (value != dsn)
                {
                    dsn = value;
                    OnPropertyChanged("DsnLabelVisible");
                    Upload.DataSourceProperties["DsnName"] = value.GetValue();
                }
            }
        }

        public Visibility DsnLabelVisible
        {
            get
            {
                if (Dsn == null)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public string Username
        {
            get
            {
                return Upload.DataSourceProperties["Username"];
            }
            set
            {
                // Writes go straight into the upload's properties; only the hint label is
                // notified.
                if (value != Upload.DataSourceProperties["Username"])
                {
                    Upload.DataSourceProperties["Username"] = value;
                    OnPropertyChanged("UsernameLabelVisible");
                }
            }
        }

        public Visibility UsernameLabelVisible
        {
            get
            {
                // The hint shows only for an empty field while credentials are visible.
                if (Username == string.Empty && !WindowsAuthentication)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public string Password
        {
            get
            {
                return Upload.DataSourceProperties["Password"];
            }
            set
            {
                if (value != Upload.DataSourceProperties["Password"])
                {
                    Upload.DataSourceProperties["Password"] = value;
                    OnPropertyChanged("PasswordLabelVisible");
                }
            }
        }

        public Visibility PasswordLabelVisible
        {
            get
            {
                if (Password == string.Empty && !WindowsAuthentication)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public string SqlQuery
        {
            get
            {
                return Upload.DataSourceProperties["SqlQuery"];
            }
            set
            {
                // Unlike Username and Password, this setter raises its own notification, so
                // changes made from code refresh the text box.
                if (value != Upload.DataSourceProperties["SqlQuery"])
                {
                    Upload.DataSourceProperties["SqlQuery"] = value;
                    OnPropertyChanged("SqlQuery");
                    OnPropertyChanged("SqlQueryLabelVisible");
                }
            }
        }

        public Visibility SqlQueryLabelVisible
        {
            get
            {
                if (SqlQuery == string.Empty)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public ReadOnlyCollection<OptionViewModel<string>> AvailableDSNs
        {
            get
            {
                // Built lazily on the first read and reused after that.
                if (availableDSNs == null)
                    CreateAvailableDSNs();

                return availableDSNs;
            }
        }

        private void CreateAvailableDSNs()
        {
            List<string> dsnList = OdbcWrapper.GetOdbcList();

            // Each DSN name becomes an option whose display text and value are the same string.
            List<OptionViewModel<string>> options =
               dsnList.Select(x => new OptionViewModel<string> (x, x)).ToList();

            foreach (var option in options)
            {
                // The option matching the stored "Name" property starts selected, and the handler
                // keeps that property in step with later selections; this key is separate from
                // DsnName, which the Dsn setter writes.
                if (option.GetValue() == Upload.DataSourceProperties["Name"])
                    option.IsSelected = true;

                option.PropertyChanged += OnPropertyTypeOptionPropertyChanged;
            }

            // Sorted after the loop with List.Sort, which uses the default comparer of the option
            // type.
            options.Sort();

            availableDSNs = new ReadOnlyCollection<OptionViewModel<string>>(options);
        }

        private void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OptionViewModel<string>)
            {
                OptionViewModel<string> option = sender as OptionViewModel<string>;
                // Only a selection is written back; deselecting an option leaves "Name" unchanged.
                if (option.IsSelected)
                    Upload.DataSourceProperties["Name"] = option.GetValue();
            }
        }

        public override string DisplayName
        {
            get { return "Data Source"; }
        }

        public override bool IsValid()
        {
            bool hasError = false;

            // Turning processingErrors on before each notification makes the bound fields re-query
            // the indexer and show "Required."; it is turned off right after, so later edits clear
            // the messages.
            processingErrors = true;
            if (string.IsNullOrEmpty(SqlQuery))
            {
                hasError = true;
                OnPropertyChanged("SqlQuery");
            }

            // Under Windows sign-in both credentials hold the marker string, so these two checks
            // pass.
            if (string.IsNullOrEmpty(Username))
            {
                hasError = true;
                OnPropertyChanged("Username");
            }

            if (string.IsNullOrEmpty(Password))
            {
                hasError = true;
                OnPropertyChanged("Password");
            }

            if (Dsn == null)
            {
                hasError = true;
                OnPropertyChanged("Dsn");
            }

            processingErrors = false;

            try
            {
                // The fetch runs only when all four fields are filled; its result is not used
                // here, only any exception it throws.
                if (!hasError)
                {
                    // Looked up by the name ODBC, the Name that SourcePlugin reports.
                    var sourcePlugin = PluginManager.GetSourcePluginByName("ODBC");
                    sourcePlugin.GetData(this.Upload);
                }
            }
            catch (Exception e)
            {
                // Keeps the text after the last ']'; for example "[A][B] Login failed" becomes "
                // Login failed", and a message with no ']' is kept whole.
                var exceptionMsgParts = e.Message.Split(']');
                var exceptionMsg = exceptionMsgParts[exceptionMsgParts.Length - 1];

                // The tab is disabled before rethrowing, so a failed query leaves it disabled.
                IsTabEnabled = false;
                OnPropertyChanged("IsTabEnabled");

                throw new ApplicationException(exceptionMsg);
            }

            // True only when every required field is filled and the fetch did not throw.
            return !hasError;
        }

        #endregion ***** Interface Elements *****
    }
}
