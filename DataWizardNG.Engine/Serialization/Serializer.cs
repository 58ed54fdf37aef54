/*
 * Saves the upload list, the upload history and each single upload definition as XML files in a
 * fixed subfolder of the common application data folder, and reads them back into the in-memory
 * objects. Every Serialize method builds an XmlDocument from the object's properties and passes it
 * to SaveXml, and every Deserialize method gets a document from LoadXml and copies its attribute
 * strings back onto the target object. Most of the public methods hold one shared static lock
 * while they run, so a write and a read in this process cannot interleave. Headers are rebuilt
 * from sample data that the source plugin supplies, and the column mappings saved in the upload's
 * file are then applied to them.
 */
namespace DataWizardNG.Engine.Serialization
{
    #region Includes

    using DataWizardNG.Data.Configuration;
    using DataWizardNG.Plugin.Api.Interfaces;
    using DataWizardNG.Plugins.Api.Interfaces;
    using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

    #endregion

    /// <summary>
    /// Extension methods on Uploads, UploadHistory and IUpload, so callers write, for example,
    /// uploads.Serialize() or upload.Deserialize(id).
    /// </summary>
    public static class Serializer
    {
        #region Fields

        /// <summary>
        /// Shared by the locked Serialize and Deserialize methods, so the whole build-and-save or
        /// load-and-fill step for any of the three file kinds runs on one thread at a time.
        /// </summary>
        private static readonly object lockObject = new object();

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the upload list to the default file, Uploads.xml, inside the data folder.
        /// </summary>
        public static void Serialize(this Uploads uploads)
        {
            Serialize(uploads, "Uploads.xml");
        }

        /// <summary>
        /// Writes one UploadItem element per entry, with each property stored as an attribute;
        /// fileName is relative to the data folder that SaveXml resolves.
        /// </summary>
        public static void Serialize(this Uploads uploads, string fileName)
        {
            lock (lockObject)
            {
                // A null list is replaced with an empty one, so an empty Uploads root element is
                // still written and the object stays usable afterwards.
                if (uploads.UploadItems == null)
                    uploads.UploadItems = new SafeObservable<UploadItem>();

                // The document is built in memory first and written to disk only once, at the end,
                // by SaveXml.
                var xDoc = new XmlDocument();

                // Write Header
                XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", null, null);
                xDoc.AppendChild(xDec);

                //create upload items
                XmlElement uploadItems = xDoc.CreateElement("Uploads");

                // Attribute order has no meaning; Deserialize looks each attribute up by name.
                foreach (UploadItem uploadItem in uploads.UploadItems)
                {
                    XmlElement xNode_UploadItem = xDoc.CreateElement("UploadItem");
                    // Booleans are written with bool.ToString ("True"/"False"), which bool.Parse
                    // reads back.
                    xNode_UploadItem.SetAttribute("UploadNow", uploadItem.UploadNow.ToString());
                    xNode_UploadItem.SetAttribute("RetryCount", uploadItem.RetryCount.ToString());
                    xNode_UploadItem.SetAttribute("Status", uploadItem.Status);
                    xNode_UploadItem.SetAttribute("DataSourceName", uploadItem.DataSourceName);
                    xNode_UploadItem.SetAttribute("Enabled", uploadItem.Enabled.ToString());
                    xNode_UploadItem.SetAttribute("Frequency", uploadItem.Frequency);
                    xNode_UploadItem.SetAttribute("LastRunResult", uploadItem.LastRunResult);
                    // A missing LastRunTime is written as an empty string, which Deserialize turns
                    // back into null.
                    xNode_UploadItem.SetAttribute("LastRunTime", uploadItem.LastRunTime.HasValue ? uploadItem.LastRunTime.ToString() : string.Empty);
                    xNode_UploadItem.SetAttribute("SqlQueryName", uploadItem.SqlQueryName);
                    // Dates are written with the current culture's default format, and Deserialize
                    // parses them with CultureInfo.CurrentCulture, so a file round-trips only when
                    // the culture used to read it matches the one used to write it.
                    xNode_UploadItem.SetAttribute("NextRunTime", uploadItem.NextRunTime.ToString());
                    xNode_UploadItem.SetAttribute("Name", uploadItem.Name);
                    // The Guid's default "D" format is written here, which Guid.Parse accepts when
                    // the file is read back.
                    xNode_UploadItem.SetAttribute("Id", uploadItem.Id.ToString());
                    xNode_UploadItem.SetAttribute("ProductType", uploadItem.ProductType);
                    xNode_UploadItem.SetAttribute("UploadType", uploadItem.UploadType);

                    // Store element
                    uploadItems.AppendChild(xNode_UploadItem);
                }

                // The Uploads root is attached after the declaration, so the declaration stays the
                // first node of the document.
                xDoc.AppendChild(uploadItems);
                // Runs while the lock is still held, so no Deserialize call in this process can
                // read a half-written file.
                SaveXml(xDoc, fileName);
            }
        }

