/*
 * Sends wizard rows as a multipart form POST to a URL from configuration, writes the same body to
 * a local backup text file, and fetches an import's result report for display. Transfer calls
 * Open, Write and Close in that order: Open picks the URL and fields by upload type and writes the
 * field parts, Write adds one quoted CSV line per row, and Close ends the body, sends it and
 * returns the response text. These steps share the request, streams, writers and fields held in
 * instance fields, so an instance serves one request at a time. GetResultsView uses another Open
 * overload with Close(false), which leaves the backup file alone.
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
    public class TargetPlugin : ITargetPlugin
    {
        /// <summary>
        /// One boundary per plugin instance, built from the creation time's tick count in hex;
        /// every request this instance sends uses it, and it must match the delimiters written into
        /// the body.
        /// </summary>
        private string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        private IList<string> headers;
        private IList<string> uploadTypes;
        /// <summary>
        /// The request and the fields below it are set by Open and its Start method and consumed by
        /// Write and Close, so they only hold meaning between an Open and its Close.
        /// </summary>
        private HttpWebRequest http;
        private Stream rs;
        /// <summary>
        /// Backup file stream; only the upload path opens it, and only Close(true) closes it.
        /// </summary>
        private Stream file;
        /// <summary>
        /// Form fields for the current request, rebuilt by each Open; NameValueCollection keeps
        /// insertion order, so parts are written in the order the fields were added.
        /// </summary>
        private NameValueCollection nvc;
        private StreamWriter wsFile;
        private StreamWriter ws;
        private HttpWebResponse wresp;

        public TargetPlugin()
        {
            CreateHeaders();
            CreateUploadTypes();
        }

        /// <summary>
        /// Parsed from a fixed string on every read, so every call returns the same value.
        /// </summary>
        public Guid Id { get { return Guid.Parse("5E7E717D-B889-4439-84C3-272CD6437BE4"); } }

        public IList<string> UploadTypes { get { return this.uploadTypes; } }

        /// <summary>
        /// Ignores the upload and returns the single list built in the constructor, so a caller
        /// that changes it changes what later calls return.
        /// </summary>
        public IList<string> GetHeaders(IUpload upload)
        {
            return this.headers;
        }

        /// <summary>
        /// Returns a new list each time: REFERENCECODE when the product is Connect 5 and either the
        /// upload is Contacts with PreserveData set, or it is Auto Notification; in every other
        /// case, including a null upload, the list is empty. For example, Contacts with
        /// PreserveData false gives an empty list.
        /// </summary>
        public IList<string> GetRequiredHeaders(IUpload upload)
        {
            var result = new List<string>();

            if (upload == null)
            {
                return result;
            }

            if (upload.UploadType == "Contacts" && upload.ProductType == "Connect 5" && upload.Contacts != null && upload.Contacts.PreserveData)
            {
                result.Add("REFERENCECODE");
            }
            else if (upload.UploadType == "Auto Notification" && upload.ProductType == "Connect 5")
            {
                result.Add("REFERENCECODE");
            }
   
            return result;
        }

        /// <summary>
        /// Retries the whole Open, Write and Close sequence from scratch, so each attempt builds a
        /// new request and recreates the backup file. A status 500 reply is tried again after a
        /// pause, up to three attempts in all; the loop ends when Close returns or on any other
        /// failure.
        /// </summary>
        public string Transfer(IUpload upload, IList<IList<string>> data)
        {
            const int maxAttempts = 3;
            int attempts = 0;
            var finished = false;
            string response = string.Empty;
            while (!finished)
            {
                try
                {
                    Open(upload);
                    Write(data);
                    response = Close(true);
                    finished = true; // made it 

                }
                catch (Exception ex)
                {
                    // For an HTTP error status GetResponse throws a WebException that holds the
                    // reply; its status is read and the reply closed. The backup file is closed too,
                    // so a failure before Close leaves it unlocked.
                    var reply = (ex as WebException)?.Response as HttpWebResponse;
                    var serverError = reply != null && reply.StatusCode == HttpStatusCode.InternalServerError;
                    if (reply != null)
                        reply.Close();
                    if (file != null)
                        file.Close();

                    if (serverError && ++attempts < maxAttempts)
                    {
                        finished = false;
                        System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        // Other failures keep their message and carry the original exception as
                        // the inner exception.
                        throw new ApplicationException(ex.Message, ex);
                    }
                }
            }
            
            // Parsing happens after the loop, so a rejection or an unrecognised body from the
            // server throws from here without another attempt.
            return ParseResult(response);
        }

        /// <summary>
        /// Posts the import ID with the upload's credentials to the result URL and binds the parsed
        /// report to a new ResultsView; Close(false) is needed here because this path never opens a
        /// backup file.
        /// </summary>
        public FrameworkElement GetResultsView(string importId, IUpload upload)
        {
            Open(importId, upload);
            string response = Close(false);
            var viewModel = ParseResultsViewModel(response);
            var view = new ResultsView();
            view.DataContext = viewModel;
            return view;
        }

        /// <summary>
        /// Each value comes from the first element with that tag name anywhere in the response, and
        /// a missing element becomes "N/A". LoadXml throws on a body that is not well-formed XML,
        /// and nothing here catches it.
        /// </summary>
        private ResultsViewModel ParseResultsViewModel(string response)
        {
            var doc = new XmlDocument();
            // Without a resolver the document does not fetch external DTDs or entities that the
            // response refers to.
            doc.XmlResolver = null;
            doc.LoadXml(response);
            var vm = new ResultsViewModel(
                ReturnNAIfNull(doc,"Status"), 
                ReturnNAIfNull(doc,"Message"),
                ReturnNAIfNull(doc,"Inserted"),
                ReturnNAIfNull(doc,"Updated"), 
                ReturnNAIfNull(doc,"Deleted"), 
                ReturnNAIfNull(doc,"Errored"), 
                ReturnNAIfNull(doc,"Rejected"), 
                ReturnNAIfNull(doc,"Skipped"),
                ReturnNAIfNull(doc, "RemovedByRefresh"),
                ReturnNAIfNull(doc, "Reactivated")
                );
            return vm;
        }

        /// <summary>
        /// Looks the tag up twice, once to count matches and once to read the first match's
        /// InnerText, which includes the text of nested elements. An element that is present but
        /// empty gives "", not "N/A".
        /// </summary>
        private string ReturnNAIfNull(XmlDocument doc, string elementName)
        {
            if (doc.GetElementsByTagName(elementName).Count <= 0)
            {
                return "N/A";
            }
            return doc.GetElementsByTagName(elementName)[0].InnerText;
        }

        #region upload

        /// <summary>
        /// Anything other than exactly "Contacts" takes the notification branch, which reads
        /// upload.AutoNotification, so that object must be set for those uploads. Each branch
        /// builds a new field collection, replacing the previous request's.
        /// </summary>
        private void Open(IUpload upload)
        {
            // Depending on the upload type we want to send different form data
            if (upload.UploadType == "Contacts")
            {
                // The named connection string must exist in configuration; the indexer returns
                // null for a missing name, and reading ConnectionString then throws
                // NullReferenceException.
                OpenConnection(ConfigurationManager.ConnectionStrings["ContactsUrl"].ConnectionString);
                nvc = new NameValueCollection();
                nvc.Add("fNTIUser", upload.Username);
                nvc.Add("fNTIPass", upload.Password);
                nvc.Add("fContactType", upload.Contacts.ContactType.ToString());
                nvc.Add("fRefreshType", GetRemoveByRefreshFromUpload(upload));
                // Flags go as "1" when set and as an empty value otherwise; the field is sent in
                // both cases.
                nvc.Add("fPreserveData", upload.Contacts.PreserveData ? "1" : "");
                nvc.Add("fRefreshGroups", upload.Contacts.RefreshGroups ? "1" : "");
                nvc.Add("fSubmit", "1");
            }
            else
            {
                OpenConnection(ConfigurationManager.ConnectionStrings["AutoNotificationUrl"].ConnectionString);
                nvc = new NameValueCollection();
                nvc.Add("fNTIUser", upload.Username);
                nvc.Add("fNTIPass", upload.Password);
                nvc.Add("fMessageTitle", upload.AutoNotification.TemplateName);
                nvc.Add("fContactType", upload.AutoNotification.ContactType.ToString());
                // With no zone chosen, the time is taken in local time and the zone field is
                // sent empty.
                var notificationDateTime = getNotificationDateTime(upload.AutoNotification.TimeToSend, upload.AutoNotification.TimeZoneID);
                nvc.Add("fNTITime", notificationDateTime);
                nvc.Add("fNTITimeZone", translateTimezone(upload.AutoNotification.TimeZoneID.ToString()));
            }
            
            StartRequest(upload);
        }

        /// <summary>
        /// get the timezone id for RMI Cduconnection
        /// </summary>
        private string translateTimezone(string timezoneEnum)
        {
            // Maps six zone names to the numeric strings the fNTITimeZone field carries; any other
            // name, such as "ET", is returned unchanged. The input is the enum's ToString() text,
            // so matching is on member names.
            string awsid = timezoneEnum;

            switch (timezoneEnum)
            {
                case "GMT":
                    awsid = "22";
                    break;
                case "AWST":
                    awsid = "65";
                    break;
                case "ACDT":
                    awsid = "71";
                    break;
                case "ACST":
                    awsid = "72";
                    break;
                case "AEST":
                    awsid = "73";
                    break;
                case "AEDT":
                    awsid = "74";
                    break;
                default:
                    awsid = timezoneEnum;
                    break;
            }

            return awsid;
        }

        /// <summary>
        /// Return the windows time zone id for the corresponding Connect time zone enum. 
        /// Note: RM Webapplication uses .Net DateTime, TimeZone, and TimeZoneInfo API to parse date time. The Windows TimeZone has different values 
        /// compared to Connect Appserver's TimeZone value. The purpose of this method is to figure out an approriate windows timezone value corrsponding with Connect Appserver's
        /// TimeZone.
        /// </summary>
        private string cduTzEnumToWindowsTimeZoneInfoId(ConnectTimeZoneEnum cduZone)
        {
            // Gives a Windows time zone id for FindSystemTimeZoneById; an enum value without a
            // case falls back to the local machine's zone id, so an unmapped zone is treated as
            // local time.
            string cduTimeZoneId = "";

            switch (cduZone)
            {

                case ConnectTimeZoneEnum.ET:
                    cduTimeZoneId = "Eastern Standard Time";
                    break;
                case ConnectTimeZoneEnum.CT:
                    cduTimeZoneId = "Central Standard Time";
                    break;
                case ConnectTimeZoneEnum.MT:
                    cduTimeZoneId = "Mountain Standard Time";
                    break;
                case ConnectTimeZoneEnum.PT:
                    cduTimeZoneId = "Pacific Standard Time";
                    break;
                case ConnectTimeZoneEnum.AK:
                    cduTimeZoneId = "Alaskan Standard Time";
                    break;
                case ConnectTimeZoneEnum.HT:
                    cduTimeZoneId = "Hawaiian Standard Time";
                    break;
                case ConnectTimeZoneEnum.AT:
                    cduTimeZoneId = "Atlantic Standard Time";
                    break;
                case ConnectTimeZoneEnum.AZ:
                    cduTimeZoneId = "US Mountain Standard Time";
                    break;
                case ConnectTimeZoneEnum.GMT:
                    cduTimeZoneId = "GMT Standard Time";
                    break;
                case ConnectTimeZoneEnum.AWST:
                    cduTimeZoneId = "W. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.ACDT:
                    cduTimeZoneId = "Cen. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.ACST:
                    cduTimeZoneId = "AUS Central Standard Time";
                    break;
                case ConnectTimeZoneEnum.AEST:
                    cduTimeZoneId = "E. Australia Standard Time";
                    break;
                case ConnectTimeZoneEnum.AEDT:
                    cduTimeZoneId = "AUS Eastern Standard Time";
                    break;
                default:
                    cduTimeZoneId = TimeZoneInfo.Local.Id;
                    break;

            }
            return cduTimeZoneId;

        }

        /// <summary>
        /// Get the notificationt date time for DataWizardNG. 
        /// Note: RM Webapplication uses .Net DateTime, TimeZone, and TimeZoneInfo API to parse date time. The DataWiznetNG only
        /// send the following date time format bodLocal 12:30 PM. Thus, We need to work around add the date to match RM's date time
        /// format. It is not ideal, but it works.
        /// </summary>
        private string getNotificationDateTime(string notificationTime, ConnectTimeZoneEnum? notificationTz)
        {
            // Only a value that is exactly 8 characters after trimming, such as "12:30 PM", gets a
            // date; blank values and other lengths, such as "9:30 AM", are returned as given. The
            // appended time is the original, untrimmed text.
            if (string.IsNullOrWhiteSpace(notificationTime) || notificationTime.Trim().Length != 8)
            {
                return notificationTime;
            }

            TimeZoneInfo targetTimeZone = null;
            if (notificationTz == null)
            {
                targetTimeZone = TimeZoneInfo.Local;
            }
            else
            {
                // FindSystemTimeZoneById throws TimeZoneNotFoundException when the id is not
                // installed on this machine.
                targetTimeZone = TimeZoneInfo.FindSystemTimeZoneById(cduTzEnumToWindowsTimeZoneInfoId(notificationTz.Value));
            }

            // Converting UtcNow into the target zone gives that zone's current calendar date,
            // which can be a day behind or ahead of this machine's date near midnight.
            DateTimeOffset currentTzDatetime = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, targetTimeZone);
            // Month and day are zero-padded to two digits, so month 3 and day 5 appear as 03 and
            // 05 between slashes after the four-digit year, followed by a space and the time text.
            string dateTime = String.Format("{0}/{1:00}/{2:00} {3}",currentTzDatetime.Year, currentTzDatetime.Month, currentTzDatetime.Day, notificationTime);
            return dateTime;

        }

        #endregion

        #region resultCall

        /// <summary>
        /// Builds the result request: credentials plus ImportID posted to the configured result
        /// URL, then the form parts are written; no backup file is involved.
        /// </summary>
        private void Open(string importId, IUpload upload)
        {
            OpenConnection(ConfigurationManager.ConnectionStrings["ResultUrl"].ConnectionString);
            nvc = new NameValueCollection();
            nvc.Add("fNTIUser", upload.Username);
            nvc.Add("fNTIPass", upload.Password);
            nvc.Add("ImportID", importId);
            StartResultRequest();
        }

        #endregion

        #region helpers

        /// <summary>
        /// Joins the names of the set remove-by-refresh flags with commas in the fixed order below,
        /// whatever order they were chosen in; for example, Student and Admin set give
        /// "Admin,Student", and none set gives an empty string. Reads upload.Contacts, so it
        /// applies only to Contacts uploads.
        /// </summary>
        private String GetRemoveByRefreshFromUpload(IUpload upload)
        {
            var listToJoin = new List<String>();
            if (upload.Contacts.RemoveByRefreshAdmin )
            {
                listToJoin.Add("Admin");
            }
            if (upload.Contacts.RemoveByRefreshFaculty)
            {
                listToJoin.Add("Faculty");
            }
            if (upload.Contacts.RemoveByRefreshOther)
            {
                listToJoin.Add("Other");
            }
            if (upload.Contacts.RemoveByRefreshStaff)
            {
                listToJoin.Add("Staff");
            }
            if (upload.Contacts.RemoveByRefreshStudent)
            {
                listToJoin.Add("Student");
            }
            if (upload.Contacts.RemoveByRefreshResident)
            {
                listToJoin.Add("Resident");
            }
            if (upload.Contacts.RemoveByRefreshBusiness)
            {
                listToJoin.Add("Business");
            }
            if (upload.Contacts.RemoveByRefreshEmployee)
            {
                listToJoin.Add("Employee");
            }
            if (upload.Contacts.RemoveByRefreshProspect)
            {
                listToJoin.Add("Prospect");
            }
            return string.Join(",", listToJoin);
        }

        /// <summary>
        /// Creates a fresh request on every call, replacing the previous one in the field. Timeout
        /// is in milliseconds, so 300000 allows five minutes for getting the request stream and the
        /// response. The content type announces the instance boundary that the Start methods and
        /// Close write into the body.
        /// </summary>
        private void OpenConnection(string url)
        {
            http = (HttpWebRequest)WebRequest.Create(url);
            http.Timeout = 300000;
            http.Method = "POST";
            http.ContentType = "multipart/form-data; boundary=" + boundary;
            http.UserAgent = "Mozilla/4.0 (compatible;Win32; WinHttpRequest.5)";
            // A new, empty cookie container per request, so no cookies carry over from one request
            // to the next.
            http.CookieContainer = new CookieContainer();
        }

        /// <summary>
        /// Opens the request stream first, then the backup file, and writes each form field as its
        /// own part to both, with the password replaced by asterisks in the backup only. It ends
        /// with the header of the file part, leaving both writers where Write adds the CSV rows.
        /// </summary>
        private void StartRequest(IUpload upload)
        {
            rs = http.GetRequestStream();

            // determine if the folder exists, if not create it, otherwise FileCreate will fail.
            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", "Backups")))
            {
                // CreateDirectory builds every missing folder in the path, so one call covers the
                // whole chain.
                Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", "Backups"));
            }

            // The backup name is the trimmed upload name plus .txt; File.Create overwrites an
            // existing file of that name, so each upload, and each retry, replaces the last backup
            // for that name.
            file = File.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", "Backups", upload.Name.Trim() + ".txt"));
            string headerForm = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            string headerFile = "Content-Disposition: form-data; name=\"fFile\"; filename=\"{0}\"\r\nContent-Type: text/plain\r\n\r\n";

            wsFile = new StreamWriter(file);
            ws = new StreamWriter(rs);
            foreach (string key in nvc.Keys)
            {
                // Each part is the boundary line, the Content-Disposition line, a blank line and
                // the value; for example, the fSubmit field is sent as its boundary line, the
                // name="fSubmit" line, a blank line and 1.
                string temp = string.Format(headerForm, key, nvc[key]);
                ws.WriteLine("--" + boundary);
                ws.WriteLine(temp);

                wsFile.WriteLine("--" + boundary);
                wsFile.WriteLine(key == "fNTIPass" ? string.Format(headerForm, key, "********") : temp);
            }
            // This delimiter opens the file part whose header follows.
            ws.WriteLine("--" + boundary);
            wsFile.WriteLine("--" + boundary);

            {
                // The part header ends with a blank line and goes out through Write, not
                // WriteLine, so the first CSV row starts the part's content directly. The filename
                // is the same for every upload.
                string temp = string.Format(headerFile, "student_upload.txt");
                ws.Write(temp);
                wsFile.Write(temp);
            }
        }

        /// <summary>
        /// Writes the same field parts as StartRequest but to the request only, then a final part
        /// header with no field name; Close(false) ends that part with no content and closes the
        /// body.
        /// </summary>
        private void StartResultRequest()
        {
            rs = http.GetRequestStream();
            string headerForm = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            string headerFile = "Content-Disposition: form-data; Content-Type: text/plain\r\n\r\n";
            ws = new StreamWriter(rs);
            foreach (string key in nvc.Keys)
            {
                string temp = string.Format(headerForm, key, nvc[key]);
                ws.WriteLine("--" + boundary);
                ws.WriteLine(temp);
            }
            ws.WriteLine("--" + boundary);
            ws.Write(headerFile);
        }

        /// <summary>
        /// Writes each row to both the request and the backup, so it belongs only on the upload
        /// path, after StartRequest has opened both writers.
        /// </summary>
        private void Write(IList<IList<string>> datarows)
        {
            foreach (IList<string> list in datarows)
            {
                ws.WriteLine(ConvertToCsv(list));
                wsFile.WriteLine(ConvertToCsv(list));
            }
        }

        /// <summary>
        /// Wraps every value in double quotes, doubling any quote inside it, and separates them with
        /// commas, then drops the trailing comma: the values A and B give "A","B". An empty row
        /// leaves an empty string, and Substring(0, -1) then throws ArgumentOutOfRangeException.
        /// </summary>
        private string ConvertToCsv(IList<string> list)
        {
            string temp = string.Empty;
            foreach (string value in list)
            {
                temp += "\"" + value.Replace("\"", "\"\"") + "\"" + ",";
            }
            temp = temp.Substring(0, temp.Length - 1);
            return temp;
        }

        /// <summary>
        /// Writes a blank line and the closing delimiter, the boundary with two dashes before and
        /// after it, to the request and, when IsFile is true, to the backup, which is then flushed
        /// and closed. The request writer and stream must be closed before GetResponse, which sends
        /// the body and waits for the reply; an HTTP error status makes GetResponse throw a
        /// WebException, which reaches Transfer's retry check. The whole response body is returned
        /// as text.
        /// </summary>
        private string Close(bool IsFile)
        {
            string responseFromServer = string.Empty;

            ws.WriteLine();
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
            rs.Close();

            // The using blocks dispose the response, its stream and the reader even when reading
            // throws.
            using (wresp = (HttpWebResponse)http.GetResponse())
            {
                using (Stream stream2 = wresp.GetResponseStream())
                {
                    using (StreamReader reader2 = new StreamReader(stream2))
                    {
                        responseFromServer = reader2.ReadToEnd();
                        reader2.Close();
                    }
                    stream2.Close();
                }
            }
            if (wresp != null)
            {
                wresp.Close();
            }

            return responseFromServer;
        }

        /// <summary>
        /// A body containing &lt;Status&gt; is read as XML: a Status other than exactly "Success"
        /// throws with the Message text, and otherwise the ImportID element's text is returned as
        /// the import ID. A body without &lt;Status&gt; that contains "Messages" returns the fixed
        /// value "111"; any other body becomes the message of the thrown exception.
        /// </summary>
        private string ParseResult(string responseFromServer)
        {
            // did we get an xml return, or was an error show before that?
            if (responseFromServer.Contains("<Status>"))
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(responseFromServer);
                // Message and Status are both read before the status check, so each must be
                // present even on success; reading the first match of a missing tag fails with an
                // exception.
                string message = doc.GetElementsByTagName("Message")[0].InnerText;
                string status = doc.GetElementsByTagName("Status")[0].InnerText;
                if (status != "Success")
                {
                    throw new ApplicationException(message);
                }
                message = doc.GetElementsByTagName("ImportID")[0].InnerText;
                return message;
            }
            else if (responseFromServer.Contains("Messages"))
            {
                return "111";
            }
            else
            {
                throw new ApplicationException(responseFromServer);
            }
        }
        #endregion

        /// <summary>
        /// Name and DisplayName are both "Connect 5", the same text GetRequiredHeaders compares
        /// ProductType with.
        /// </summary>
        public string Name { get { return "Connect 5"; } }

        public string DisplayName { get { return "Connect 5";  } }


        #region Dictionaries

        /// <summary>
        /// The two upload types offered; Open treats exactly "Contacts" as the contact path and
        /// every other value as a notification.
        /// </summary>
        private void CreateUploadTypes()
        {
            this.uploadTypes = new List<string>();
            this.uploadTypes.Add("Auto Notification");
            this.uploadTypes.Add("Contacts");
        }

        /// <summary>
        /// Built once in the constructor; the order here is the order GetHeaders returns, with
        /// "Ignore" first.
        /// </summary>
        private void CreateHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("INSTITUTION");
            this.headers.Add("REFERENCECODE");
            this.headers.Add("FIRSTNAME");
            this.headers.Add("LASTNAME");
            this.headers.Add("GENDER");
            this.headers.Add("LANGUAGE");
            this.headers.Add("CONTACTTYPE");
            this.headers.Add("GRADE");
            this.headers.Add("HOMEPHONE");
            this.headers.Add("HOMEPHONEALT");
            this.headers.Add("MOBILEPHONE");
            this.headers.Add("MOBILEPHONEALT");
            this.headers.Add("WORKPHONE");
            this.headers.Add("WORKPHONEALT");
            this.headers.Add("PHONE7");
            this.headers.Add("PHONE8");
            this.headers.Add("PHONE9");
            this.headers.Add("PHONE10");
            this.headers.Add("EMAILADDRESS");
            this.headers.Add("EMAILADDRESSALT");
            this.headers.Add("EMAILADDRESS3");
            this.headers.Add("EMAILADDRESS4");
            this.headers.Add("SMSPHONE");
            this.headers.Add("SMSPHONE2");
            this.headers.Add("SMSPHONE3");
            this.headers.Add("SMSPHONE4");
            this.headers.Add("PRIMARYPHONE");
            this.headers.Add("ADDITIONALPHONE");
            this.headers.Add("ATTENDANCEPHONE");
            this.headers.Add("HOMEADDRESS");
            this.headers.Add("HOMECITY");
            this.headers.Add("HOMESTATE");
            this.headers.Add("HOMEZIP");
            this.headers.Add("HOMECOUNTY");
            this.headers.Add("HOMECOUNTRY");
            this.headers.Add("HOMEPROVINCE");
            this.headers.Add("HOMETERRITORY");
            this.headers.Add("GROUP");
            this.headers.Add("REFRESHGROUP");
            this.headers.Add("DELGRP");
            this.headers.Add("TERMINATE");
            this.headers.Add("AGENCY");
            this.headers.Add("PIN");
            this.headers.Add("BUSINESSNAME");
            this.headers.Add("STATUS");
            this.headers.Add("HOMEPHONE_EXT");
            this.headers.Add("HOMEPHONE_CC");
            this.headers.Add("HOMEPHONEALT_EXT");
            this.headers.Add("HOMEPHONEALT_CC");
            this.headers.Add("MOBILEPHONE_EXT");
            this.headers.Add("MOBILEPHONE_CC");
            this.headers.Add("MOBILEPHONEALT_EXT");
            this.headers.Add("MOBILEPHONEALT_CC");
            this.headers.Add("WORKPHONE_EXT");
            this.headers.Add("WORKPHONE_CC");
            this.headers.Add("WORKPHONEALT_CC");
            this.headers.Add("WORKPHONEALT_EXT");
            this.headers.Add("PRIMARYPHONE_EXT");
            this.headers.Add("PRIMARYPHONE_CC");
            this.headers.Add("PHONE1");
            this.headers.Add("PHONE1_CC");
            this.headers.Add("PHONE1_EXT");
            this.headers.Add("PHONE2");
            this.headers.Add("PHONE2_EXT");
            this.headers.Add("PHONE2_CC");
            this.headers.Add("PHONE3");
            this.headers.Add("PHONE3_EXT");
            this.headers.Add("PHONE3_CC");
            this.headers.Add("PHONE4");
            this.headers.Add("PHONE4_EXT");
            this.headers.Add("PHONE4_CC");
            this.headers.Add("PHONE5");
            this.headers.Add("PHONE5_EXT");
            this.headers.Add("PHONE5_CC");
            this.headers.Add("PHONE6");
            this.headers.Add("PHONE6_EXT");
            this.headers.Add("PHONE6_CC");
            this.headers.Add("PHONE7_EXT");
            this.headers.Add("PHONE7_CC");
            this.headers.Add("PHONE8_EXT");
            this.headers.Add("PHONE8_CC");
            this.headers.Add("PHONE9_EXT");
            this.headers.Add("PHONE9_CC");
            this.headers.Add("PHONE10_EXT");
            this.headers.Add("PHONE10_CC");
            this.headers.Add("ADDITIONALPHONE_EXT");
            this.headers.Add("ADDITIONALPHONE_CC");
            this.headers.Add("ATTENDANCEPHONE_EXT");
            this.headers.Add("ATTENDANCEPHONE_CC");
            this.headers.Add("TTYPHONE");
            this.headers.Add("TTYPHONE_EXT");
            this.headers.Add("TTYPHONE_CC");
            this.headers.Add("TTY");
            this.headers.Add("TTY_EXT");
            this.headers.Add("TTY_CC");
            this.headers.Add("SMSPHONE_CC");
            this.headers.Add("SMSPHONE2_CC");
            this.headers.Add("SMSPHONE3_CC");
            this.headers.Add("SMSPHONE4_CC");
            this.headers.Add("SMSPHONE5");
            this.headers.Add("SMSPHONE5_CC");
            this.headers.Add("SMSPHONE6");
            this.headers.Add("SMSPHONE6_CC");
            this.headers.Add("SMSPHONE7");
            this.headers.Add("SMSPHONE7_CC");
            this.headers.Add("SMSPHONE8");
            this.headers.Add("SMSPHONE8_CC");
            this.headers.Add("SMSPHONE9");
            this.headers.Add("SMSPHONE9_CC");
            this.headers.Add("SMSPHONE10");
            this.headers.Add("SMSPHONE10_CC");
            this.headers.Add("FAX1");
            this.headers.Add("FAX2");
            this.headers.Add("FAX3");
            this.headers.Add("PAGER1");
            this.headers.Add("PAGER2");
            this.headers.Add("EMAILADDRESS2");
            this.headers.Add("EMAILADDRESS5");
            this.headers.Add("EMAILADDRESS6");
            this.headers.Add("EMAILADDRESS7");
            this.headers.Add("EMAILADDRESS8");
            this.headers.Add("EMAILADDRESS9");
            this.headers.Add("EMAILADDRESS10");
            this.headers.Add("HOMEADDRESS_LAT");
            this.headers.Add("HOMEADDRESS_LONG");
            this.headers.Add("ADDRESS");
            this.headers.Add("CITY");
            this.headers.Add("STATE");
            this.headers.Add("ZIP");
            this.headers.Add("COUNTY");
            this.headers.Add("COUNTRY");
            this.headers.Add("ADDRESS_LAT");
            this.headers.Add("ADDRESS_LONG");
            this.headers.Add("POSTTOWN");
            this.headers.Add("LOCALITY");
            this.headers.Add("PROVINCE");
            this.headers.Add("TERRITORY");
            this.headers.Add("POSTALCODE");
            this.headers.Add("POSTCODE");
            this.headers.Add("ADDRESS2");
            this.headers.Add("CITY2");
            this.headers.Add("STATE2");
            this.headers.Add("ZIP2");
            this.headers.Add("COUNTY2");
            this.headers.Add("COUNTRY2");
            this.headers.Add("ADDRESS2_LAT");
            this.headers.Add("ADDRESS2_LONG");
            this.headers.Add("POSTTOWN2");
            this.headers.Add("LOCALITY2");
            this.headers.Add("PROVINCE2");
            this.headers.Add("TERRITORY2");
            this.headers.Add("POSTALCODE2");
            this.headers.Add("POSTCODE2");

            // These headers are not documented and not in the default upload template, but a file may use them.
            this.headers.Add("BALANCE");
            this.headers.Add("PERIODS");
            this.headers.Add("DATE");

        }

        #endregion
    }
}
