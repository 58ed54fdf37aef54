/*
 * Exposes a target plugin that turns an uploaded grid of strings into address book contacts and
 * posts them through VeldavanAddressbookService. Construction fixes the header names offered for
 * mapping and the single upload type, and reads a batch limit from configuration. Transfer picks
 * the overwrite mode from the upload settings. It then has GenerateContacts build one contact per
 * data row, keyed by the header row, and sends all contacts in one request or, past the limit, in
 * several requests of at most the limit each. The service's response text is handed back to the
 * caller.
 */
using DataWizardNG.Plugins.Api.Interfaces;
using System.Collections.Generic;

namespace DataWizardNG.Plugins.Target.DordeDex
{
    using DataWizardNG.Plugins.Target.DordeDex.BelveRelService;
    using System;
    using System.Configuration;
    using System.Windows;
    using System.Text.RegularExpressions;
    using System.Linq;

    public class TargetPlugin : ITargetPlugin
    {
        /// <summary>
        /// Built once in the constructor and handed out as the same instance by GetHeaders, so a
        /// caller that changes it changes what later calls see.
        /// </summary>
        private IList<string> headers;
        /// <summary>
        /// Holds the one upload type, "Contacts"; the UploadTypes property returns this same list
        /// instance.
        /// </summary>
        private IList<string> uploadTypes;
        /// <summary>
        /// This is read once per instance from the "BelveRel_MaxContacts" connection string. A
        /// value that is not an integer makes construction throw, and 0 turns batching off.
        /// </summary>
        private int MaxContacts = Convert.ToInt32(ConfigurationManager.ConnectionStrings["BelveRel_MaxContacts"].ConnectionString);

        /// <summary>
        /// Field initializers such as MaxContacts run before this body, so a failure reading the
        /// configuration stops construction before either list is built.
        /// </summary>
        public TargetPlugin()
        {
            this.CreateHeaders();
            this.CreateUploadTypes();
        }

        /// <summary>
        /// Parsed from the same constant on every read, so every call yields an equal Guid.
        /// </summary>
        public Guid Id
        {
            get
            {
                return Guid.Parse("66C814FF-A9D1-41D8-B308-CAE89F5E1AED");
            }
        }

        public String Name
        {
            get
            {
                return "BelveRel (North America)";
            }
        }

        /// <summary>
        /// Returns the same text as Name.
        /// </summary>
        public String DisplayName
        {
            get
            {
                return "BelveRel (North America)";
            }
        }

        /// <summary>
        /// The upload is not consulted; every upload gets the same list, which includes "Ignore"
        /// and the ten numbered group name and description pairs.
        /// </summary>
        public IList<string> GetHeaders(DataWizardNG.Data.Configuration.IUpload upload)
        {
            return this.headers;
        }

        public IList<string> UploadTypes
        {
            get
            {
                return this.uploadTypes;
            }
        }

        /// <summary>
        /// Needs data to hold a header row first, and each later row becomes one contact. The
        /// returned string is the Response of the last request sent, so when contacts are split
        /// into batches the earlier batches' responses are not returned. Exceptions from the
        /// service, such as a rejected login, propagate to the caller.
        /// </summary>
        public String Transfer(DataWizardNG.Data.Configuration.IUpload upload, IList<IList<String>> data)
        {
            VeldavanAddressbookService TPost;
            AddressbookRequest request = new AddressbookRequest();
            AddressbookResponse response = new AddressbookResponse();

            // The upload's credentials go into the security header that the service writes into
            // each request.
            TPost = new VeldavanAddressbookService(upload.Username, upload.Password);
            
            // Must run before batching, because the first batch copies request.Overwrite.
            GetOverwriteSetting(upload, request);

            // Fills request.Addressbook.Contact, whose count decides below whether to split the
            // send.
            GenerateContacts(data, request);

            //Handle MaxContact size
            if (request.Addressbook.Contact.Count > this.MaxContacts && this.MaxContacts != 0)
            {
                //Generate a list of CoreAddressbookContact serperated by limit

                List<IEnumerable<ContactType>> ContactOuterList = new List<IEnumerable<ContactType>>();

                // Steps the start index by MaxContacts. For example 2500 contacts with a limit of
                // 1000 give starts 0, 1000 and 2000, and so batches of 1000, 1000 and 500.
                for (int CoreAddressbookContactCount = 0; CoreAddressbookContactCount < request.Addressbook.Contact.Count(); CoreAddressbookContactCount += this.MaxContacts)
                {
                    // Skip and Take are lazy; each slice is only evaluated when ToList runs below,
                    // over the contact list as it is at that moment.
                    IEnumerable<ContactType> ContactInnerList = request.Addressbook.Contact.Skip(CoreAddressbookContactCount).Take(this.MaxContacts);
                    ContactOuterList.Add(ContactInnerList);                    
                }

                // Marks the first batch, the only one that carries the overwrite mode chosen from
                // the upload settings.
                bool firstgo = true;

                //Generate numerous addressbookrequests for each part of the list of CoreAddressbookContact
                foreach (IEnumerable<ContactType> IcoreAddressbookContact in ContactOuterList)
                {
                    // Each batch gets a fresh request, so only the Overwrite value and the
                    // contacts set here are sent.
                    AddressbookRequest insideRequest = new AddressbookRequest();
                    if (firstgo)
                    {
                        insideRequest.Overwrite = request.Overwrite;
                    }
                    else
                    {
                        // Later batches use OverwriteType.false, so the overwrite mode is not
                        // applied again after the first batch has been sent.
                        insideRequest.Overwrite = OverwriteType.@false;
                    }

                    // ToList copies the slice into the new request's own list.
                    insideRequest.Addressbook.Contact = IcoreAddressbookContact.ToList<ContactType>();

                    //Post request and get response, overwrite response if exists
                    response = TPost.Addressbook(insideRequest);

                    // Cleared after the first send, so every later pass takes the else branch
                    // above.
                    firstgo = false;
                }
                TPost = null;
                // Only the last batch's response reaches the caller.
                return response.Response;
            }
            else
            {
                // At or under the limit, or with a limit of 0, all contacts go in one request.
                response = TPost.Addressbook(request);
                TPost = null;
                return response.Response;
            }
        }

