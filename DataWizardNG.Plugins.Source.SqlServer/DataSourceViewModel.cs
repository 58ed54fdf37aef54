/*
 * Backs the SQL Server data-source wizard page. Each editable value (query text, query name,
 * connection string, password) is read from and written straight into the upload's
 * DataSourceProperties dictionary. Apart from that dictionary, the page keeps only the selected
 * SqlQuery object. The constructor adds missing keys and restores the named query chosen earlier;
 * the Query setter copies a configured query's text into the editable SqlQuery field, and
 * ResetCommand copies it back after edits. IsValid flags empty fields through the IDataErrorInfo
 * indexer, then asks the "Microsoft SQL Server" source plugin to fetch the data, rethrowing any
 * failure as an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Input;
using System.Windows;

using DataWizardNG.Plugin.Api.Interfaces.Command;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Plugins.Source.SqlServer
{
    public class DataSourceViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        private System.Collections.ObjectModel.ReadOnlyCollection<OptionViewModel<string>> availableDSNs;
        private OptionViewModel<string> dsn;
        /// <summary>
        /// Selected named query; it is null until the constructor finds a saved name or the Query
        /// getter falls back to the first configured query.
        /// </summary>
        private SqlQuery sqlQuery;

        public RelayCommand resetCommand;

        /// <summary>
        /// Only IsValid sets this to true, so blank fields show no "Required." error while the user
        /// is still typing.
        /// </summary>
        public bool processingErrors = false;

        public DataSourceViewModel(IUpload upload)
            : base(upload)
        {
            // Adds these keys as empty strings so the property getters below can index the
            // dictionary without checking for the key first.
            if (!upload.DataSourceProperties.Keys.Contains<string>("SqlQuery"))
                upload.DataSourceProperties.Add("SqlQuery", string.Empty);
            if (!upload.DataSourceProperties.Keys.Contains<string>("SqlQueryName"))
                upload.DataSourceProperties.Add("SqlQueryName", string.Empty);
            if (!upload.DataSourceProperties.Keys.Contains<string>("ConnectionString"))
                upload.DataSourceProperties.Add("ConnectionString", string.Empty);


            // A saved name means this upload was set up before, so the query object is looked up
            // by name to reselect it. FirstOrDefault leaves sqlQuery null if no configured query
            // has that name, and the Query getter then falls back to the first entry.
            if (upload.DataSourceProperties["SqlQueryName"] != string.Empty)
            {
                sqlQuery = DataWizardNG.Data.Configuration.SqlQueries.QueryList.Where(x => x.Name == upload.DataSourceProperties["SqlQueryName"]).FirstOrDefault();
            }
                
        }

        public string Error
        {
            // Errors are reported only per field through the indexer; there is no object-level
            // error.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // ConnectionString uses IsNullOrWhiteSpace, so "   " counts as missing, while
                // SqlQuery below uses IsNullOrEmpty, so a whitespace-only query passes.
                if (columnName == "ConnectionString")
                {
                    if (string.IsNullOrWhiteSpace(this.ConnectionString) && processingErrors == true)
                    {
                        result = "Required.";
                    }
                }
                

                if (columnName == "SqlQuery")
                {
                    if (string.IsNullOrEmpty(this.SqlQuery) && processingErrors == true)
                    {
                        result = "Required.";
                    }
                }

              
                // A null result tells the binding that the field has no error.
                return result;
            }
        }

        #region Commands
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    // Created on first read and cached, so every binding gets the same command
                    // instance.
                    resetCommand = new RelayCommand(
                            () => 
                                { 
                                    // Restores the selected configured query's text over any
                                    // edits. The extra OnPropertyChanged still refreshes the view
                                    // when the text was already equal, because the SqlQuery setter
                                    // raises nothing in that case.
                                    this.SqlQuery = this.Query.Query;
                                    this.OnPropertyChanged("SqlQuery");
                                }
                    );
                }
                return resetCommand;
            }
        }
        
        #endregion

        public List<SqlQuery> Queries
        {
            get
            {
                return DataWizardNG.Data.Configuration.SqlQueries.QueryList;
            }
        }

        public SqlQuery Query
        {
            get
            {
                // Falls back to the first configured query, so Queries needs at least one entry
                // when this getter runs with no selection.
                if (sqlQuery == null)
                {
                    this.sqlQuery = this.Queries[0];
                }

                return sqlQuery; 
            }
            set 
            {
                this.sqlQuery = value;
                // Replaces any hand-edited query text with the chosen query's text, and saves the
                // name so the constructor can reselect it later.
                this.SqlQuery = sqlQuery.Query;
                
                base.Upload.DataSourceProperties["SqlQueryName"] = sqlQuery.Name;

                this.OnPropertyChanged("SqlQuery");
                this.OnPropertyChanged("Query");

            }
        }

        public string ConnectionString
        {
            get
            {
                return base.Upload.DataSourceProperties["ConnectionString"];
            }
            set
            {
                // Only a real change is written. It raises ConnectionStringLabelVisible, not
                // ConnectionString.
                if (value != base.Upload.DataSourceProperties["ConnectionString"])
                {
                    base.Upload.DataSourceProperties["ConnectionString"] = value;
                    this.OnPropertyChanged("ConnectionStringLabelVisible");
                }
            }
        }

        public Visibility ConnectionStringLabelVisible
        {
            get
            {
                // The label shows only while the value is exactly empty, so a whitespace-only
                // value hides it even though validation treats that value as missing.
                return this.ConnectionString == string.Empty ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public void TestConnection() 
        {
            // Success is returning without an exception. A malformed string or an unreachable
            // server surfaces as the exception from the constructor or from Open.
            using (SqlConnection connection = new SqlConnection(this.ConnectionString))
            {
                connection.Open();
                connection.Close();
            }
        }


        public string Password
        {
            get
            {
                return base.Upload.DataSourceProperties["Password"];
            }
            set
            {
                if (value != base.Upload.DataSourceProperties["Password"])
                {
                    base.Upload.DataSourceProperties["Password"] = value;
                    this.OnPropertyChanged("PasswordLabelVisible");
                }
            }
        }

        public Visibility PasswordLabelVisible
        {
            get
            {
                return this.Password == string.Empty ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string SqlQuery
        {
            get
            {
                return base.Upload.DataSourceProperties["SqlQuery"];
            }
            set
            {
                if (value != base.Upload.DataSourceProperties["SqlQuery"])
                {
                    // Unlike ConnectionString and Password, this setter also raises its own name,
                    // because Query and ResetCommand change the value from code and the bound text
                    // must refresh.
                    base.Upload.DataSourceProperties["SqlQuery"] = value;
                    this.OnPropertyChanged("SqlQuery");
                    this.OnPropertyChanged("SqlQueryLabelVisible");
                }
            }
        }

        public Visibility SqlQueryLabelVisible
        {
            get
            {
                return this.SqlQuery == string.Empty ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public override string DisplayName
        {
            get { return "Data Source"; }
        }

      
 
        /// <summary>
        /// The processingErrors flag is raised only while the change events fire, so the indexer
        /// reports "Required." just for this pass.
        /// </summary>
        public override bool IsValid()
        {
            bool hasError = false;

            // While this flag is true, the change events below make the binding re-read the
            // indexer, which now returns "Required." for empty fields.
            this.processingErrors = true;

            if (string.IsNullOrEmpty(this.SqlQuery))
            {
                hasError = true;
                // An event is raised only for a failing field, so a valid field's existing error
                // state is left alone.
                this.OnPropertyChanged("SqlQuery");
            }
            if (string.IsNullOrWhiteSpace(this.ConnectionString))
            {
                hasError = true;
                this.OnPropertyChanged("ConnectionString");
            }
            this.processingErrors = false;
                        
            // Fetching here both proves the query runs and fills the plugin's cache, so a later
            // GetData with unchanged properties returns the cached rows.
            try
            {
                //if we haven't hit a validation error then try to read the data
                if(!hasError)
                    PluginManager.GetSourcePluginByName("Microsoft SQL Server").GetData(base.Upload);
            }
            catch(Exception ex)
            {
                // Keeps only the text after the last ']', so a message "A]B" becomes "B". With no
                // ']' in the message, LastIndexOf gives -1 and the whole message is kept.
                int lastBracket = ex.Message.LastIndexOf(']');
                // Disables the tab before rethrowing, so the wizard cannot move on while the data
                // failed to load.
                base.IsTabEnabled = false;
                this.OnPropertyChanged("IsTabEnabled");
                throw new System.ApplicationException(ex.Message.Substring(lastBracket + 1));
            }

            // Reached only without an exception; false means a required field was empty and
            // GetData was not called.
            return !hasError;
        }

    }
}
