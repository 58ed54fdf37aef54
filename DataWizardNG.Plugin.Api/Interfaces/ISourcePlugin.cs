using System;
using System.Collections.Generic;
using System.Windows;

using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Plugin.Api.Interfaces
{
    /// <summary>
    /// A source of rows for an upload: a text file, a SQL Server query or an ODBC query.
    /// </summary>
    public interface ISourcePlugin
    {
        Guid Id { get; }

        string Name { get; }

        string DisplayName { get; }

        FrameworkElement GetDataSourceView(IUpload upload, bool newView);

        UploadWizardPageViewModelBase ViewModel { get; }

        void TestConnection(IUpload upload);

        IList<IList<string>> GetData(IUpload upload);

        void ClearCachedData();
    }
}
