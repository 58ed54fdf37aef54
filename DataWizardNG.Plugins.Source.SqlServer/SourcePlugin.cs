/*
 * Provides the SQL Server data source for the wizard. It builds the data-source page with its view
 * model, and runs the upload's SQL query to return the result as rows of strings whose first row
 * is the column names. GetData caches the last result along with the connection string and query
 * it came from, and returns the cache while both are unchanged. It sets the upload's
 * DataSourcePropertiesChanged flag to show whether a new query replaced earlier data.
 * ClearCachedData makes the next GetData query the server again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data.SqlClient;

using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Data.Configuration;
using System.Collections;

namespace DataWizardNG.Plugins.Source.SqlServer
{
    public class SourcePlugin : ISourcePlugin
    {
        /// <summary>
        /// Kept so repeated calls return the same page unless a new one is requested.
        /// </summary>
        FrameworkElement view;
        DataSourceViewModel viewModel;

        IList<IList<string>> data;

        /// <summary>
        /// The connection string and query the cached data was fetched with; GetData compares them
        /// with the upload's current values.
        /// </summary>
        String connectionString = string.Empty;
        string sql = string.Empty;

        #region IPlugin Members

        public Guid Id
        {
	        get
	        {
                return Guid.Parse("C094E858-D99F-46A8-A85C-2F8381D344D0");
	        }
        }

        public string Name
        {
            get 
            {
                // DataSourceViewModel.IsValid looks this plugin up by this exact name.
                return "Microsoft SQL Server";
            }
        }

        public string DisplayName
        {
            get { return "Microsoft SQL Server"; }
        }

        public FrameworkElement GetDataSourceView(IUpload upload, bool newView)
        {
            // A new view model re-reads the given upload's properties, so passing newView as true
            // gives a different upload its own page.
            if (view == null || newView == true)
            {
                viewModel = new DataSourceViewModel(upload);
                view = new DataSourceView();
                view.DataContext = viewModel;
            }
            
            return view;
        }

        public UploadWizardPageViewModelBase ViewModel
        {
            get { return this.viewModel; }
        }

        public void TestConnection(IUpload upload)
        {
        }
        public IList<IList<string>> GetData(IUpload upload)
        {
            //can skip invoking the sql server if connection and var haven't changed
            if (this.data != null && connectionString == upload.DataSourceProperties["ConnectionString"] && sql == upload.DataSourceProperties["SqlQuery"])
            {
                // Cache hit: both inputs match, so no change is reported.
                upload.DataSourcePropertiesChanged = false;
                return this.data;
            }
            else
            {
                // The first fetch is not counted as a change; the flag is set only when earlier
                // data exists and is about to be replaced.
                if (this.data == null)
                    upload.DataSourcePropertiesChanged = false;
                else
                    upload.DataSourcePropertiesChanged = true;

                // If this call throws, the cache and the two stored inputs keep their previous
                // values.
                this.data = this.ExecuteSqlAndReturnData(upload.DataSourceProperties["ConnectionString"], upload.DataSourceProperties["SqlQuery"]);
                this.connectionString = upload.DataSourceProperties["ConnectionString"];
                this.sql = upload.DataSourceProperties["SqlQuery"];
                return this.data;
                
            }
        }

        public IList<IList<string>> ExecuteSqlAndReturnData(string connectionString, string sqlQuery)
        {
            List<IList<string>> list = new List<IList<string>>();
            // A null or blank query returns an empty list without opening a connection, and
            // GetData caches that empty list.
            if ((sqlQuery != null) && (sqlQuery.Trim().Length > 0))
            {
                using (SqlConnection connection = new SqlConnection())
                {
                    connection.ConnectionString = connectionString;
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = sqlQuery;
                    // 900 seconds, which is 15 minutes, instead of the 30-second default.
                    command.CommandTimeout = 900;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Headers are taken on the first row read, so a query returning three
                            // rows gives a list of four entries.
                            if (list.Count == 0)
                            {
                                list.Add(this.GetHeaders(reader));
                                list.Add(this.GetDataRow(reader));
                            }
                            else
                            {
                                list.Add(this.GetDataRow(reader));
                            }
                        }

                        // Means the query returned no rows; the exception leaves the caller's
                        // cache unchanged.
                        if (list.Count == 0)
                            throw new ApplicationException("Result set contains zero records");
                    }
                }
            }

            return list;
        }

        public void ClearCachedData()
        {
            this.data = null;
        }

        #endregion


        private IList<string> GetHeaders(SqlDataReader reader)
        {
            IList<string> headers = new List<string>();

            for (int i = 0; i < reader.FieldCount; i++)
            {
                headers.Add(reader.GetName(i));
            }

            return headers;
        }

        private IList<string> GetDataRow(SqlDataReader reader)
        {
            IList<string> row = new List<string>();

            for (int i = 0; i < reader.FieldCount; i++)
            {
                // Each value becomes text; a database NULL comes back as DBNull.Value, whose
                // ToString gives an empty string.
                row.Add(reader.GetValue(i).ToString());
            }
            return row;
        }



    }
}
