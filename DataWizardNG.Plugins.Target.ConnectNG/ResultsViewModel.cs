/*
 * Holds the text shown for an import result: a status and message, adjusted for two special cases,
 * and eight counts passed through as received. Every property is set once in the constructor and
 * has no public setter.
 */
namespace DataWizardNG.Plugins.Target.ConnectNG
{
    public class ResultsViewModel
    {
        public ResultsViewModel(string status, string message, string inserted, string updated, string deleted, string errored, string rejected, string skipped, string removedByRefresh, string reactivated)
        {
            // ToUpper makes the match case-insensitive, so "Invalid ImportID" becomes the
            // "Building Report" status. A null message throws here; ParseResultsViewModel never
            // passes one, because it supplies "N/A" for a missing element.
            if (message.ToUpper() == "INVALID IMPORTID")
            {
                Status = "Building Report";
                Message = "It may be several minutes before your report is available.  Try again later.";
            }
            else if (string.IsNullOrWhiteSpace(message))
            {
                // An empty or whitespace-only message is shown as success, whatever status was
                // received.
                Status = "Success";
                Message = "Successfully imported.";
            }
            else
            {
                Status = status;
                Message = message;
            }
            Inserted = inserted;
            Updated = updated;
            Deleted = deleted;
            Errored = errored;
            Rejected = rejected;
            Skipped = skipped;
            RemovedByRefresh = removedByRefresh;
            Reactivated = reactivated;
        }

        public string Status { get; private set; }

        public string Message { get; private set; }

        public string Inserted { get; private set; }

        public string Updated { get; private set; }

        public string Deleted { get; private set; }

        public string Errored { get; private set; }

        public string Rejected { get; private set; }

        public string Skipped { get; private set; }

        public string RemovedByRefresh { get; private set; }

        public string Reactivated { get; private set; }
    }
}
