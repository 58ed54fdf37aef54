/*
 * Implements the ODBC source plug-in: it creates the data-source form with its view model and
 * fetches query results for an upload. GetData caches the last result together with the DSN,
 * credentials and query it came from, and reruns the query only when one of them differs.
 * ClearCachedData forces the next call to rerun.
 */
using System;
using System.Collections.Generic;
using DataWizardNG.Plugin.Api.Interfaces;
using System.Windows;
using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    public class SourcePlugin: ISourcePlugin
    {
        public SourcePlugin() { }

        private FrameworkElement view;
        private DataSourceViewModel viewModel;
        string dsn = string.Empty;
        string username = string.Empty;
        string password = string.Empty;
        string sql = string.Empty;

        IList<IList<string>> data;
	
		public Guid Id
		{
			get { return Guid.Parse("E40D6B3C-8AFF-46F3-AD2D-23BFCA1ED742"); }
		}
		
		public string Name
		{
			get { return "ODBC"; }
		}
		
		public string DisplayName
		{
            get { return "ODBC"; }
		}

		public FrameworkElement GetDataSourceView(IUpload upload, bool newView)
		{
            // The view and view model are reused across calls unless none exists or newView is
            // set, which replaces both and so changes what ViewModel returns.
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
            throw new NotSupportedException();
		}
		
		public IList<IList<string>> GetData(IUpload upload)
		{
            // A cache hit needs all four stored settings to match the upload's current values, and
            // a hit reports the properties as unchanged.
            if (data != null && username == upload.DataSourceProperties["Username"] &&
                password == upload.DataSourceProperties["Password"] && dsn == upload.DataSourceProperties["DsnName"] &&
                sql == upload.DataSourceProperties["SqlQuery"])
                {
                    upload.DataSourcePropertiesChanged = false;
                    return data;
                }
            else
            {
                // A miss counts as a change only if earlier data existed, so the first fetch and
                // the one after ClearCachedData report no change.
                if (data == null)
                    upload.DataSourcePropertiesChanged = false;
                else
                    upload.DataSourcePropertiesChanged = true;
            }


            // The settings copies are updated only after the query returns, so if it throws, the
            // previous data and settings stay cached while the change flag already set above
            // remains.
            data = OdbcWrapper.ExecuteSqlAndReturnData(upload.DataSourceProperties["DsnName"], upload.DataSourceProperties["Username"], upload.DataSourceProperties["Password"], upload.DataSourceProperties["SqlQuery"]);
            username = upload.DataSourceProperties["Username"];
            password = upload.DataSourceProperties["Password"];
            dsn = upload.DataSourceProperties["DsnName"];
            sql = upload.DataSourceProperties["SqlQuery"];
		    return data;
		}

        public void ClearCachedData()
        {
            data = null;
        }
	}
}