        /// <summary>
        /// Reads the upload list from the default file, Uploads.xml.
        /// </summary>
        public static void Deserialize(this Uploads uploads)
        {
            Deserialize(uploads, "Uploads.xml");
        }

        /// <summary>
        /// Replaces the contents of uploads.UploadItems with the items stored in fileName. If the
        /// file does not exist, the list is left empty.
        /// </summary>
        public static void Deserialize(this Uploads uploads, string fileName)
        {
            lock (lockObject)
            {
                // The list is created if needed and cleared before loading, so repeated calls
                // replace the items instead of appending duplicates.
                if (uploads.UploadItems == null)
                    uploads.UploadItems = new SafeObservable<UploadItem>();

                uploads.UploadItems.ClearList();

                // LoadXml returns null when the file is missing; the null check below then leaves
                // the list empty.
                var xDoc = LoadXml(fileName);

                if (xDoc != null)
                {
                    // GetElementsByTagName searches the whole document, so every UploadItem
                    // element is loaded wherever it sits.
                    var uploadItemsList = xDoc.GetElementsByTagName("UploadItem");
                    foreach (XmlElement uploadItem in uploadItemsList)
                    {
                        // Each item is parsed on its own; if any required attribute is missing or
                        // cannot be parsed, that item is skipped and the rest still load.
                        try
                        {
                            UploadItem item = new UploadItem();
                            // A stored status of "Failed" is loaded as "Ready", so a failed upload
                            // is eligible to run again after a reload; any other status is kept as
                            // it is.
                            item.Status = uploadItem.Attributes["Status"].Value == "Failed" ? "Ready" : uploadItem.Attributes["Status"].Value;
                            item.Enabled = bool.Parse(uploadItem.Attributes["Enabled"].Value);
                            item.Frequency = uploadItem.Attributes["Frequency"].Value;
                            item.LastRunResult = uploadItem.Attributes["LastRunResult"].Value;
                            // An empty attribute becomes null, which mirrors how Serialize writes
                            // a missing LastRunTime.
                            item.LastRunTime = (uploadItem.Attributes["LastRunTime"].Value != string.Empty) ? (DateTime?)DateTime.Parse(uploadItem.Attributes["LastRunTime"].Value, CultureInfo.CurrentCulture) : null;
                            item.NextRunTime = DateTime.Parse(uploadItem.Attributes["NextRunTime"].Value, CultureInfo.CurrentCulture);
                            item.Name = uploadItem.Attributes["Name"].Value;
                            // Guid.Parse throws on a malformed id, which drops this item through
                            // the catch below.
                            item.Id = Guid.Parse(uploadItem.Attributes["Id"].Value);
                            item.SqlQueryName = uploadItem.Attributes["SqlQueryName"].Value;
                            // ProductType and UploadType may be absent from files written without
                            // them; in that case they default to the empty string instead of
                            // failing the item.
                            item.ProductType = uploadItem.Attributes["ProductType"] == null ? string.Empty : uploadItem.Attributes["ProductType"].Value;
                            item.UploadType = uploadItem.Attributes["UploadType"] == null ? string.Empty : uploadItem.Attributes["UploadType"].Value;
                            // If a source plugin is registered under the stored name, its
                            // DisplayName is shown instead; otherwise the raw stored name is kept.
                            var srcPlugin = PluginManager.GetSourcePluginByName(uploadItem.Attributes["DataSourceName"].Value);
                            item.DataSourceName = (srcPlugin != null) ? srcPlugin.DisplayName : uploadItem.Attributes["DataSourceName"].Value;

                            // An absent UploadNow attribute leaves the property at whatever value
                            // a new UploadItem has.
                            if (uploadItem.Attributes["UploadNow"] != null)
                                item.UploadNow = bool.Parse(uploadItem.Attributes["UploadNow"].Value);

                            // An absent RetryCount attribute is loaded as 0.
                            if (uploadItem.Attributes["RetryCount"] != null)
                                item.RetryCount = int.Parse(uploadItem.Attributes["RetryCount"].Value);
                            else
                                item.RetryCount = 0;

                            // The item is added only after every field has been parsed, so a
                            // failure part-way through never leaves a half-filled item in the
                            // list.
                            uploads.UploadItems.AddToList(item);
                        }
                        catch (Exception)
                        {
   
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every history entry to UploadHistory.xml; the file name is fixed, unlike the
        /// upload list.
        /// </summary>
        public static void Serialize(this UploadHistory uploadHistory)
        {
            lock (lockObject)
            {
                var xDoc = new XmlDocument();

                // Write Header
                XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", null, null);
                xDoc.AppendChild(xDec);

                //create history items
                XmlElement historyItems = xDoc.CreateElement("UploadHistory");

                // Entries are written in their current collection order; Deserialize re-sorts them
                // anyway, so this order is not relied on.
                foreach (UploadHistoryItem historyItem in uploadHistory.UploadHistoryItems)
                {
                    XmlElement xNode_Item = xDoc.CreateElement("UploadHistoryItem");
                    // CompletedOn is written in the current culture's format, and Deserialize
                    // parses it with CurrentCulture.
                    xNode_Item.SetAttribute("CompletedOn", historyItem.CompletedOn.ToString());
                    xNode_Item.SetAttribute("DataSourceName", historyItem.DataSourceName);
                    xNode_Item.SetAttribute("ErrorMessage", historyItem.ErrorMessage);
                    xNode_Item.SetAttribute("StackTrace", historyItem.StackTrace);
                    xNode_Item.SetAttribute("Result", historyItem.Result);
                    xNode_Item.SetAttribute("Name", historyItem.Name);
                    xNode_Item.SetAttribute("CompletedUploadId", historyItem.CompletedUploadId);
                    xNode_Item.SetAttribute("UploadId", historyItem.UploadId.ToString());
                    xNode_Item.SetAttribute("ProductType", historyItem.ProductType.ToString());
                    xNode_Item.SetAttribute("UploadType", historyItem.UploadType.ToString());

                    // Store element
                    historyItems.AppendChild(xNode_Item);
                }

                xDoc.AppendChild(historyItems);

                // Called while the lock is held, so this write cannot overlap a history read in
                // this process.
                SaveXml(xDoc, "UploadHistory.xml");
            }
        }

        /// <summary>
        /// Guid.Empty acts as "no filter", so this overload loads the history for every upload.
        /// </summary>
        public static void Deserialize(this UploadHistory uploadHistory)
        {
            Deserialize(uploadHistory, Guid.Empty);
        }

        /// <summary>
        /// Loads history entries into uploadHistory.UploadHistoryItems with the newest first,
        /// keeping only the entries whose UploadId equals id unless id is Guid.Empty.
        /// </summary>
        public static void Deserialize(this UploadHistory uploadHistory, Guid id)
        {
            // Matching entries are collected here first, so they can be sorted before they reach
            // the observable collection.
            var itemList = new List<UploadHistoryItem>();

            lock (lockObject)
            {
                // The collection is cleared, or created if null, before any file access, so a
                // missing file leaves it empty instead of stale.
                if (uploadHistory.UploadHistoryItems == null)
                    uploadHistory.UploadHistoryItems = new SafeObservable<UploadHistoryItem>();
                else
                    uploadHistory.UploadHistoryItems.Clear();

                // The existence check uses the same folder that LoadXml resolves, so the load
                // below only runs when the file is there.
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", "UploadHistory.xml");
                bool uploadHistoryFileExists = File.Exists(filePath);

                if (uploadHistoryFileExists == true)
                {
                    var xDoc = LoadXml("UploadHistory.xml");
                    var uploadHistoryList = xDoc.GetElementsByTagName("UploadHistoryItem");
                    foreach (XmlElement uploadHistoryItem in uploadHistoryList)
                    {
                        // For example, with id = Guid.Empty every entry passes; with a specific
                        // id, an entry whose UploadId parses to a different Guid is skipped.
                        if (id == Guid.Empty || (id != Guid.Empty && Guid.Parse(uploadHistoryItem.Attributes["UploadId"].Value) == id))
                        {
                            UploadHistoryItem item = new UploadHistoryItem();
                            // Parsed with CurrentCulture to match the format Serialize wrote.
                            item.CompletedOn = DateTime.Parse(uploadHistoryItem.Attributes["CompletedOn"].Value, CultureInfo.CurrentCulture);
                            var srcPlugin = PluginManager.GetSourcePluginByName(uploadHistoryItem.Attributes["DataSourceName"].Value);
                            item.DataSourceName = (srcPlugin != null) ? srcPlugin.DisplayName : uploadHistoryItem.Attributes["DataSourceName"].Value;
                            item.DataSourceName = uploadHistoryItem.Attributes["DataSourceName"].Value;
                            item.ErrorMessage = uploadHistoryItem.Attributes["ErrorMessage"].Value;
                            item.Name = uploadHistoryItem.Attributes["Name"].Value;
                            item.Result = uploadHistoryItem.Attributes["Result"].Value;
                            item.StackTrace = uploadHistoryItem.Attributes["StackTrace"].Value;
                            // CompletedUploadId, ProductType and UploadType fall back to empty
                            // values when absent.
                            item.CompletedUploadId = uploadHistoryItem.Attributes["CompletedUploadId"] == null ? string.Empty : uploadHistoryItem.Attributes["CompletedUploadId"].Value;
                            // A missing UploadId becomes Guid.Empty.
                            item.UploadId = uploadHistoryItem.Attributes["UploadId"] == null ? Guid.Empty : new Guid(uploadHistoryItem.Attributes["UploadId"].Value);
                            item.ProductType = uploadHistoryItem.Attributes["ProductType"] == null ? string.Empty : uploadHistoryItem.Attributes["ProductType"].Value;
                            item.UploadType = uploadHistoryItem.Attributes["UploadType"] == null ? string.Empty : uploadHistoryItem.Attributes["UploadType"].Value;
                            itemList.Add(item);
                        }
                    }

                    // Sorted newest first by CompletedOn; for example, entries completed on the
                    // 1st, 3rd and 2nd of a month are added as 3rd, 2nd, 1st.
                    itemList = itemList.OrderByDescending(x => x.CompletedOn).ToList();

                    // Items are added one at a time, which raises the collection's change
                    // notifications for each entry.
                    foreach (var item in itemList)
                        uploadHistory.UploadHistoryItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Writes one upload definition to a file named after its Id (for example
        /// "&lt;guid&gt;.xml"), with nested elements for the product and credentials, type-specific
        /// options, data source properties, headers and the weekly schedule.
        /// </summary>
        public static void Serialize(this IUpload upload)
        {
            lock (lockObject)
            {
                var xDoc = new XmlDocument();

                // Write Header
                XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", null, null);
                xDoc.AppendChild(xDec);

                // Upload is the root element, and the nested elements below are hung from it.
                XmlElement uploadNode = xDoc.CreateElement("Upload");
                uploadNode.SetAttribute("Enabled", upload.Enabled.ToString());
                uploadNode.SetAttribute("Type", upload.UploadType);
                uploadNode.SetAttribute("StartDate", upload.StartDate.ToString());
                uploadNode.SetAttribute("StartTime", upload.StartTime.ToString());
                uploadNode.SetAttribute("Id", upload.Id.ToString());
                uploadNode.SetAttribute("Name", upload.Name);

                // Credentials sit under Product, and Deserialize finds them by tag name.
                XmlElement xNodeProduct = xDoc.CreateElement("Product");
                xNodeProduct.SetAttribute("Type", upload.ProductType);

                // Username and Password are stored as attributes, with the values taken as they
                // are.
                XmlElement xNodeCredentials = xDoc.CreateElement("Credentials");
                xNodeCredentials.SetAttribute("Username", upload.Username);
                xNodeCredentials.SetAttribute("Password", upload.Password);
                xNodeProduct.AppendChild(xNodeCredentials);
                uploadNode.AppendChild(xNodeProduct);

                // Store element
                if (upload.UploadType == "Auto Notification")
                {
                    // Written only for the "Auto Notification" upload type; Deserialize reads this
                    // element only for the same type.
                    XmlElement auto = xDoc.CreateElement("AutoNotification");
                    auto.SetAttribute("TemplateName", upload.AutoNotification.TemplateName);
                    auto.SetAttribute("ContactType", upload.AutoNotification.ContactType.ToString());
                    auto.SetAttribute("TimeZone", upload.AutoNotification.TimeZoneID.ToString());
                    auto.SetAttribute("TimeToSend", upload.AutoNotification.TimeToSend);
                    uploadNode.AppendChild(auto);
                }

                // This block and the next are picked by the pair of upload type and product type.
                // Each writes its own attribute set under a Contacts element, which Deserialize
                // reads back with the matching branch.
                if (upload.UploadType == "Contacts" & (upload.ProductType == "BelveRel (North America)" || upload.ProductType == "BelveRel (Global)"))
                {
                    XmlElement contacts = xDoc.CreateElement("Contacts");
                    contacts.SetAttribute("UpdateAddressBook", upload.Contacts.UpdateAddressBook.ToString());
                    contacts.SetAttribute("ReplaceAddressBook", upload.Contacts.ReplaceAddressBook.ToString());
                    contacts.SetAttribute("EmptyGroups", upload.Contacts.EmptyGroups.ToString());
                    uploadNode.AppendChild(contacts);
                }

                // This product type stores the contact type and flags as attributes, plus one
                // RemoveByRefresh child for each removal flag that is true.
                if (upload.UploadType == "Contacts" & upload.ProductType == "Connect 5")
                {
                    XmlElement contacts = xDoc.CreateElement("Contacts");
                    contacts.SetAttribute("Type", upload.Contacts.ContactType.ToString());
                    contacts.SetAttribute("PreserveData", upload.Contacts.PreserveData.ToString());
                    contacts.SetAttribute("RefreshGroups", upload.Contacts.RefreshGroups.ToString());
                    // Flags that are false write no child at all; Deserialize sets only the flags
                    // it finds, to true.
                    XmlElement removeByRefreshes = xDoc.CreateElement("RemoveByRefreshes");

                    // Each enabled flag adds a RemoveByRefresh element whose Type string matches a
                    // case in Deserialize's switch.
                    if (upload.Contacts.RemoveByRefreshAdmin)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Admin");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshFaculty)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Faculty");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshOther)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Other");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshStudent)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Student");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshStaff)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Staff");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshResident)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Resident");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshBusiness)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Business");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshEmployee)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Employee");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    if (upload.Contacts.RemoveByRefreshProspect)
                    {
                        XmlElement removeByRefresh = xDoc.CreateElement("RemoveByRefresh");
                        removeByRefresh.SetAttribute("Type", "Prospect");
                        removeByRefreshes.AppendChild(removeByRefresh);
                    }

                    // The container is appended even when it has no children, giving an empty
                    // RemoveByRefreshes element.
                    contacts.AppendChild(removeByRefreshes);
                    uploadNode.AppendChild(contacts);
                }

                // Each entry of the DataSourceProperties dictionary becomes one DataSourceProperty
                // element holding its key and value.
                XmlElement xNode_DataSourceProperties = xDoc.CreateElement("DataSourceProperties");
                foreach (string key in upload.DataSourceProperties.Keys)
                {
                    XmlElement xNode_Property = xDoc.CreateElement("DataSourceProperty");
                    // Deserialize reads Property as the key and Value as the value.
                    xNode_Property.SetAttribute("Value", upload.DataSourceProperties[key]);
                    xNode_Property.SetAttribute("Property", key);
                    xNode_DataSourceProperties.AppendChild(xNode_Property);
                }

                uploadNode.AppendChild(xNode_DataSourceProperties);
                // Upload becomes the document root here; the Headers and Schedule elements added
                // to it afterwards still end up in the saved document.
                xDoc.AppendChild(uploadNode);

                // ContainsHeaderRow is stored on the Headers element itself, and the column
                // mappings are stored as its children.
                XmlElement headers = xDoc.CreateElement("Headers");
                headers.SetAttribute("ContainsHeaderRow", upload.ContainsHeaderRow.ToString());
                foreach (HeaderItem headerItem in upload.Headers)
                {
                    XmlElement xNode_Header = xDoc.CreateElement("Header");
                    // Position holds the header's Column index; DeserializeHeaders uses it to find
                    // the matching rebuilt header.
                    xNode_Header.SetAttribute("Position", headerItem.Column.ToString());
                    xNode_Header.SetAttribute("Name", headerItem.SelectedProductHeader);
                    headers.AppendChild(xNode_Header);
                }

                uploadNode.AppendChild(headers);

                // The schedule type is always written as "Weekly"; Reoccurs holds the NWeeks
                // interval.
                XmlElement scheduleNode = xDoc.CreateElement("Schedule");
                scheduleNode.SetAttribute("Type", "Weekly");
                scheduleNode.SetAttribute("Reoccurs", upload.Schedule.NWeeks.ToString());

                // Each selected weekday adds one WeekDay child; days that are not selected write
                // nothing.
                if (upload.Schedule.Sunday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Sunday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Monday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Monday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Tuesday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Tuesday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Wednesday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Wednesday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Thursday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Thursday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Friday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Friday");
                    scheduleNode.AppendChild(day);
                }

                if (upload.Schedule.Saturday)
                {
                    XmlElement day = xDoc.CreateElement("WeekDay");
                    day.SetAttribute("Day", "Saturday");
                    scheduleNode.AppendChild(day);
                }

                uploadNode.AppendChild(scheduleNode);
                // Saved under the upload's own Id, which is the name Deserialize and
                // DeserializeHeaders look for.
                SaveXml(xDoc, upload.Id.ToString() + ".xml");
            }
        }

        /// <summary>
        /// Fills upload from the file named after id, in the same order the file was written: base
        /// attributes, product and credentials, the type-specific options, data source properties,
        /// headers, then the schedule.
        /// </summary>
        public static void Deserialize(this IUpload upload, Guid id)
        {
            lock (lockObject)
            {
                // Every lookup below takes element [0] by tag name, so each of these elements is
                // expected once in the file.
                var xDoc = LoadXml(id.ToString() + ".xml");

                XmlNode uploadNode = xDoc.GetElementsByTagName("Upload")[0];

                upload.Id = Guid.Parse(uploadNode.Attributes["Id"].Value);
                upload.Name = uploadNode.Attributes["Name"].Value;
                upload.Enabled = bool.Parse(uploadNode.Attributes["Enabled"].Value);
                upload.UploadType = uploadNode.Attributes["Type"].Value;

                // The value is only a placeholder for the out parameter. A start date or time that
                // does not parse leaves the upload's existing value unchanged.
                var dt = DateTime.Now;

                if (DateTime.TryParse(uploadNode.Attributes["StartDate"].Value, out dt))
                    upload.StartDate = dt;

                if (DateTime.TryParse(uploadNode.Attributes["StartTime"].Value, out dt))
                    upload.StartTime = dt;

                // Product and Credentials are read before the type-specific branch, because the
                // branch conditions test ProductType.
                XmlNode xNodeProduct = xDoc.GetElementsByTagName("Product")[0];
                upload.ProductType = xNodeProduct.Attributes["Type"].Value;

                XmlNode xNodeCredentials = xDoc.GetElementsByTagName("Credentials")[0];
                upload.Username = xNodeCredentials.Attributes["Username"].Value;
                upload.Password = xNodeCredentials.Attributes["Password"].Value;
                
                // Deserialize all properties related to the upload type and/or product type
                
                if (upload.UploadType == "Auto Notification")
                {
                    // This branch and the next two mirror the three conditional blocks in
                    // Serialize. Only the first matching branch runs, and the Contacts branches
                    // are chosen by upload type together with product type.
                    XmlNode auto = xDoc.GetElementsByTagName("AutoNotification")[0];
                    upload.AutoNotification.TimeToSend = auto.Attributes["TimeToSend"].Value;
                    // Enum.Parse expects the enum member name written by ToString in Serialize.
                    upload.AutoNotification.ContactType = (ContactTypeEnum)Enum.Parse(typeof(ContactTypeEnum), auto.Attributes["ContactType"].Value);
                    upload.AutoNotification.TemplateName = auto.Attributes["TemplateName"].Value;
                    upload.AutoNotification.TimeZoneID = (ConnectTimeZoneEnum)Enum.Parse(typeof(ConnectTimeZoneEnum), auto.Attributes["TimeZone"].Value);
                }
                else if (upload.UploadType == "Contacts" & (upload.ProductType == "BelveRel (North America)" || upload.ProductType == "BelveRel (Global)"))
                {
                    XmlNode contacts = xDoc.GetElementsByTagName("Contacts")[0];
                    upload.Contacts.UpdateAddressBook = bool.Parse(contacts.Attributes["UpdateAddressBook"].Value);
                    upload.Contacts.ReplaceAddressBook = bool.Parse(contacts.Attributes["ReplaceAddressBook"].Value);
                    upload.Contacts.EmptyGroups = bool.Parse(contacts.Attributes["EmptyGroups"].Value);
                }
                else if (upload.UploadType == "Contacts" & upload.ProductType == "Connect 5")
                {
                    // Contact type and flags are read from attributes; the removal flags come from
                    // the RemoveByRefresh children.
                    XmlNode contacts = xDoc.GetElementsByTagName("Contacts")[0];

                    upload.Contacts.ContactType = (ContactTypeEnum)Enum.Parse(typeof(ContactTypeEnum), contacts.Attributes["Type"].Value);
                    upload.Contacts.PreserveData = bool.Parse(contacts.Attributes["PreserveData"].Value);
                    upload.Contacts.RefreshGroups = bool.Parse(contacts.Attributes["RefreshGroups"].Value);

                    // Removal flags are only set to true. A flag already true on this object stays
                    // true even if the file has no element for it.
                    foreach (XmlElement removeByRefresh in xDoc.GetElementsByTagName("RemoveByRefresh"))
                    {

                        // An unknown Type string matches no case and is ignored.
                        switch (removeByRefresh.Attributes["Type"].Value)
                        {
                            case "Admin":
                                upload.Contacts.RemoveByRefreshAdmin = true;
                                break;
                            case "Faculty":
                                upload.Contacts.RemoveByRefreshFaculty = true;
                                break;
                            case "Other":
                                upload.Contacts.RemoveByRefreshOther = true;
                                break;
                            case "Student":
                                upload.Contacts.RemoveByRefreshStudent = true;
                                break;
                            case "Staff":
                                upload.Contacts.RemoveByRefreshStaff = true;
                                break;
                            case "Resident":
                                upload.Contacts.RemoveByRefreshResident = true;
                                break;
                            case "Business":
                                upload.Contacts.RemoveByRefreshBusiness = true;
                                break;
                            case "Employee":
                                upload.Contacts.RemoveByRefreshEmployee = true;
                                break;
                            case "Prospect":
                                upload.Contacts.RemoveByRefreshProspect = true;
                                break;
                        }
                    }
                }

                // Deserialize all properties related to the currently selected DataSource

                upload.DataSourceProperties.Clear();
                // The dictionary is cleared first, so the file's entries replace any existing keys
                // instead of clashing with them on Add.
                var dataSourcePropertyList = xDoc.GetElementsByTagName("DataSourceProperty");
                foreach (XmlElement dataSourceProperty in dataSourcePropertyList)
                {
                    // Property is the key and Value is the value, matching the way Serialize wrote
                    // them.
                    upload.DataSourceProperties.Add(dataSourceProperty.Attributes["Property"].Value, dataSourceProperty.Attributes["Value"].Value);
                }

                // Deserialize header information from the xml file

                XmlNode headers = xDoc.GetElementsByTagName("Headers")[0];
                // Must be set before the headers are rebuilt, because the source plugin's GetData
                // receives the whole upload object.
                upload.ContainsHeaderRow = bool.Parse(headers.Attributes["ContainsHeaderRow"].Value);

                // Rebuilds the headers from row 0 of the sample data and applies the mappings from
                // this same document, with no second file load.
                DeserializeHeaders(upload, xDoc, 0);

                // Deserialize schedule properties
                XmlNode xNodeSchedule = xDoc.GetElementsByTagName("Schedule")[0];
                // NWeeks is parsed from Reoccurs, the interval Serialize writes.
                upload.Schedule.NWeeks = int.Parse(xNodeSchedule.Attributes["Reoccurs"].Value);

                var weekDayList = xDoc.GetElementsByTagName("WeekDay");
                // Like the removal flags, each weekday is only set to true; days already selected
                // on the object are not cleared.
                foreach (XmlElement weekday in weekDayList)
                {
                    switch (weekday.Attributes["Day"].Value)
                    {
                        case "Sunday":
                            upload.Schedule.Sunday = true;
                            break;
                        case "Monday":
                            upload.Schedule.Monday = true;
                            break;
                        case "Tuesday":
                            upload.Schedule.Tuesday = true;
                            break;
                        case "Wednesday":
                            upload.Schedule.Wednesday = true;
                            break;
                        case "Thursday":
                            upload.Schedule.Thursday = true;
                            break;
                        case "Friday":
                            upload.Schedule.Friday = true;
                            break;
                        case "Saturday":
                            upload.Schedule.Saturday = true;
                            break;
                        default:
                            break;
                    }
                }

                // The data source properties now match the file. The false value lets
                // DeserializeHeaders apply the saved mappings instead of taking its early return
                // for changed delimited-text properties.
                upload.DataSourcePropertiesChanged = false;
            }

        }

        /// <summary>
        /// Rebuilds headers from the first sample row and applies the mappings saved in the
        /// upload's file.
        /// </summary>
        public static void DeserializeHeaders(this IUpload upload, Guid id)
        {
            DeserializeHeaders(upload, id, 0);
        }

        /// <summary>
        /// rowNumber picks which row of the source sample data supplies the header names. LoadXml
        /// may return null for a missing file, and the private overload then applies no mappings.
        /// </summary>
        public static void DeserializeHeaders(this IUpload upload, Guid id, int rowNumber)
        {
            var doc = LoadXml(id.ToString() + ".xml");

            DeserializeHeaders(upload, doc, rowNumber);
        }

        /// <summary>
        /// Builds new header items from the live source data first. It then copies each saved
        /// column mapping onto the header at the same Position.
        /// </summary>
        private static void DeserializeHeaders(this IUpload upload, XmlDocument doc, int rowNumber)
        {
            // Runs before the null check on doc, so headers are rebuilt from the source even when
            // there is no saved file to take mappings from.
            AddHeaders(upload, rowNumber);
            // Mappings are applied only when there is a document and at least one header was
            // built.
            if (doc != null && upload.Headers != null && upload.Headers.Count > 0)
            {
                // For a delimited text file whose source properties have changed, the saved
                // mappings are skipped, so the fresh headers keep their default selections.
                if (upload.DataSourceProperties["Name"].Equals("Delimited Text File") && upload.DataSourcePropertiesChanged == true)
                {
                    return;
                }

                // Each saved Header element is matched to a rebuilt header by column index.
                foreach (XmlElement header in doc.GetElementsByTagName("Header"))
                {
                    try
                    {
                        // For example, a saved Header with Position "2" and Name "Email" sets
                        // SelectedProductHeader on the header whose Column is 2. If no header has
                        // that column, or Position does not parse, First or int.Parse throws and
                        // that mapping is skipped.
                        upload.Headers.First(x => x.Column == int.Parse(header.Attributes["Position"].Value)).SelectedProductHeader = header.Attributes["Name"].Value;
                        
                    }
                    catch
                    { 
                    
                    }

                }
            }
        }

        /// <summary>
        /// Replaces upload.Headers with one HeaderItem for each cell of sample row rowNumber. Each
        /// item is given the target plugin's header list for this upload.
        /// </summary>
        private static void AddHeaders(IUpload upload, int rowNumber)
        {
            // A null upload returns at once, leaving nothing changed.
            if (upload == null)
                return;

            // The target plugin is looked up by ProductType and the source plugin by the "Name"
            // data source property.
            var tPlugin = PluginManager.GetTargetPluginByName(upload.ProductType);
            var srcPlugin = PluginManager.GetSourcePluginByName(upload.DataSourceProperties["Name"]);

            // If either plugin is not registered, the method returns before Headers is cleared, so
            // the existing headers are kept.
            if (tPlugin == null || srcPlugin == null)
                return;

            // Starts empty, so a failed GetData below leaves zero rows instead of null.
            IList<IList<string>> sampleData = new List<IList<string>>();

            // Any failure while reading sample data is swallowed; the headers are then cleared and
            // stay empty.
            try
            {
                // The cache is cleared first, so GetData reads the source again with the upload's
                // current settings.
                srcPlugin.ClearCachedData();
                sampleData = srcPlugin.GetData(upload);
            }
            catch (Exception)
            {

            }

            // Cleared only after both plugins were found and the data read was attempted.
            upload.Headers.Clear();

            try
            {
                // With no sample rows, the header list stays empty.
                if (sampleData.Count > 0)
                {
                    // If rowNumber is past the last sample row, the indexer throws and the error
                    // is logged below, leaving the headers empty.
                    for (int i = 0; i < sampleData[rowNumber].Count; i++)
                    {
                        // The cell text is the header name and i is its Column, the zero-based
                        // position that saved mappings use.
                        upload.Headers.Add(new HeaderItem(sampleData[rowNumber][i], i, tPlugin.GetHeaders(upload)));
                    }
                }
            }
            catch (Exception uploadEx)
            {
                // Any failure while building headers is logged with error number 90100; the
                // headers built so far are kept.
                Logger.Error("Error 90100 - The selected data file was not available for processing.  Please select another file.", uploadEx);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes doc to fileName inside the data folder, opening the file with FileShare.None, and
        /// tries again as long as the failure message mentions another process.
        /// </summary>
        private static void SaveXml(XmlDocument doc, string fileName)
        {
            // The loop ends only after a successful save; other errors leave it by being rethrown.
            bool isComplete = false;
            while (isComplete == false)
            {
                try
                {
                    // The full path is built as common application data plus a fixed subfolder and
                    // fileName, the same path that LoadXml reads.
                    var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader", fileName);

                    // An existing file is opened and truncated instead of recreated.
                    if (File.Exists(filePath) == true)
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.None))
                        {
                            // Truncating first makes sure that a new document shorter than the old
                            // one leaves no stale bytes after its end.
                            fs.SetLength(0);
                            fs.Flush();
                            doc.Save(fs);
                        }
                    }
                    else
                    {
                        // FileMode.Create makes a new file; the folder must already exist, or the
                        // FileStream constructor throws and the error is rethrown below.
                        using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {

                            doc.Save(fs);

                        }
                    }
                }
                catch (Exception ex)
                {
                    // A lock held by another process is detected from the exception message text,
                    // and the whole open-and-save step is repeated at once.
                    if (ex.Message.Contains("another process"))
                    {
                        isComplete = false;
                        continue;
                    }

                    // Any other error reaches the caller unchanged.
                    throw;
                }

                // Set only after the save completes without an exception.
                isComplete = true;
            }
        }


        /// <summary>
        /// Loads fileName from the data folder, or returns null when the file is missing, and
        /// retries while another process holds it.
        /// </summary>
        private static XmlDocument LoadXml(string fileName)
        {
            var doc = new XmlDocument();
            // With no resolver, the load does not fetch external DTDs or entities.
            doc.XmlResolver = null;

            bool isComplete = false;
            while (isComplete == false)
            {
                try
                {
                    // The path is built twice here, in the same way as in SaveXml.
                    if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Corvanta", "Connect", "Data Uploader", fileName)))
                    {
                        doc.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            "Corvanta", "Connect", "Data Uploader", fileName));
                    }
                    else
                    {
                        // A missing file returns null instead of throwing, and callers test for
                        // null before using the result.
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // A file held by another process is detected from the message text and the
                    // load is tried again; other errors are rethrown.
                    if (ex.Message.Contains("another process"))
                    {
                        isComplete = false;
                        continue;
                    }

                    throw;
                }

                isComplete = true;
            }

            // Reached only after a load completed without an exception.
            return doc;
        }

        #endregion
    }
}
