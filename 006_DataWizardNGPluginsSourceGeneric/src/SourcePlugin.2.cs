using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    /// <summary>
    /// ODBC source plug-in; keeps one view and caches the last query result keyed by DSN,
    /// credentials and SQL text.
    /// </summary>
    public class SourcePlugin : ISourcePlugin
    {
        private FrameworkElement view;
        private DataSourceViewModel viewModel;
        private string dsn = string.Empty;
        private string username = string.Empty;
        private string password = string.Empty;
        private string sql = string.Empty;

        private IList<IList<string>> data;

        public Guid Id { get { return Guid.Parse("E40D6B3C-8AFF-46F3-AD2D-23BFCA1ED742"); } }

        public string Name { get { return "ODBC"; } }

        public string DisplayName { get { return "ODBC"; } }

        public FrameworkElement GetDataSourceView(IUpload upload, bool newView)
        {
            // Reuses the view unless asked for a new one; a new view model reseeds from the
            // upload's properties.
            if (view == null || newView)
            {
                viewModel = new DataSourceViewModel(upload);
                view = new DataSourceView();
                view.DataContext = viewModel;
            }
            return view;

        }

        public UploadWizardPageViewModelBase ViewModel { get { return viewModel; } }

        public void TestConnection(IUpload upload)
        {
            throw new NotSupportedException();
        }

        public IList<IList<string>> GetData(IUpload upload)
        {
            // Cache hit only when all four inputs match the last run; DataSourcePropertiesChanged
            // is false so later pages keep their mappings.
            if (data != null &&
                username == upload.DataSourceProperties["Username"] &&
                password == upload.DataSourceProperties["Password"] &&
                dsn == upload.DataSourceProperties["DsnName"] &&
                sql == upload.DataSourceProperties["SqlQuery"])
            {
                //You've already retrieved the same data so there is no need to reexecute the query
                upload.DataSourcePropertiesChanged = false;
                return data;
            }
            // First fetch counts as unchanged; a refetch after a settings change reports true.
            if (data == null)
            {
                upload.DataSourcePropertiesChanged = false; //This is to init source data properties
            }
            else
            {
                upload.DataSourcePropertiesChanged = true;
            }

            // If this throws, the old data and keys stay cached, so a retry with the previous
            // settings still hits the cache.
            data = OdbcWrapper.ExecuteSqlAndReturnData(upload.DataSourceProperties["DsnName"],
                                                        upload.DataSourceProperties["Username"],
                                                        upload.DataSourceProperties["Password"],
                                                        upload.DataSourceProperties["SqlQuery"]);

            username = upload.DataSourceProperties["Username"];
            password = upload.DataSourceProperties["Password"];
            dsn = upload.DataSourceProperties["DsnName"];
            sql = upload.DataSourceProperties["SqlQuery"];

            return data;
        }

        /// <summary>
        /// Forces the next GetData to re-run the query and report it as a first fetch.
        /// </summary>
        public void ClearCachedData()
        {
            data = null;
        }
    }
}
