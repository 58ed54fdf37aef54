/*
 * Sends rows of tabular data to a remote import service as a multipart form POST and reads back
 * its XML reply; it also fetches the outcome of an earlier import for display. Transfer calls
 * Open, Write and Close in that order. These calls share instance fields (the request, its stream,
 * the writers and the form fields), so one instance handles one request at a time and the calls
 * must not be reordered. During an upload the same text is copied to a backup file on disk with
 * the password masked, and replies with status 500 are retried. GetResultsView uses the same open
 * and close path without a backup file and turns the reply into a ResultsViewModel bound to a
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Windows;
using System.Xml;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugins.Api.Interfaces;

namespace DataWizardNG.Plugins.Target.ConnectNG
{
    /// <summary>
    /// Read-only holder for one import's outcome, filled from the result reply by
    /// ParseResultsViewModel. Every count is kept as the text the server sent, or "N/A" when that
    /// element was missing.
    /// </summary>
    public class ResultsViewModel
    {
        /// <summary>
        /// The message alone decides which status and text are shown; the status argument is used
        /// only when the message is neither the invalid-import-id text nor blank.
        /// </summary>
        public ResultsViewModel(string status, string message, string inserted, string updated, string deleted,
                                string errored, string rejected, string skipped, string removedByRefresh,
                                string reactivated)
        {
            // The message must not be null, because ToUpper runs before the blank check. The
            // comparison ignores case, so "Invalid ImportID" also lands here and the server's own
            // status is replaced.
            if (message.ToUpper() == "INVALID IMPORTID")
            {
                Status = "Building Report";
                Message = "It may be several minutes before your report is available.  Try again later.";
            }
            else if (String.IsNullOrWhiteSpace(message))
            {
                // A blank or whitespace-only message counts as success whatever status the server
                // reported.
                Status = "Success";
                Message = "Successfully imported.";
            }
            else
            {
                Status = status;
                Message = message;
            }

            // The counts are stored unchanged and never parsed, so values like "N/A" reach the
            // view as they are.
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

    public class TargetPlugin : ITargetPlugin
    {
        #region Class Variables

        /// <summary>
        /// Built once in the constructor and handed out by reference from GetHeaders, so any change
        /// a caller makes to the list is seen by later callers.
        /// </summary>
        private IList<string> headers;
        private IList<string> uploadTypes;

        /// <summary>
        /// The fields from here down hold one request in progress. Open sets them, Write and Close
        /// use them, and the next Open replaces them.
        /// </summary>
        private HttpWebRequest http;
        private Stream rs;
        private Stream file;
        /// <summary>
        /// Form fields for the current request, filled by one of the Open overloads and written in
        /// insertion order as separate multipart parts.
        /// </summary>
        private NameValueCollection nvc;
        private StreamWriter wsFile;
        private StreamWriter ws;
        private HttpWebResponse wresp;

        /// <summary>
        /// Fixed for the lifetime of the instance: the current tick count in hex after a run of
        /// dashes. Every part separator and the Content-Type header set in OpenConnection must use
        /// this same value.
        /// </summary>
        private string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

        #endregion

        #region Constructors
        /// <summary>
        /// Both lists are built here, so UploadTypes and GetHeaders never return null.
        /// </summary>
        public TargetPlugin()
        {
            CreateHeaders();
            CreateUploadTypes();
        }
        #endregion

        #region Class Properties

        public Guid Id
        {
            // Parsed from a constant on every read, so every call yields an equal Guid.
            get { return Guid.Parse("5E7E717D-B889-4439-84C3-272CD6437BE4"); }
        }

        public IList<string> UploadTypes
        {
            get { return uploadTypes; }
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// The upload argument is ignored; every upload type gets the same full list.
        /// </summary>
        public IList<string> GetHeaders(IUpload upload)
        {
            return headers;
        }

        /// <summary>
        /// A null upload yields an empty list, not an exception.
        /// </summary>
        public IList<string> GetRequiredHeaders(IUpload upload)
        {
            IList<string> requiredHeader = new List<string>();
            if (upload == null)
            {
                return requiredHeader;
            }

            // For contacts the reference code is required only when existing data is to be
            // preserved; a null Contacts object leaves the list empty.
            if ((upload.UploadType == "Contacts") && (upload.ProductType == "Connect 5") && (upload.Contacts != null))
            {
                if (upload.Contacts.PreserveData)
                {
                    requiredHeader.Add("REFERENCECODE");
                }
            }
            else if ((upload.UploadType == "Auto Notification") && (upload.ProductType == "Connect 5"))
            {
                // Auto notification uploads always need the reference code, whatever their other
                // settings.
                requiredHeader.Add("REFERENCECODE");
            }

            return requiredHeader;
        }

        /// <summary>
        /// Returns the import id taken from the server's XML reply.
        /// </summary>
        public string Transfer(IUpload upload, IList<IList<string>> data)
        {
            const int maxAttempts = 3;
            int attempts = 0;
            bool retry = true;
            var responseFromServer = String.Empty;

            while (retry)
            {
                try
                {
                    // Each pass starts a fresh request and recreates the backup file, so a retry
                    // resends every row from the start.
                    Open(upload);
                    Write(data);
                    responseFromServer = Close(true);
                    retry = false;
                }
                catch (Exception ex)
                {
                    // A status 500 reply sends the loop round again after a pause, up to three
                    // attempts in all; each pass rebuilds the connection, the form fields and the
                    // backup file from scratch, so a retried upload overwrites the earlier backup.
                    // The reply and the backup file are closed first.
                    var reply = (ex as WebException)?.Response as HttpWebResponse;
                    // Only a WebException that carries an HTTP response with status 500 counts as
                    // retryable. Timeouts, other status codes and local exceptions go straight to
                    // the throw below.
                    var serverError = reply != null && reply.StatusCode == HttpStatusCode.InternalServerError;
                    if (reply != null)
                        reply.Close();
                    if (file != null)
                        file.Close();

                    // attempts is raised before the test. After the first and second failures it
                    // is 1 and then 2, both below 3, so the loop runs again. After the third
                    // failure it is 3 and the error is thrown.
                    if (serverError && ++attempts < maxAttempts)
                    {
                        retry = true;
                        System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        // The original exception is kept as the inner exception, and its message
                        // is reused.
                        throw new ApplicationException(ex.Message, ex);
                    }
                }
            }
            // Parsing happens outside the retry loop, so a reply that reports failure is thrown at
            // once and never retried.
            return ParseResult(responseFromServer);
        }

        /// <summary>
        /// Provides the data context for the results view
        /// </summary>
        public FrameworkElement GetResultsView(string importId, IUpload upload)
        {
            // The request has no file content, so Close is told not to touch the backup writer.
            Open(importId, upload);
            var response = Close(false);
            var resultsViewModel = ParseResultsViewModel(response);
            var resultsView = new ResultsView {DataContext = resultsViewModel};
            return resultsView;
        }

        /// <summary>
        /// Depending upon what comes back in the XML response, construct the ResultsViewModel
        /// </summary>
        private ResultsViewModel ParseResultsViewModel(string response)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch DTDs or other external resources named
            // in the reply.
            doc.XmlResolver = null;
            doc.LoadXml(response);
            // Every field is looked up by tag name anywhere in the document, so nesting in the
            // reply does not matter.
            ResultsViewModel resultsViewModel = new ResultsViewModel(ReturnNAIfNull(doc, "Status"), ReturnNAIfNull(doc, "Message"), ReturnNAIfNull(doc, "Inserted"), ReturnNAIfNull(doc, "Updated"), ReturnNAIfNull(doc, "Deleted"), ReturnNAIfNull(doc, "Errored"), ReturnNAIfNull(doc, "Rejected"), ReturnNAIfNull(doc, "Skipped"), ReturnNAIfNull(doc, "RemovedByRefresh"), ReturnNAIfNull(doc, "Reactivated"));
            return resultsViewModel;
        }

        private string ReturnNAIfNull(XmlDocument doc, string elementName)
        {
            // Takes the text of the first element with that name found in document order, or "N/A"
            // when there is none; it never returns null.
            if (doc.GetElementsByTagName(elementName).Count > 0)
            {
                return doc.GetElementsByTagName(elementName)[0].InnerText;
            }
            return "N/A";
        }

        /// <summary>
        /// Prepares an HTTP connection to import either auto notification or contacts
        /// </summary>
        private void Open(IUpload upload)
        {
            // Only the exact string "Contacts" selects this branch. Any other upload type,
            // including unknown ones, is sent as an auto notification.
            if (upload.UploadType == "Contacts")
            {
                // Set the connection url
                OpenConnection(ConfigurationManager.ConnectionStrings["ContactsUrl"].ConnectionString);

                // Prepare Name Value Pairs
                nvc = new NameValueCollection();
                nvc.Add("fNTIUser", upload.Username);
                nvc.Add("fNTIPass", upload.Password);
                nvc.Add("fContactType", upload.Contacts.ContactType.ToString());
                // The refresh type is a comma list of the contact groups ticked for removal,
                // possibly empty.
                nvc.Add("fRefreshType", GetRemoveByRefreshFromUpload(upload));

                // Flags are sent as "1" when set and as an empty value otherwise, never as "0".
                nvc.Add("fPreserveData", upload.Contacts.PreserveData ? "1" : "");
                nvc.Add("fRefreshGroups", upload.Contacts.RefreshGroups ? "1" : "");
                nvc.Add("fSubmit", "1");
            }
            else
            {
                // Set the connection url
                OpenConnection(ConfigurationManager.ConnectionStrings["AutoNotificationUrl"].ConnectionString);

                // Prepare Name Value Pairs
                nvc = new NameValueCollection();
                nvc.Add("fNTIUser", upload.Username);
                nvc.Add("fNTIPass", upload.Password);

                // Auto notification uploads need upload.AutoNotification; the contacts settings
                // are not read here.
                nvc.Add("fMessageTitle", upload.AutoNotification.TemplateName);
                nvc.Add("fContactType", upload.AutoNotification.ContactType.ToString());

                // A time of the form hh:mm:ss gets today's date in the chosen zone prepended; see
                // getNotificationDateTime.
                var notificationTime = getNotificationDateTime(upload.AutoNotification.TimeToSend,upload.AutoNotification.TimeZoneID);
                nvc.Add("fNTITime", notificationTime);
                // With no zone set, the zone field is sent empty.
                nvc.Add("fNTITimeZone", translateTimezone(upload.AutoNotification.TimeZoneID.ToString()));            
            }

            //Start it up...
            StartRequest(upload);
        }

        /// <summary>
        /// Only the six listed abbreviations are mapped to the service's codes. Any other name is
        /// sent as it is, including an empty string.
        /// </summary>
        private string translateTimezone(string timezoneEnum)
        {
            string timezoneOption = timezoneEnum;
            switch (timezoneEnum)
            {
                case "GMT":
                    timezoneOption = "22";
                    break;
                case "AWST":
                    timezoneOption = "65";
                    break;
                case "ACDT":
                    timezoneOption = "71";
                    break;
                case "ACST":
                    timezoneOption = "72";
                    break;
                case "AEST":
                    timezoneOption = "73";
                    break;
                case "AEDT":
                    timezoneOption = "74";
                    break;
                default:
                    timezoneOption = timezoneEnum;
                    break;
            }

            return timezoneOption;
        }

        /// <summary>
        /// Maps the zone choice to a Windows time zone id for TimeZoneInfo.FindSystemTimeZoneById.
        /// Values not listed fall back to the machine's local zone id.
        /// </summary>
        private string cduTzEnumToWindowsTimeZoneInfoId(ConnectTimeZoneEnum cduZone)
        {
            string timezoneId = "";
            switch (cduZone)
            {
                case ConnectTimeZoneEnum.EST:
                    timezoneId = "Eastern Standard Time";
                    break;
                case ConnectTimeZoneEnum.CST:
                    timezoneId = "Central Standard Time";
                    break;
                case ConnectTimeZoneEnum.MST:
                    timezoneId = "Mountain Standard Time";
                    break;
                case ConnectTimeZoneEnum.PST:
                    timezoneId = "Pacific Standard Time";
                    break;
                case ConnectTimeZoneEnum.AKST:
                    timezoneId = "Alaskan Standard Time";
                    break;
                case ConnectTimeZoneEnum.HST:
                    timezoneId = "Hawaiian Standard Time";
                    break;
                case ConnectTimeZoneEnum.AST:
                    timezoneId = "Atlantic Standard Time";
                    break;
                case ConnectTimeZoneEnum.AZST:
                    timezoneId = "US Mountain Standard Time";
                    break;
                case ConnectTimeZoneEnum.GMT:
                    timezoneId = "GMT Standard Time";
                    break;
                case ConnectTimeZoneEnum.AWST:
                    timezoneId = "W. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.ACWST:
                    timezoneId = "Cen. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.ACST:
                    timezoneId = "AUS Central Standard Time";
                    break;
                case ConnectTimeZoneEnum.AECST:
                    timezoneId = "E. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.AEST:
                    timezoneId = "AUS Eastern Standard Time";
                    break;
                default:
                    timezoneId = TimeZoneInfo.Local.Id;
                    break;
            }
            return timezoneId;
        }

        /// <summary>
        /// Returns the time unchanged when it is blank or, once trimmed, not exactly 8 characters
        /// long.
        /// </summary>
        private string getNotificationDateTime(string notificationTime, ConnectTimeZoneEnum? notificationTz)
        {
            if (String.IsNullOrWhiteSpace(notificationTime) || notificationTime.Trim().Length != 8)
            {
                return notificationTime;
            }

            TimeZoneInfo timeZone = null;

            if (!notificationTz.HasValue){
                timeZone = TimeZoneInfo.Local;
            }
            else
            {
                // The zone comes from its Windows id, so it includes that zone's daylight saving
                // rules.
                timeZone = TimeZoneInfo.FindSystemTimeZoneById(cduTzEnumToWindowsTimeZoneInfoId(notificationTz.Value));
            }
           
            // Only the date part of the current instant in the target zone is used. Near midnight
            // it can differ from the local date, which is why the zone matters.
            var notificationOffset = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, timeZone);
            var outputTime = notificationTime;
            // Builds year/MM/dd followed by the untrimmed time. Example: time "14:30:00" becomes
            // "<year>/<two-digit month>/<two-digit day> 14:30:00".
            return String.Format("{0}/{1:00}/{2:00} {3}",
                                            notificationOffset.Year,
                                            notificationOffset.Month,
                                            notificationOffset.Day,
                                            outputTime);

        }

        /// <summary>
        /// Prepares an HTTP connection to retrieve data load results from Connect
        /// </summary>
        private void Open(string importId, IUpload upload)
        {
            // This request carries only the credentials and the import id; no backup file is
            // created.
            OpenConnection(ConfigurationManager.ConnectionStrings["ResultUrl"].ConnectionString);

            nvc = new NameValueCollection();
            nvc.Add("fNTIUser", upload.Username);
            nvc.Add("fNTIPass", upload.Password);
            nvc.Add("ImportID", importId);

            StartResultRequest();
        }

        /// <summary>
        /// Get the Remove By Refresh values from the UI
        /// </summary>
        private string GetRemoveByRefreshFromUpload(IUpload upload)
        {
            // Names are added in a fixed order, so the comma-joined result does not depend on the
            // order in which the options were set. Example: with Admin and Student ticked it is
            // "Admin,Student".
            var removeByRefreshList = new List<string>();
            if (upload.Contacts.RemoveByRefreshAdmin)
                removeByRefreshList.Add("Admin");

            if (upload.Contacts.RemoveByRefreshFaculty)
                removeByRefreshList.Add("Faculty");

            if (upload.Contacts.RemoveByRefreshOther)
                removeByRefreshList.Add("Other");

            if (upload.Contacts.RemoveByRefreshStaff)
                removeByRefreshList.Add("Staff");

            if (upload.Contacts.RemoveByRefreshStudent)
                removeByRefreshList.Add("Student");

            if (upload.Contacts.RemoveByRefreshResident)
                removeByRefreshList.Add("Resident");

            if (upload.Contacts.RemoveByRefreshBusiness)
                removeByRefreshList.Add("Business");

            if (upload.Contacts.RemoveByRefreshEmployee)
                removeByRefreshList.Add("Employee");

            if (upload.Contacts.RemoveByRefreshProspect)
                removeByRefreshList.Add("Prospect");

            return String.Join(",", removeByRefreshList);
        }

        #region Transfer Functions

        /// <summary>
        /// HttpWebRequest is single-use, so a new one is built for every upload or result request.
        /// </summary>
        private void OpenConnection(string url)
        {
            http = (HttpWebRequest) WebRequest.Create(url);
            // The timeout is in milliseconds, here five minutes.
            http.Timeout = 300000;
            http.Method = "POST";
            // The boundary in this header must match the separators written in StartRequest,
            // StartResultRequest and Close.
            http.ContentType = "multipart/form-data; boundary=" + boundary;
            http.UserAgent = "Mozilla/4.0 (compatible;Win32; WinHttpRequest.5)";
            http.CookieContainer = new CookieContainer();
        }

        private void StartRequest(IUpload upload)
        {
            // Open the Request Stream
            rs = http.GetRequestStream();

            // This is where files are saved to.
            if (!Directory.Exists(Path.Combine(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Corvanta", "Connect", "Data Uploader", "Backups"
                })))
            {
                // CreateDirectory also builds any missing parent folders under the common
                // application data folder.
                Directory.CreateDirectory(Path.Combine(new[]
                    {
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Corvanta", "Connect", "Data Uploader", "Backups"
                    }));
            }

            // The backup file is named after the upload's trimmed name, and File.Create overwrites
            // an earlier backup with the same name.
            file = File.Create(Path.Combine(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Corvanta", "Connect", "Data Uploader", "Backups", upload.Name.Trim() + ".txt"
                }));

            // Each field part is its disposition line, a blank line and the value. WriteLine adds
            // the line break that ends the part before the next separator.
            var nvcPlain = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            var fileheader = "Content-Disposition: form-data; name=\"fFile\"; filename=\"{0}\"\r\n" +
                             "Content-Type: text/plain\r\n\r\n";

            wsFile = new StreamWriter(file);
            ws = new StreamWriter(rs);

            foreach (string key in nvc.Keys)
            {
                var formItem = string.Format(nvcPlain, key, nvc[key]);
                // The backup gets a masked password; every other field is copied exactly as sent.
                var backupItem = key == "fNTIPass" ? string.Format(nvcPlain, key, "********") : formItem;

                ws.WriteLine("--" + boundary);
                ws.WriteLine(formItem);
                wsFile.WriteLine("--" + boundary);
                wsFile.WriteLine(backupItem);
            }
            // This separator opens the final part, whose body is the CSV rows added later by
            // Write.
            ws.WriteLine("--" + boundary);
            wsFile.WriteLine("--" + boundary);

            // Send just the filename.
            var fileItem = String.Format(fileheader, "student_upload.txt");

            ws.Write(fileItem);
            wsFile.Write(fileItem);
        }

        private void StartResultRequest()
        {
            // The result request reuses the multipart layout but ends with a part that has no name
            // and no filename. Close adds nothing to it but a blank line before the closing
            // boundary.
            rs = http.GetRequestStream();

            var nvcPlain = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            var fileheader = "Content-Disposition: form-data; Content-Type: text/plain\r\n\r\n";

            ws = new StreamWriter(rs);

            foreach (string key in nvc.Keys)
            {
                var formitem = string.Format(nvcPlain, key, nvc[key]);

                ws.WriteLine("--" + boundary);
                ws.WriteLine(formitem);
            }
            ws.WriteLine("--" + boundary);

            var fileItem = fileheader;

            ws.Write(fileItem);
        }

        /// <summary>
        /// Each row is converted twice, once for the request and once for the backup, so both
        /// receive the same line.
        /// </summary>
        private void Write(IList<IList<string>> datarows)
        {
            foreach (var row in datarows)
            {
                ws.WriteLine(ConvertToCsv(row));
                wsFile.WriteLine(ConvertToCsv(row));
            }
        }

        /// <summary>
        /// Every value is wrapped in double quotes and joined with commas; quotes inside a value
        /// are doubled.
        /// </summary>
        private string ConvertToCsv(IList<string> list)
        {
            // Example: values a and b"c give "a","b""c". Each value gains a trailing comma, and
            // the last one is cut off below.
            var finalString = String.Empty;

            foreach (string s in list)
            {
                finalString += (("\"" + s.Replace("\"", "\"\"") + "\","));
            }
            // A row needs at least one value; an empty row leaves an empty string, and Substring
            // with a length of -1 throws.
            finalString = finalString.Substring(0, finalString.Length - 1);
            return finalString;
        }

        /// <summary>
        /// IsFile must be true only after StartRequest, which opened the backup writer; result
        /// requests pass false.
        /// </summary>
        private string Close(bool IsFile)
        {
            var responseFromServer = string.Empty;

            ws.WriteLine();
            // The closing boundary ends with two dashes, which ends the multipart body.
            ws.WriteLine("--" + boundary + "--");

            if (IsFile)
            {
                wsFile.WriteLine();
                wsFile.WriteLine("--" + boundary + "--");
                wsFile.Flush();
                wsFile.Close();
                file.Close();
            }

            ws.Flush();
            ws.Close();
            // The request stream has to be closed before GetResponse, or the request is never
            // completed.
            rs.Close();

            var wr = http;
            // GetResponse throws a WebException for error status codes such as 500; Transfer
            // catches it and decides whether to retry.
            using (wresp = (HttpWebResponse) wr.GetResponse())
            {
                Stream s = wresp.GetResponseStream();

                using (s)
                {
                    using (var sr = new StreamReader(s))
                    {
                        responseFromServer = sr.ReadToEnd();
                        sr.Close();
                    }
                    s.Close();
                }
            }
            if (wresp != null)
            {
                wresp.Close();
            }
            return responseFromServer;
        }

        private string ParseResult(string responseFromServer)
        {
            // A reply with a Status element is read as XML. Its Message, Status and ImportID
            // elements are expected to be present.
            if (responseFromServer.Contains("<Status>"))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(responseFromServer);
                string message = doc.GetElementsByTagName("Message")[0].InnerText;
                if (doc.GetElementsByTagName("Status")[0].InnerText != "Success")
                {
                    // Any status other than the exact text "Success" is raised with the server's
                    // message.
                    throw new ApplicationException(message);
                }
                return doc.GetElementsByTagName("ImportID")[0].InnerText;
            }
            if (responseFromServer.Contains("Messages"))
            {
                // Replies without a Status element that contain the word "Messages" are accepted,
                // and this fixed string is returned in place of an import id.
                return "111";
            }
            // Any other reply is raised with its full text as the message.
            throw new ApplicationException(responseFromServer);
        }

        #endregion

        #endregion

        #region Class Specific Methods

        public string Name
        {
            // The same string GetRequiredHeaders compares ProductType against.
            get { return "Connect 5"; }
        }

        public string DisplayName
        {
            get { return "Connect 5"; }
        }

        /// <summary>
        /// These strings are the ones Open and GetRequiredHeaders compare UploadType against.
        /// </summary>
        private void CreateUploadTypes()
        {
            uploadTypes = new List<string>();
            uploadTypes.Add("Auto Notification");
            uploadTypes.Add("Contacts");
        }

        /// <summary>
        /// The list order is the order in which the columns are offered, with "Ignore" first.
        /// </summary>
        private void CreateHeaders()
        {
            headers = new List<string>();

            // AUTONOTIFICATION IMPORTABLE FIELDS

            headers.Add("Ignore");
            headers.Add("INSTITUTION");
            headers.Add("REFERENCECODE");
            headers.Add("FIRSTNAME");
            headers.Add("LASTNAME");
            headers.Add("GENDER");
            headers.Add("LANGUAGE");

            // CONTACT FIELDS
            headers.Add("CONTACTTYPE");
            headers.Add("GRADE");
            headers.Add("HOMEPHONE");
            headers.Add("HOMEPHONEALT");
            headers.Add("MOBILEPHONE");
            headers.Add("MOBILEPHONEALT");
            headers.Add("WORKPHONE");
            headers.Add("WORKPHONEALT");
            headers.Add("PHONE7");
            headers.Add("PHONE8");
            headers.Add("PHONE9");
            headers.Add("PHONE10");
            headers.Add("EMAILADDRESS");
            headers.Add("EMAILADDRESSALT");
            headers.Add("EMAILADDRESS3");
            headers.Add("EMAILADDRESS4");
            headers.Add("SMSPHONE");
            headers.Add("SMSPHONE2");
            headers.Add("SMSPHONE3");
            headers.Add("SMSPHONE4");
            headers.Add("PRIMARYPHONE");
            headers.Add("ADDITIONALPHONE");
            headers.Add("ATTENDANCEPHONE");
            headers.Add("HOMEADDRESS");
            headers.Add("HOMECITY");
            headers.Add("HOMESTATE");
            headers.Add("HOMEZIP");
            headers.Add("HOMECOUNTY");
            headers.Add("HOMECOUNTRY");
            headers.Add("HOMEPROVINCE");
            headers.Add("HOMETERRITORY");
            headers.Add("GROUP");
            headers.Add("REFRESHGROUP");
            headers.Add("DELGRP");
            headers.Add("TERMINATE");
            headers.Add("AGENCY");
            headers.Add("PIN");
            headers.Add("BUSINESSNAME");
            headers.Add("STATUS");
            headers.Add("HOMEPHONE_EXT");
            headers.Add("HOMEPHONE_CC");
            headers.Add("HOMEPHONEALT_EXT");
            headers.Add("HOMEPHONEALT_CC");
            headers.Add("MOBILEPHONE_EXT");
            headers.Add("MOBILEPHONE_CC");
            headers.Add("MOBILEPHONEALT_EXT");
            headers.Add("MOBILEPHONEALT_CC");
            headers.Add("WORKPHONE_EXT");
            headers.Add("WORKPHONE_CC");
            headers.Add("WORKPHONEALT_CC");
            headers.Add("WORKPHONEALT_EXT");
            headers.Add("PRIMARYPHONE_EXT");
            headers.Add("PRIMARYPHONE_CC");
            headers.Add("PHONE1");
            headers.Add("PHONE1_CC");
            headers.Add("PHONE1_EXT");
            headers.Add("PHONE2");
            headers.Add("PHONE2_EXT");
            headers.Add("PHONE2_CC");
            headers.Add("PHONE3");
            headers.Add("PHONE3_EXT");
            headers.Add("PHONE3_CC");
            headers.Add("PHONE4");
            headers.Add("PHONE4_EXT");
            headers.Add("PHONE4_CC");
            headers.Add("PHONE5");
            headers.Add("PHONE5_EXT");
            headers.Add("PHONE5_CC");
            headers.Add("PHONE6");
            headers.Add("PHONE6_EXT");
            headers.Add("PHONE6_CC");
            headers.Add("PHONE7_EXT");
            headers.Add("PHONE7_CC");
            headers.Add("PHONE8_EXT");
            headers.Add("PHONE8_CC");
            headers.Add("PHONE9_EXT");
            headers.Add("PHONE9_CC");
            headers.Add("PHONE10_EXT");
            headers.Add("PHONE10_CC");
            headers.Add("ADDITIONALPHONE_EXT");
            headers.Add("ADDITIONALPHONE_CC");
            headers.Add("ATTENDANCEPHONE_EXT");
            headers.Add("ATTENDANCEPHONE_CC");
            headers.Add("TTYPHONE");
            headers.Add("TTYPHONE_EXT");
            headers.Add("TTYPHONE_CC");
            headers.Add("TTY");
            headers.Add("TTY_EXT");
            headers.Add("TTY_CC");
            headers.Add("SMSPHONE_CC");
            headers.Add("SMSPHONE2_CC");
            headers.Add("SMSPHONE3_CC");
            headers.Add("SMSPHONE4_CC");
            headers.Add("SMSPHONE5");
            headers.Add("SMSPHONE5_CC");
            headers.Add("SMSPHONE6");
            headers.Add("SMSPHONE6_CC");
            headers.Add("SMSPHONE7");
            headers.Add("SMSPHONE7_CC");
            headers.Add("SMSPHONE8");
            headers.Add("SMSPHONE8_CC");
            headers.Add("SMSPHONE9");
            headers.Add("SMSPHONE9_CC");
            headers.Add("SMSPHONE10");
            headers.Add("SMSPHONE10_CC");
            headers.Add("FAX1");
            headers.Add("FAX2");
            headers.Add("FAX3");
            headers.Add("PAGER1");
            headers.Add("PAGER2");
            headers.Add("EMAILADDRESS2");
            headers.Add("EMAILADDRESS5");
            headers.Add("EMAILADDRESS6");
            headers.Add("EMAILADDRESS7");
            headers.Add("EMAILADDRESS8");
            headers.Add("EMAILADDRESS9");
            headers.Add("EMAILADDRESS10");
            headers.Add("HOMEADDRESS_LAT");
            headers.Add("HOMEADDRESS_LONG");
            headers.Add("ADDRESS");
            headers.Add("CITY");
            headers.Add("STATE");
            headers.Add("ZIP");
            headers.Add("COUNTY");
            headers.Add("COUNTRY");
            headers.Add("ADDRESS_LAT");
            headers.Add("ADDRESS_LONG");
            headers.Add("POSTTOWN");
            headers.Add("LOCALITY");
            headers.Add("PROVINCE");
            headers.Add("TERRITORY");
            headers.Add("POSTALCODE");
            headers.Add("POSTCODE");
            headers.Add("ADDRESS2");
            headers.Add("CITY2");
            headers.Add("STATE2");
            headers.Add("ZIP2");
            headers.Add("COUNTY2");
            headers.Add("COUNTRY2");
            headers.Add("ADDRESS2_LAT");
            headers.Add("ADDRESS2_LONG");
            headers.Add("POSTTOWN2");
            headers.Add("LOCALITY2");
            headers.Add("PROVINCE2");
            headers.Add("TERRITORY2");
            headers.Add("POSTALCODE2");
            headers.Add("POSTCODE2");
            headers.Add("BALANCE");
            headers.Add("PERIODS");
            headers.Add("DATE");
            headers.Add("SPLITHOUSEHOLD");
        }
        #endregion
    }
}
