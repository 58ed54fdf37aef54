/*
 * Turns the rows of an upload into address-book contacts and sends them to the SMS service's
 * address-book operation. Transfer first sets the overwrite mode from the upload's contact
 * options, then has GenerateContacts read the header row to find each mapped column and build one
 * contact per data row. If the configured chunk size is exceeded, the contacts are sent in several
 * requests and only the last response is returned. The header list and the upload-type list are
 * built once in the constructor and handed out as they are.
 */
namespace DataWizardNG.Plugins.Target.DordeDex {
  

    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using DataWizardNG.Plugins.Api.Interfaces;
    using DataWizardNG.Data.Configuration;
    using System.Windows;
    using DataWizardNG.Plugins.Target.DordeDex.BelveRelService;
    using System.Configuration;
    using System.Text.RegularExpressions;

    public class TargetPlugin : ITargetPlugin
    {
        IList<string> headers = null;
        IList<string> uploadTypes = null;
        /// <summary>
        /// Read once per instance from the connection-strings section; the entry must exist and
        /// hold an integer, or constructing the plugin throws. Zero turns chunking off.
        /// </summary>
        int MaxContacts = Convert.ToInt32(ConfigurationManager.ConnectionStrings["BelveRel_MaxContacts"].ConnectionString);
        public TargetPlugin()
        {
            // Both lists must exist before GetHeaders or UploadTypes is called, because those
            // members return the fields without building them.
            CreateHeaders();
            CreateUploadTypes();
        }

        #region ITargetPlugin Members

        public Guid Id
        {
            get
            {
                // A fixed value, so the host sees the same plugin identity on every run.
                return new Guid("66C814FF-A9D1-41D8-B308-CAE89F5E1AED");
            }
        }

        public string Name
        {
            get
            {
                return "BelveRel (North America)";
            }
        }

        public string DisplayName
        {
            get
            {
                return "BelveRel (North America)";
            }
        }

        public IList<string> GetHeaders(IUpload upload)
        {
            // The upload is not consulted. Every caller gets the same list instance, so any change
            // a caller makes is seen by later callers.
            return headers;
        }

        public IList<string> UploadTypes
        {
            get { return uploadTypes; }
        }

        public string Transfer(IUpload upload, IList<IList<string>> data)
        {
            //Initialise service and request/response objects
            VeldavanAddressbookService service = new VeldavanAddressbookService(upload.Username, upload.Password);
            AddressbookRequest request = new AddressbookRequest();
            AddressbookResponse response = new AddressbookResponse();

            // Runs before the contacts are built so that the chunked path can copy this mode onto
            // its first request.
            GetOverwriteSetting(upload, request);
            GenerateContacts(data, request);
            int ContactCount = request.Addressbook.Contact.Count;

            //If MaxContacts are set, break the request up into chunks and make multiple calls to the API
            if (ContactCount > MaxContacts & MaxContacts != 0)
            {
                List<IEnumerable<ContactType>> breakdownContacts = new List<IEnumerable<ContactType>>();
                for (int i = 0; i < request.Addressbook.Contact.Count(); i += MaxContacts)
                {
                    // Skip and Take are evaluated lazily, but the contact list is not changed
                    // before ToList enumerates each chunk.
                    IEnumerable<ContactType> tempList = request.Addressbook.Contact.Skip(i).Take(MaxContacts);
                    breakdownContacts.Add(tempList);
                }
                bool firstCall = true;
                foreach (IEnumerable<ContactType> contacts in breakdownContacts)
                {
                    AddressbookRequest req = new AddressbookRequest();
                    // Only the first chunk carries the overwrite mode the user chose. Every later
                    // chunk is sent with the same value that update mode uses, so the chosen mode
                    // is applied only once.
                    if(firstCall)
                    {
                        req.Overwrite = request.Overwrite;
                    }
                    else
                    {
                        req.Overwrite = OverwriteType.@false;
                    }
                    req.Addressbook.Contact = contacts.ToList();
                    response = service.Addressbook(req);
			        firstCall = false;
                }
                service = null;
                // Responses from the earlier chunks are discarded. The caller sees only the last
                // call's result, and an exception from any call ends the loop.
                return response.Response;
            }

            //API call
            response = service.Addressbook(request);
            service = null;

            return response.Response;
        }

