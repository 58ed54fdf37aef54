/*
 * Contract for a destination of upload rows: its id and names, the upload types it takes, the
 * headers it offers and requires for an upload, a transfer of rows that returns a string, and a
 * results view for an import id.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Plugins.Api.Interfaces
{
    /// <summary>
    /// A product service that receives the rows of an upload.
    /// </summary>
    public interface ITargetPlugin
    {
        Guid Id { get; }

        string Name { get; }

        string DisplayName { get; }

        IList<string> UploadTypes { get; }

        IList<string> GetHeaders(IUpload upload);

        IList<string> GetRequiredHeaders(IUpload upload);

        string Transfer(IUpload upload, IList<IList<string>> data);

        FrameworkElement GetResultsView(string importId, IUpload upload);
    }
}
