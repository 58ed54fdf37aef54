/*
 * Turns the wizard's mapped rows into address book contacts and uploads them to the address book
 * web service. The constructor builds the header and upload type lists once; GetHeaders and
 * UploadTypes hand those same instances back to the wizard. Transfer is the entry point: it sets
 * the overwrite mode from the upload's contact options, builds one contact per data row through
 * GenerateContacts, then sends one request, or several batches of at most MaxContacts when the
 * configured limit is above zero and smaller than the contact count. Only the last service
 * response text is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataWizardNG.Plugins.Api.Interfaces;
using DataWizardNG.Data.Configuration;
using System.Collections;
using DataWizardNG.Plugins.Target.DordeDex.BelveRelService;
using VeldavanAddressbookService = DataWizardNG.Plugins.Target.DordeDex.VeldavanAddressbookService;

namespace DataWizardNG.Plugins.Target.BelveRel
{
    /// <summary>
    /// Target plugin whose column names come from CreateHeaders. GenerateContacts matches those
    /// names against the first data row, so the spellings in both places must stay identical.
    /// </summary>
    public class TargetPlugin : ITargetPlugin
    {
        // member holds headers
        private IList<string> headers;
        /// <summary>
        /// Built once in the constructor, holding the single value "Contacts". The UploadTypes
        /// property returns this list itself, not a copy, so any change a caller makes is seen by
        /// later callers.
        /// </summary>
        private IList<string> uploadTypes;

        // get the max number of contacts sent in one request
        private int MaxContacts = Convert.ToInt32(System.Configuration.ConfigurationManager.ConnectionStrings["BelveRel_MaxContacts"].ConnectionString);


        // constructor for plugin 
        public TargetPlugin()
        {
            // Both lists are filled here, before any caller can read them; GetHeaders and
            // UploadTypes would return null if these calls were removed.
            CreateHeaders();
            CreateUploadTypes();
        }

        
        public Guid Id
        {
            // The Guid is parsed from a constant on every call, so each call returns the same
            // value.
            get { return Guid.Parse("66C814FF-A9D1-41D8-B308-CAE89F5E1AED"); }
        }


        public string Name
        {
            get { return "BelveRel (Global)"; }
        }


        public string DisplayName
        {
            get { return "BelveRel (Global)"; }
        }


        //returns available headers
        public IList<string> GetHeaders(IUpload upload)
        {
            // The upload argument is ignored, and every caller gets the same shared list built by
            // CreateHeaders.
            return headers;
        }
        

        public IList<string> UploadTypes
        {
            get { return uploadTypes; }
        }


        /// <summary>
        /// Builds the full contact list first and only then decides whether to batch. Example with
        /// MaxContacts 1000 and 2500 contacts: batches start at 0, 1000 and 2000 and hold 1000,
        /// 1000 and 500 contacts. With MaxContacts 0, or 2500 or fewer contacts against a limit of
        /// 2500, a single request carries everything. The returned string comes from the final call
        /// only, so replies from earlier batches are discarded.
        /// </summary>
        public string Transfer(IUpload upload, IList<IList<string>> data)
        {
            // create an instance of the service
            VeldavanAddressbookService service = new VeldavanAddressbookService(upload.Username, upload.Password);

            // create an instance of the request type needed by the service
            AddressbookRequest request = new AddressbookRequest();

            // create an instance of the response type needed for the service response
            AddressbookResponse response = new AddressbookResponse();

            // based on the contact type set whether the addressbook will be overwritten or not
           GetOverwriteSetting(upload, request);
            
            // generate our contacts based on mapped fields
            GenerateContacts(data, request);
                     
            // get the number of contacts 
            int numContacts = request.Addressbook.Contact.Count;

             // Disable max contacts if set to 0
            if ((numContacts > MaxContacts)&  (!(MaxContacts == 0)))
            {
                // create a list to store the separated addressbooks
                List<IEnumerable<ContactType>> contactlist = new List<IEnumerable<ContactType>>();

                // loops through the contacts and add them to the list
                for (int i = 0; i < request.Addressbook.Contact.Count(); i+= MaxContacts)
                {
                    // Skip and Take are deferred, so each slice is read from the contact list only
                    // when ToList runs below. That is why the list must not change between slicing
                    // and sending.
                    IEnumerable<ContactType> newSet = request.Addressbook.Contact.Skip(i).Take(MaxContacts);
                    contactlist.Add(newSet);
                }

                // set to track whether we're creating the first set, which should be overwritten, or subsequent sets, which should not
                bool overwrite = true;

                // loop through the items and add them all
                foreach (IEnumerable<ContactType> contacts in contactlist)
                {
                    // Each batch gets its own request, so contacts from one batch are never
                    // carried into the next.
                    AddressbookRequest addrequest = new AddressbookRequest();

                    // set the overwrite paramter, whether true or false
                    if (overwrite)
                    {
                        // Only the first batch carries the replace or update mode chosen by
                        // GetOverwriteSetting. A replace therefore clears the address book once,
                        // before the first batch is added.
                        addrequest.Overwrite = request.Overwrite;
                    }
                    else
                    {
                        // Later batches must not overwrite, or each batch would wipe out the
                        // contacts the earlier batches had just uploaded.
                        addrequest.Overwrite = OverwriteType.@false;
                    }

                    // add over the contacts from the contacts list into the request
                    addrequest.Addressbook.Contact = contacts.ToList();
                    // Calls are made one after another, in batch order. An exception from any call
                    // ends the loop, and batches already sent stay sent.
                    response = service.Addressbook(addrequest);

                    // update track overwrite value
                    overwrite = false;

                }
                service = null;
                // Returns the reply to the last batch only.
                return response.Response;
            }
            else
            {
                // get the response from the service and return it
                response = service.Addressbook(request);
                // The single-request path, taken when batching is disabled or the contact count
                // fits within the limit.
                service = null;
                return response.Response;
            }



        }


        /// <summary>
        /// Treats data[0] as the header row and every later row as one contact, reading cells by
        /// header name rather than by position. Headers this method doesn't check for are ignored.
        /// An empty data list makes data[0] throw, and a row shorter than the header row throws
        /// when one of its mapped cells is read.
        /// </summary>
        private static void GenerateContacts(IList<IList<string>> data, AddressbookRequest request)
        {
             // local variables to store common lookups and define new contacts
            Dictionary<string, int> header_lookup = new Dictionary<string, int>();
            ContactType newContact;
            // True only while the header row is being visited, so that row is never turned into a
            // contact.
            bool skip = true;
            string gendervalue;
            string dobvalue;
            DateTime dob;

            // create a dictionary with the header lookups so that we can find data based on the headers
            // we should already have in the IList
            for (int i = 0; i < data[0].Count(); i++)
            {
                // When two columns carry the same header, the later one is read.
                header_lookup[data[0][i]] = i;
            }
            

            // Generate each contact and add to the overall addressbook
            foreach (IList<string> row in data)
            {
                // Skip over the first row which has the headings
                if (!skip)
                {
                    // create new contact, we'll be adding this to the addressbook
                    newContact = new ContactType();

                    // set the visibility of the hidden fields which indicates they are a valid value
                    newContact.ContactDetails.GenderSpecified = false;
                    // Both flags start false, so gender and date of birth are left out of the
                    // serialized contact unless a valid value is parsed below.
                    newContact.ContactDetails.DOBSpecified = false;
                    
                    // set our basic properties as long as they map to a header that has been provided
                    if (header_lookup.ContainsKey("FIRST NAME"))
			        {
                        // Plain string fields are copied as they are, with no trimming or
                        // validation; an empty cell becomes an empty string.
                        newContact.ContactDetails.Firstname = row[header_lookup["FIRST NAME"]];
			        }

                    if (header_lookup.ContainsKey("LAST NAME"))
			        {
                        newContact.ContactDetails.Lastname = row[header_lookup["LAST NAME"]];
			        }

                    if (header_lookup.ContainsKey("UNIQUE ID"))
			        {
                        newContact.ContactDetails.UniqueId = row[header_lookup["UNIQUE ID"]];
			        }

                    if (header_lookup.ContainsKey("PHONE NUMBER"))
			        {
                        newContact.ContactDetails.Phonenumber = row[header_lookup["PHONE NUMBER"]];
			        }

                    if (header_lookup.ContainsKey("EMAIL"))
			        {
                        newContact.ContactDetails.Email = row[header_lookup["EMAIL"]];
			        }

                    // check for the gender property, parse the value and set
                    if (header_lookup.ContainsKey("GENDER"))
			        {
                        // Trimming and upper-casing let " male ", "Male" and "m" all match the
                        // checks below.
                        gendervalue = row[header_lookup["GENDER"]].Trim().ToUpper();

                        // Accepts only M, MALE, F or FEMALE. For example, "f " becomes Female,
                        // while "Woman" falls through to the else branch.
                        if ((gendervalue == "M") | (gendervalue == "MALE"))
                        {
                            newContact.ContactDetails.Gender = GenderType.Male;
                            newContact.ContactDetails.GenderSpecified = true;
                        }
                        else if ((gendervalue == "F") | (gendervalue == "FEMALE"))
                        {
                            newContact.ContactDetails.Gender = GenderType.Female;
                            newContact.ContactDetails.GenderSpecified = true;
                        }
                        else
                        {
                            // Any other value, including an empty cell, sets NULL but leaves
                            // GenderSpecified false, so the gender element is omitted from the
                            // request.
                            newContact.ContactDetails.Gender = GenderType.NULL;
                            newContact.ContactDetails.GenderSpecified = false;
                        }

			        }

                    // add the rest of the properties, we don't need to be as careful as the gender and date as they
                    // have been defined as strings
                    if (header_lookup.ContainsKey("HOUSE NUMBER"))
			        {
                        newContact.ContactDetails.HouseNumber = row[header_lookup["HOUSE NUMBER"]];
			        }

                    if (header_lookup.ContainsKey("ADDRESS 1"))
			        {
                        newContact.ContactDetails.Address1 = row[header_lookup["ADDRESS 1"]];
			        }

                    if (header_lookup.ContainsKey("ADDRESS 2"))
			        {
                        newContact.ContactDetails.Address2 = row[header_lookup["ADDRESS 2"]];
			        }

                    if (header_lookup.ContainsKey("CITY"))
			        {
                        newContact.ContactDetails.City = row[header_lookup["CITY"]];
			        }

                    if (header_lookup.ContainsKey("COUNTY"))
			        {
                        newContact.ContactDetails.County = row[header_lookup["COUNTY"]];
			        }

                    if (header_lookup.ContainsKey("STATE"))
			        {
                        newContact.ContactDetails.County = row[header_lookup["STATE"]];
			        }

                    if (header_lookup.ContainsKey("COUNTRY"))
			        {
                        newContact.ContactDetails.Country = row[header_lookup["COUNTRY"]];
			        }

                    if (header_lookup.ContainsKey("POST CODE"))
			        {
                        // Postcode may be written up to three times. If several of these headers
                        // are mapped, ZIPCODE beats ZIP CODE and ZIP CODE beats POST CODE, because
                        // each later assignment replaces the earlier one.
                        newContact.ContactDetails.Postcode = row[header_lookup["POST CODE"]];
			        }
                    // assess both zip and zip code
                    if (header_lookup.ContainsKey("ZIP CODE"))
			        {
                        newContact.ContactDetails.Postcode = row[header_lookup["ZIP CODE"]];
			        }
                    if (header_lookup.ContainsKey("ZIPCODE"))
			        {
                        newContact.ContactDetails.Postcode = row[header_lookup["ZIPCODE"]];
			        }

                    // check the data can be parsed and is a valid dob
                    if (header_lookup.ContainsKey("DATE OF BIRTH"))
			        {
                        dobvalue = row[header_lookup["DATE OF BIRTH"]];
                        // DateTime.TryParse uses the current culture. An unparseable or empty
                        // value leaves DOBSpecified false, so no date is sent and no exception is
                        // raised.
                        if (DateTime.TryParse(dobvalue, out dob))
                        {  
                            // if the audit is successful set the value
                            newContact.ContactDetails.DOB = dob;
                            // make sure the visibility is turned on for the valid value
                            newContact.ContactDetails.DOBSpecified = true;
                        }
                        else
                        {
                            newContact.ContactDetails.DOBSpecified = false;
                        }
			        }
                    
                    // add in the notes property
                    if (header_lookup.ContainsKey("NOTES"))
			        {
                        newContact.ContactDetails.Notes = row[header_lookup["NOTES"]];
			        }

                    //single entry object for the names so that we only need to check it once
                    GroupType singleEntry;

                    // add in the groups mappings
                    if (header_lookup.ContainsKey("1: GROUP NAME"))
			        {
                        // A new GroupType is created for each group slot, so every contact gets
                        // its own group detail objects rather than shared ones.
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["1: GROUP NAME"]];

                        // A group's description is read only when that slot's name header is
                        // present; a description column without its matching name column is
                        // ignored.
                        if (header_lookup.ContainsKey("1: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["1: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("2: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["2: GROUP NAME"]];

                        if (header_lookup.ContainsKey("2: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["2: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }
                    
                    if (header_lookup.ContainsKey("3: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["3: GROUP NAME"]];

                        if (header_lookup.ContainsKey("3: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["3: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("4: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["4: GROUP NAME"]];

                        if (header_lookup.ContainsKey("4: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["4: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("5: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["5: GROUP NAME"]];

                        if (header_lookup.ContainsKey("5: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["5: GROUP DESCRIPTION"]];
			            }

                        // add to our associate group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("6: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["6: GROUP NAME"]];

                        if (header_lookup.ContainsKey("6: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["6: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("7: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["7: GROUP NAME"]];

                        if (header_lookup.ContainsKey("7: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["7: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("8: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["8: GROUP NAME"]];

                        if (header_lookup.ContainsKey("8: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["8: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);

			        }

                    if (header_lookup.ContainsKey("9: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["9: GROUP NAME"]];

                        if (header_lookup.ContainsKey("9: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["9: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);
			        }

                    // Slots are checked in order 1 to 10, so the contact's AssociatedGroups list
                    // keeps that order. A slot whose name cell is empty is still added, with an
                    // empty name.
                    if (header_lookup.ContainsKey("10: GROUP NAME"))
			        {
                        singleEntry = new GroupType();
                        singleEntry.GroupDetails.Name = row[header_lookup["10: GROUP NAME"]];

                        if (header_lookup.ContainsKey("10: GROUP DESCRIPTION"))
			            {
                            singleEntry.GroupDetails.Description = row[header_lookup["10: GROUP DESCRIPTION"]];
			            }

                        // add to our associated group
                        newContact.AssociatedGroups.Add(singleEntry.GroupDetails);
			        }

                    // after we've finished parsing the individual detail, we can add the contact to the addressbook
                    request.Addressbook.AddContact(newContact);
                   
                }
                // change to false so that we start adding data after the first row
                skip = false;
            }
        }

        /// <summary>
        /// Sets request.Overwrite from the upload's contact options, and UpdateAddressBook wins
        /// over the replace flags. Replace with EmptyGroups gives contacts; replace without it
        /// gives all. If none of the flags is set, Overwrite is left unchanged.
        /// </summary>
        private static void GetOverwriteSetting(IUpload upload, AddressbookRequest request)
        {
            // Add the contacts into the addressbook multiple methods depending on upload
            if (upload.Contacts.UpdateAddressBook)
            {
                // Update mode adds to the existing address book without replacing anything.
                request.Overwrite = OverwriteType.@false;
            }
            else if (upload.Contacts.ReplaceAddressBook & upload.Contacts.EmptyGroups)
            {
                // Replace while emptying groups maps to the contacts overwrite value.
                request.Overwrite = OverwriteType.contacts;
            }
            else if (upload.Contacts.ReplaceAddressBook & (!upload.Contacts.EmptyGroups))
            {
                // Replace without emptying groups maps to the all overwrite value.
                request.Overwrite = OverwriteType.all;
            }
        }

        /// <summary>
        /// An empty list means no column has to be mapped before an upload can proceed.
        /// </summary>
        public IList<string> GetRequiredHeaders(IUpload upload)
        {
            return new List<string>();
        }


        /// <summary>
        /// Always returns null, so this plugin supplies no results view.
        /// </summary>
        public System.Windows.FrameworkElement GetResultsView(string importId, IUpload upload)
        {
            return null;
        }


        // create upload types for contacts
        private void CreateUploadTypes()
        {
            // Rebuilds the list each time it is called; only the constructor calls it.
            uploadTypes = new List<string>();

            uploadTypes.Add("Contacts");

        }

        // create the headers according to our spec
        private void CreateHeaders()
        {
           // The order of this list is the order in which the names are offered, and each name
           // must match a key that GenerateContacts looks up.
           headers = new List<string>();
            // create all headers according to our list from our specification, 
            headers.Add("Ignore");
            // GenerateContacts never looks up "Ignore", so a column mapped to it is never read.
            headers.Add("FIRST NAME");
            headers.Add("LAST NAME");
            headers.Add("UNIQUE ID");
            headers.Add("PHONE NUMBER");
            headers.Add("EMAIL");
            headers.Add("GENDER");
            headers.Add("HOUSE NUMBER");
            headers.Add("ADDRESS 1");
            headers.Add("ADDRESS 2");
            headers.Add("CITY");
            headers.Add("COUNTY");
            headers.Add("COUNTRY");
            headers.Add("POST CODE");
            headers.Add("DATE OF BIRTH");
            headers.Add("NOTES");
            // Group headers come in numbered name and description pairs for slots 1 to 10,
            // matching the ten group checks in GenerateContacts.
            headers.Add("1: GROUP NAME");
            headers.Add("1: GROUP DESCRIPTION");
            headers.Add("2: GROUP NAME");
            headers.Add("2: GROUP DESCRIPTION");
            headers.Add("3: GROUP NAME");
            headers.Add("3: GROUP DESCRIPTION");
            headers.Add("4: GROUP NAME");
            headers.Add("4: GROUP DESCRIPTION");
            headers.Add("5: GROUP NAME");
            headers.Add("5: GROUP DESCRIPTION");
            headers.Add("6: GROUP NAME");
            headers.Add("6: GROUP DESCRIPTION");
            headers.Add("7: GROUP NAME");
            headers.Add("7: GROUP DESCRIPTION");
            headers.Add("8: GROUP NAME");
            headers.Add("8: GROUP DESCRIPTION");
            headers.Add("9: GROUP NAME");
            headers.Add("9: GROUP DESCRIPTION");
            headers.Add("10: GROUP NAME");
            headers.Add("10: GROUP DESCRIPTION");

        }
        
}
}