        private static void GenerateContacts(IList<IList<string>> data, AddressbookRequest request)
        {
			// Generate the header mapping table
			Dictionary<string, int> headerMap = new Dictionary<string, int>();
			// Row 0 must be the header row. When two columns share a header the later one is
			// read, and every data row must be at least as long as the highest mapped index.
			for( int i = 0; i < data[0].Count; i++ ){
				headerMap[data[0][i]] = i;
			}
			
			//Skip the top/header row
			bool firstrow = true;
            // Columns whose header is not listed below, such as Ignore, are never read.
            foreach (IList<string> row in data)
            {
				if( !firstrow ) {
					ContactType contact = new ContactType();
					
					// Both flags start false so that gender and date of birth are written only
					// when a value below parses.
					contact.ContactDetails.GenderSpecified = false;
					contact.ContactDetails.DOBSpecified = false;
					
					if( headerMap.ContainsKey("FIRST NAME") ){
						contact.ContactDetails.Firstname = row[headerMap["FIRST NAME"]];
					}
					if( headerMap.ContainsKey("LAST NAME") ){
						contact.ContactDetails.Lastname = row[headerMap["LAST NAME"]];
					}
					if( headerMap.ContainsKey("UNIQUE ID") ){
						contact.ContactDetails.UniqueId = row[headerMap["UNIQUE ID"]];
					}
					if( headerMap.ContainsKey("PHONE NUMBER") ){
						string Phonenum = null;
						try
                        {
                            // Removes every non-digit, so "(555) 123-4567" becomes "5551234567".
                            Regex digitsOnly = new Regex(@"[^\d]");
                            Phonenum = digitsOnly.Replace(row[headerMap["PHONE NUMBER"]], "");
						}
                        catch(ArgumentException e)
                        {
						}
                        // Ten digits without a leading 1 get +1, so 5551234567 becomes
                        // +15551234567. Anything else only gets +, so 15551234567 becomes
                        // +15551234567. An empty cell stays empty.
                        if (Phonenum.Length == 10 && Convert.ToInt32(Phonenum.Substring(0,1)) != 1)
                            Phonenum = "+1" + Phonenum;
                        else if (Phonenum.Length > 0)
                            Phonenum = "+" + Phonenum;
						contact.ContactDetails.Phonenumber = Phonenum;
					}
					if( headerMap.ContainsKey("EMAIL") ){
						contact.ContactDetails.Email = row[headerMap["EMAIL"]];
					}
					if( headerMap.ContainsKey("GENDER") ){
						// Trimming and upper-casing make " male " and "m" both match.
						String gender = row[headerMap["GENDER"]].Trim().ToUpper();
						if(gender == "M" || gender == "MALE"){
							contact.ContactDetails.Gender = GenderType.Male;
							contact.ContactDetails.GenderSpecified = true;
						}
						else if(gender == "F" || gender == "FEMALE"){
							contact.ContactDetails.Gender = GenderType.Female;
							contact.ContactDetails.GenderSpecified = true;
						}
						else{
							// Any other text, an empty cell included, leaves gender out of the
							// request.
							contact.ContactDetails.Gender = GenderType.NULL;
							contact.ContactDetails.GenderSpecified = false;
						}
					}
					if( headerMap.ContainsKey("HOUSE NUMBER") ){
						contact.ContactDetails.HouseNumber = row[headerMap["HOUSE NUMBER"]];
					}
					if( headerMap.ContainsKey("ADDRESS 1") ){
						contact.ContactDetails.Address1 = row[headerMap["ADDRESS 1"]];
					}
					if( headerMap.ContainsKey("ADDRESS 2") ){
						contact.ContactDetails.Address2 = row[headerMap["ADDRESS 2"]];
					}
					if( headerMap.ContainsKey("CITY") ){
						contact.ContactDetails.City = row[headerMap["CITY"]];
					}
					if( headerMap.ContainsKey("COUNTY") ){
						contact.ContactDetails.County = row[headerMap["COUNTY"]];
					}
					if( headerMap.ContainsKey("STATE") ){
						// Writes to the same County field as COUNTY. When both columns are mapped,
						// the STATE value wins because it is assigned later.
						contact.ContactDetails.County = row[headerMap["STATE"]];
					}
					if( headerMap.ContainsKey("COUNTRY") ){
						contact.ContactDetails.Country = row[headerMap["COUNTRY"]];
					}
					if( headerMap.ContainsKey("POST CODE") ){
						contact.ContactDetails.Postcode = row[headerMap["POST CODE"]];
					}
					if( headerMap.ContainsKey("ZIP CODE") ){
						// POST CODE, ZIP CODE and ZIPCODE all write to Postcode. The last one
						// present in this order wins.
						contact.ContactDetails.Postcode = row[headerMap["ZIP CODE"]];
					}
					if( headerMap.ContainsKey("ZIPCODE") ){
						contact.ContactDetails.Postcode = row[headerMap["ZIPCODE"]];
					}
					if( headerMap.ContainsKey("DATE OF BIRTH") ){
						String dobstr = row[headerMap["DATE OF BIRTH"]];
						DateTime dob;
						// TryParse uses the current culture's date formats. A value it cannot read
						// leaves date of birth out instead of failing the row.
						if( DateTime.TryParse(dobstr, out dob) ){
							contact.ContactDetails.DOB = dob;
							contact.ContactDetails.DOBSpecified = true;
						}
						else{
							contact.ContactDetails.DOBSpecified = false;
						}
					}
					if( headerMap.ContainsKey("NOTES") ){
						contact.ContactDetails.Notes = row[headerMap["NOTES"]];
					}
					// Each of the ten slots adds a group only when its name column is mapped. The
					// description is set only if its own column is mapped too, and an empty name
					// cell still adds a group.
					if( headerMap.ContainsKey("1: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["1: GROUP NAME"]];
						if( headerMap.ContainsKey("1: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["1: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("2: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["2: GROUP NAME"]];
						if( headerMap.ContainsKey("2: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["2: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("3: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["3: GROUP NAME"]];
						if( headerMap.ContainsKey("3: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["3: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("4: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["4: GROUP NAME"]];
						if( headerMap.ContainsKey("4: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["4: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("5: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["5: GROUP NAME"]];
						if( headerMap.ContainsKey("5: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["5: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("6: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["6: GROUP NAME"]];
						if( headerMap.ContainsKey("6: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["6: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("7: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["7: GROUP NAME"]];
						if( headerMap.ContainsKey("7: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["7: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("8: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["8: GROUP NAME"]];
						if( headerMap.ContainsKey("8: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["8: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("9: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["9: GROUP NAME"]];
						if( headerMap.ContainsKey("9: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["9: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}
					if( headerMap.ContainsKey("10: GROUP NAME") ){
						GroupType groupEntry = new GroupType();
						groupEntry.GroupDetails.Name = row[headerMap["10: GROUP NAME"]];
						if( headerMap.ContainsKey("10: GROUP DESCRIPTION") ){
							groupEntry.GroupDetails.Description = row[headerMap["10: GROUP DESCRIPTION"]];
						}
						contact.AssociatedGroups.Add(groupEntry.GroupDetails);
					}					
					// Only data rows reach here. The header row is skipped by the firstrow flag,
					// which is cleared after the first pass.
					request.Addressbook.AddContact(contact);
				}
				firstrow = false;
            }
        }

        private static void GetOverwriteSetting(IUpload upload, AddressbookRequest request)
        {
            // Update takes precedence over replace. When neither option is set, Overwrite keeps
            // whatever value a new request starts with.
            if (upload.Contacts.UpdateAddressBook)
                request.Overwrite = OverwriteType.@false;
            else if (upload.Contacts.ReplaceAddressBook & upload.Contacts.EmptyGroups)
                request.Overwrite = OverwriteType.contacts;
            else if (upload.Contacts.ReplaceAddressBook & !upload.Contacts.EmptyGroups)
                request.Overwrite = OverwriteType.all;
        }

        public IList<string> GetRequiredHeaders(IUpload upload)
        {
            // An empty list means no column has to be mapped before an upload can run.
            return new List<string>();
        }

        public FrameworkElement GetResultsView(string importId, IUpload upload)
        {
            // Returns null, so this plugin offers no results view.
            return null;
        }
        #endregion

        #region Private Methods
        private void CreateUploadTypes()
        {
            uploadTypes = new List<string>();
            // Contacts is the only upload type this plugin accepts.
            uploadTypes.Add("Contacts");
        }

        private void CreateHeaders()
        {
            headers = new List<string>();
			// Every name here except Ignore matches a key that GenerateContacts looks up. COUNTY,
			// POST CODE and ZIP CODE are read there but are not offered in this list.
			headers.Add("Ignore");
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
			headers.Add("STATE");
			headers.Add("COUNTRY");
			headers.Add("ZIPCODE");
			headers.Add("DATE OF BIRTH");
			headers.Add("NOTES");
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
        #endregion
    }
}