        /// <summary>
        /// Reads data[0] as the header row and builds one contact from each later row, appending it
        /// to request.Addressbook. A column is used only when its header text matches a recognised
        /// name exactly; other columns, including ones headed "Ignore", are never read. Each row
        /// must have at least as many cells as the highest column index looked up, or the indexer
        /// throws, and empty data throws at data[0].
        /// </summary>
        private static void GenerateContacts(IList<IList<String>> data, AddressbookRequest request)
        {
            // Uses the default case-sensitive comparison, so a header "first name" would not match
            // "FIRST NAME".
            Dictionary<String, int> headerLookup = new Dictionary<String, int>();
            for (int i = 0; i < data[0].Count; i++ )
            {
                // When two columns carry the same header text, the later one is read.
                headerLookup[data[0][i]] = i;
            }

            // Skips the header row by position, so a later row that repeats the header text is
            // still imported as a contact.
            bool firstrow = true;
            foreach (IList<String> row in data)
            {
                if (!firstrow)
                {
                    ContactType singleContact = new ContactType();
                    // Both flags start false, so gender and date of birth are left out of the
                    // contact unless a valid value is read below.
                    singleContact.ContactDetails.GenderSpecified = false;
                    singleContact.ContactDetails.DOBSpecified = false;
                    //Generate Single Contact for the AddressbookRequest
                    //check each valid field to see if it is populated
                    if (headerLookup.ContainsKey("FIRST NAME"))
                    {
                        singleContact.ContactDetails.Firstname = row[headerLookup["FIRST NAME"]];
                    }
                    if (headerLookup.ContainsKey("LAST NAME"))
                    {
                        singleContact.ContactDetails.Lastname = row[headerLookup["LAST NAME"]];
                    }
                    if (headerLookup.ContainsKey("UNIQUE ID"))
                    {
                        singleContact.ContactDetails.UniqueId = row[headerLookup["UNIQUE ID"]];
                    }
                    if (headerLookup.ContainsKey("PHONE NUMBER"))
                    {
                        string phonenumber = null;
                        try
                        {
                            // Only digits are kept. Ten digits that do not start with 1 are
                            // treated as a North American number and get "+1", so "(555) 123-4567"
                            // becomes "+15551234567". Any other digit string only gets "+", so
                            // "1-555-123-4567" also becomes "+15551234567". An empty cell stays
                            // empty.
                            Regex rgx = new Regex("[^\\d]");
                            phonenumber = rgx.Replace(row[headerLookup["PHONE NUMBER"]], "");
                        }
                        catch(System.ArgumentException)
                        {
                        }

                        if (phonenumber.Length == 10 && !(Convert.ToInt32(phonenumber.Substring(0, 1)) == 1) )
                        {
                            phonenumber = "+1" + phonenumber;
                        }
                        else if (phonenumber.Length > 0)
                        {
                            phonenumber = "+" + phonenumber;
                        }
                        singleContact.ContactDetails.Phonenumber = phonenumber;
                    }
                    if (headerLookup.ContainsKey("EMAIL"))
                    {
                        singleContact.ContactDetails.Email = row[headerLookup["EMAIL"]];
                    }
                    if (headerLookup.ContainsKey("GENDER"))
                    {
                        // Trim and ToUpper let " male " and "m" match as well; any other text,
                        // including an empty cell, falls to the last branch.
                        string gender = row[headerLookup["GENDER"]].Trim().ToUpper();
                        if (gender == "M" || gender == "MALE")
                        {
                            singleContact.ContactDetails.Gender = GenderType.Male;
                            singleContact.ContactDetails.GenderSpecified = true;
                        }
                        else if (gender == "F" || gender == "FEMALE")
                        {
                            singleContact.ContactDetails.Gender = GenderType.Female;
                            singleContact.ContactDetails.GenderSpecified = true;
                        }
                        else
                        {
                            // GenderType.NULL with GenderSpecified false keeps gender out of the
                            // contact even when the column is present.
                            singleContact.ContactDetails.Gender = GenderType.NULL;
                            singleContact.ContactDetails.GenderSpecified = false;
                        }
                    }
                    if (headerLookup.ContainsKey("HOUSE NUMBER"))
                    {
                        singleContact.ContactDetails.HouseNumber = row[headerLookup["HOUSE NUMBER"]];
                    }
                    if (headerLookup.ContainsKey("ADDRESS 1"))
                    {
                        singleContact.ContactDetails.Address1 = row[headerLookup["ADDRESS 1"]];
                    }
                    if (headerLookup.ContainsKey("ADDRESS 2"))
                    {
                        singleContact.ContactDetails.Address2 = row[headerLookup["ADDRESS 2"]];
                    }
                    if (headerLookup.ContainsKey("CITY"))
                    {
                        singleContact.ContactDetails.City = row[headerLookup["CITY"]];
                    }
                    if (headerLookup.ContainsKey("COUNTY"))
                    {
                        singleContact.ContactDetails.County = row[headerLookup["COUNTY"]];
                    }
                    // The STATE column is written to County, and since it is checked after COUNTY
                    // its value replaces one taken from that column.
                    if (headerLookup.ContainsKey("STATE"))
                    {
                        singleContact.ContactDetails.County = row[headerLookup["STATE"]];
                    }
                    if (headerLookup.ContainsKey("COUNTRY"))
                    {
                        singleContact.ContactDetails.Country = row[headerLookup["COUNTRY"]];
                    }
                    // POST CODE, ZIP CODE and ZIPCODE all fill Postcode; when more than one is
                    // present, the last checked, ZIPCODE, wins.
                    if (headerLookup.ContainsKey("POST CODE"))
                    {
                        singleContact.ContactDetails.Postcode = row[headerLookup["POST CODE"]];
                    }
                    if (headerLookup.ContainsKey("ZIP CODE"))
                    {
                        singleContact.ContactDetails.Postcode = row[headerLookup["ZIP CODE"]];
                    }
                    if (headerLookup.ContainsKey("ZIPCODE"))
                    {
                        singleContact.ContactDetails.Postcode = row[headerLookup["ZIPCODE"]];
                    }
                    // DateTime.TryParse uses the current culture, so "03/04/1990" reads as March
                    // or April depending on the machine's settings; text that does not parse
                    // leaves DOB unset.
                    if (headerLookup.ContainsKey("DATE OF BIRTH"))
                    {
                        DateTime result;
                        if (DateTime.TryParse(row[headerLookup["DATE OF BIRTH"]], out result))
                        {
                            singleContact.ContactDetails.DOB = result;
                            singleContact.ContactDetails.DOBSpecified = true;
                        }
                        else
                        {
                            singleContact.ContactDetails.DOBSpecified = false;
                        }
                    }
                    if (headerLookup.ContainsKey("NOTES"))
                    {
                        singleContact.ContactDetails.Notes = row[headerLookup["NOTES"]];
                    }
                    // Up to ten numbered group slots are read in order. Each present name column
                    // adds one group, even when its cell is empty, and a description is set only
                    // when the matching description column exists.
                    if (headerLookup.ContainsKey("1: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["1: GROUP NAME"]];
                        if (headerLookup.ContainsKey("1: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["1: GROUP DESCRIPTION"]];
                        }
                        // Only GroupDetails is added to the contact; the GroupType wrapper is not
                        // kept.
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("2: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["2: GROUP NAME"]];
                        if (headerLookup.ContainsKey("2: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["2: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("3: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["3: GROUP NAME"]];
                        if (headerLookup.ContainsKey("3: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["3: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("4: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["4: GROUP NAME"]];
                        if (headerLookup.ContainsKey("4: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["4: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("5: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["5: GROUP NAME"]];
                        if (headerLookup.ContainsKey("5: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["5: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("6: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["6: GROUP NAME"]];
                        if (headerLookup.ContainsKey("6: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["6: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("7: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["7: GROUP NAME"]];
                        if (headerLookup.ContainsKey("7: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["7: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("8: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["8: GROUP NAME"]];
                        if (headerLookup.ContainsKey("8: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["8: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("9: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["9: GROUP NAME"]];
                        if (headerLookup.ContainsKey("9: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["9: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    if (headerLookup.ContainsKey("10: GROUP NAME"))
                    {
                        GroupType singleGroup = new GroupType();
                        singleGroup.GroupDetails.Name = row[headerLookup["10: GROUP NAME"]];
                        if (headerLookup.ContainsKey("10: GROUP DESCRIPTION"))
                        {
                            singleGroup.GroupDetails.Description = row[headerLookup["10: GROUP DESCRIPTION"]];
                        }
                        singleContact.AssociatedGroups.Add(singleGroup.GroupDetails);
                    }
                    
                    // AddContact appends to request.Addressbook, whose contact list Transfer later
                    // counts and splits.
                    request.Addressbook.AddContact(singleContact);
                }
                firstrow = false;
            }
        }

        /// <summary>
        /// Checks the flags in order, so UpdateAddressBook wins over ReplaceAddressBook. Replace
        /// with EmptyGroups maps to contacts and Replace without it maps to all. When neither flag
        /// is set, request.Overwrite keeps the value the request was created with.
        /// </summary>
        private static void GetOverwriteSetting(DataWizardNG.Data.Configuration.IUpload upload, AddressbookRequest request)
        {
            if (upload.Contacts.UpdateAddressBook)
            {
                request.Overwrite = OverwriteType.@false;
            }
            else if (upload.Contacts.ReplaceAddressBook && upload.Contacts.EmptyGroups)
            {
                request.Overwrite = OverwriteType.contacts;
            }
            else if (upload.Contacts.ReplaceAddressBook && !upload.Contacts.EmptyGroups)
            {
                request.Overwrite = OverwriteType.all;
            }
        }

        /// <summary>
        /// Returns a new empty list on each call, so this plugin names no column as required.
        /// </summary>
        public IList<string> GetRequiredHeaders(DataWizardNG.Data.Configuration.IUpload upload)
        {
            return new List<string>();
        }

        /// <summary>
        /// This plugin offers no results view; every call throws NotSupportedException.
        /// </summary>
        public FrameworkElement GetResultsView(string importId, DataWizardNG.Data.Configuration.IUpload upload)
        {
            throw new NotSupportedException();
        }

        private void CreateUploadTypes()
        {
            this.uploadTypes = new List<string>();
            this.uploadTypes.Add("Contacts");
        }

        /// <summary>
        /// Sets the header names offered for mapping. GenerateContacts also recognises COUNTY, POST
        /// CODE and ZIP CODE, which are not in this list.
        /// </summary>
        private void CreateHeaders()
        {
            this.headers = new List<string>();
            this.headers.Add("Ignore");
            this.headers.Add("FIRST NAME");
            this.headers.Add("LAST NAME");
            this.headers.Add("UNIQUE ID");
            this.headers.Add("PHONE NUMBER");
            this.headers.Add("EMAIL");
            this.headers.Add("GENDER");
            this.headers.Add("HOUSE NUMBER");
            this.headers.Add("ADDRESS 1");
            this.headers.Add("ADDRESS 2");
            this.headers.Add("CITY");
            this.headers.Add("STATE");
            this.headers.Add("COUNTRY");
            this.headers.Add("ZIPCODE");
            this.headers.Add("DATE OF BIRTH");
            this.headers.Add("NOTES");

            this.headers.Add("1: GROUP NAME");
            this.headers.Add("1: GROUP DESCRIPTION");
            this.headers.Add("2: GROUP NAME");
            this.headers.Add("2: GROUP DESCRIPTION");
            this.headers.Add("3: GROUP NAME");
            this.headers.Add("3: GROUP DESCRIPTION");
            this.headers.Add("4: GROUP NAME");
            this.headers.Add("4: GROUP DESCRIPTION");
            this.headers.Add("5: GROUP NAME");
            this.headers.Add("5: GROUP DESCRIPTION");
            this.headers.Add("6: GROUP NAME");
            this.headers.Add("6: GROUP DESCRIPTION");
            this.headers.Add("7: GROUP NAME");
            this.headers.Add("7: GROUP DESCRIPTION");
            this.headers.Add("8: GROUP NAME");
            this.headers.Add("8: GROUP DESCRIPTION");
            this.headers.Add("9: GROUP NAME");
            this.headers.Add("9: GROUP DESCRIPTION");
            this.headers.Add("10: GROUP NAME");
            this.headers.Add("10: GROUP DESCRIPTION");
        }
    }
}
