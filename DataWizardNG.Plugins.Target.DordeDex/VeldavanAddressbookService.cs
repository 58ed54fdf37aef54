/*
 * Turns an address book request object into a SOAP message carrying a username token, posts it
 * over HTTP and maps the reply back into a response object. Addressbook drives the path:
 * CreateXMLString serializes the request, prefixes its elements and hands the fragment to
 * WrapEnvelope; WebServiceCall posts the envelope; Deserialize pulls the body out of the reply.
 * One configuration entry supplies both the service address and the schema namespace written into
 * the envelope, so they change together. The credentials set in the constructor are read only when
 * the envelope is built.
 */
using System;
using System.Configuration;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;

namespace DataWizardNG.Plugins.Target.DordeDex
{
    /// <summary>
    /// Holds the endpoint and the credentials for one account; each Addressbook call builds a new
    /// web request.
    /// </summary>
    public class VeldavanAddressbookService
    {
        #region Declarations

        /// <summary>
        /// The configured base address with the addressbook path appended, for example base B
        /// becomes B/connectors/soap/addressbook.
        /// </summary>
        private string Url;
        /// <summary>
        /// The credentials go into the security header as plain text, escaped for XML by
        /// WrapEnvelope.
        /// </summary>
        private string UserName;
        private string Password;
        #endregion
        #region ServiceCalls

        public VeldavanAddressbookService()
        {
            // The credentials stay unset with this constructor.
            this.Url = ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook";
        }

        public VeldavanAddressbookService(string username, string password)
        {
            this.Url = ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook";
            this.UserName = username;
            this.Password = password;
        }

        /// <summary>
        /// A SOAP fault reply reaches the caller as an exception whose message holds the fault
        /// text.
        /// </summary>
        public BelveRelService.AddressbookResponse Addressbook(BelveRelService.AddressbookRequest AddressbookRequest)
        {
            try
            {
                // An empty method name puts the serialized request root directly inside the Body,
                // with no extra wrapper element.
                string XMLString = CreateXMLString("", AddressbookRequest);
                XMLString = WebServiceCall(XMLString);
                BelveRelService.AddressbookResponse obj = new BelveRelService.AddressbookResponse();
                // The new instance only tells Deserialize the target type; the returned object
                // replaces it.
                obj = (BelveRelService.AddressbookResponse)Deserialize(XMLString, obj);
                return obj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //To Call the webservice
        private string WebServiceCall(string strPost)
        {
            string XMLString = "";
            //Create webrequest
            HttpWebRequest webRequest = (HttpWebRequest)System.Net.WebRequest.Create(this.Url);
            // -1 means no timeout, so both the connection wait and each read or write block until
            // the server answers.
            webRequest.Timeout = -1;
            webRequest.ReadWriteTimeout = -1;
            webRequest.Method = "POST";
            webRequest.KeepAlive = false;
            // ContentLength has to be set before GetRequestStream opens the body; it counts the
            // UTF-8 bytes the writer below sends.
            webRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(strPost);
            webRequest.ContentType = "text/xml;charset=UTF-8";

            //Writing the postString to the webRequest
            try
            {
                using (StreamWriter writer = new StreamWriter(webRequest.GetRequestStream()))
                {
                    writer.Write(strPost);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                StreamReader readerResponse = new StreamReader(webResponse.GetResponseStream());
                // The raw envelope text is returned unparsed; Deserialize does the parsing.
                XMLString = readerResponse.ReadToEnd();
                readerResponse.Close();
                return XMLString;
            }
            catch (WebException ex)
            {
                string strError = ex.Message;
                // A WebException with no response, such as a failed connection, has nothing to
                // parse and is rethrown; an error status that carries a body is read as a SOAP
                // fault.
                if (ex.Response != null)
                {
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        strError = sr.ReadToEnd();
                    }
                    XmlDocument xdResponse = new XmlDocument();
                    // A null resolver stops LoadXml from fetching external DTDs or entities named
                    // in the reply.
                    xdResponse.XmlResolver = null;
                    xdResponse.LoadXml(strError);

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdResponse.NameTable);
                    // This prefix only has to match the XPath below; nodes are matched on the
                    // namespace URI, whatever prefix the reply uses.
                    nsmgr.AddNamespace("SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");

                    string strErrorMessage = xdResponse.SelectSingleNode("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/faultstring", nsmgr).InnerText;

                    // The server's authentication failure text is swapped for a short message a
                    // user can act on.
                    if (strErrorMessage.Contains("com.sun.xml.wss.impl.WssSoapFaultException: Authentication of Username Password Token Failed;"))
                    {
                        strErrorMessage = "Username/Password is invalid";
                    }

                    // When the fault has a detail element its text is appended, so fault string X
                    // and detail Y give "X: Y".
                    if (xdResponse.SelectNodes("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/detail", nsmgr).Count > 0)
                    {
                        XmlNode xdDetailNode = xdResponse.SelectSingleNode("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/detail", nsmgr);
                        strErrorMessage = strErrorMessage + ": " + xdDetailNode.InnerText;
                    }


                    // The original WebException stays as InnerException, so its status and
                    // response remain reachable.
                    var exception = new Exception(strErrorMessage, ex);
                    throw exception;
                }
                else
                {
                    throw ex;
                }
            }
        }

        //Wrap the Envelope
        private string WrapEnvelope(string xmlString)
        {
            // The sch prefix is bound to the configured base address plus the schema path, the
            // namespace the renamed body elements rely on.
            string wrappedString = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:sch=\"" + ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook/schemas\">\r\n";
            wrappedString += "<soapenv:Header>\r\n";
            wrappedString += "<wsse:Security mustUnderstand=\"1\" xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">\r\n";
            wrappedString += "<wsse:UsernameToken xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">\r\n";
            // Escape replaces characters such as < and & so a credential cannot break the header
            // markup.
            wrappedString += "<wsse:Username>" + System.Security.SecurityElement.Escape(UserName) + "</wsse:Username>\r\n";
            wrappedString += "<wsse:Password Type=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText\">" + System.Security.SecurityElement.Escape(Password) + "</wsse:Password>\r\n";
            wrappedString += "</wsse:UsernameToken>\r\n";
            wrappedString += "</wsse:Security>\r\n";
            wrappedString += "</soapenv:Header>\r\n";
            wrappedString += "<soapenv:Body>\r\n";
            wrappedString += xmlString;
            wrappedString += "</soapenv:Body>\r\n";
            wrappedString += "</soapenv:Envelope>\r\n";

            return wrappedString;
        }

        //Serialize the object to xml string
        private string CreateXMLString(string WhichMethodCall, Object o)
        {
            /*
                we send the whole string as the envelope header is different we have to use the same class that is used for unserializing 
                xml string and create in another object (like we did with readerobject) to serialize. Because default serializer will give <xml version="1.0"> tags,
                which is invalid. So it is writen stream by the following code
                this recognises types of the object
             */

            string[] arr1 =  {   "AddressbookRequest", "Overwrite", "Addressbook", "ContactDetails","Contact","Remove", "UniqueId", "Firstname", "Lastname",
                                        "Phonenumber", "Email", "Notes","Gender", "DOB","HouseNumber", "Address1", "Address2", "City",
                                        "State", "County", "Postcode", "Country","Zipcode", "AssociatedGroups", "DisassociatedGroups",
                                        "AssociatedParents", "DisassociatedParents", "GroupDetails", "Group", "Name","Description","Type",
                                        "AssociatedContacts","DisassociatedContacts", "SubGroups" };
            try
            {
                // Serializing the runtime type yields unprefixed elements named after the class
                // properties.
                XmlSerializer ser = new XmlSerializer(o.GetType().UnderlyingSystemType);
                MemoryStream memStream = new MemoryStream();
                ser.Serialize(memStream, o);
                ser = null;
                // Rewinds so the whole serialized output is copied out from the start.
                memStream.Position = 0;
                byte[] strRnB = new byte[memStream.Length];
                memStream.Read(strRnB, 0, (int)memStream.Length);
                memStream = null;
                //Convert the memory string to string before making use of it
                string strReturn = System.Text.Encoding.UTF8.GetString(strRnB);
                // Drops everything up to the first newline, which removes the XML declaration line
                // that would be invalid inside the Body.
                strReturn = strReturn.Substring(strReturn.IndexOf("\n") + 1);


                // Skipped for Addressbook, which passes an empty name; a non-empty name wraps the
                // fragment in one more element.
                if (WhichMethodCall.Length > 0)
                    strReturn = "<" + WhichMethodCall + ">\r\n" + strReturn + "\r\n</" + WhichMethodCall + ">\r\n";

                //This block is for setting the namespaces. As default serializer cant understand xmlns:prx, it is hard coded here
                foreach (string strname in arr1)
                {
                    // Opening tags match as a prefix, so attributes after the name survive:
                    // "<Contact>" becomes "<sch:Contact>". A tag already prefixed no longer
                    // contains "<Name", so no element gets prefixed twice.
                    strReturn = strReturn.Replace("<" + strname, "<sch:" + strname);
                    // Closing tags match whole, so "</Contact>" changes here while
                    // "</ContactDetails>" waits for its own entry.
                    strReturn = strReturn.Replace("</" + strname + ">", "</sch:" + strname + ">");
                }

                return WrapEnvelope(strReturn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Unserialize the string to the required class
        private Object Deserialize(string XMLString, Object obj)
        {
            /*
                 First 'Deserialize' filters the response xml of tags which should be allowed to be used for serialization.
                 and creates a new xml. Then it is unserialized to the required object and returned
             */

            //Load the response xml to xml document
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver again keeps external references in the reply from being fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(XMLString);
            //xmlDoc.DocumentElement is the envelope and its Body element's innerxml is the body content which is mapped to the class
            string strbody = xmlDoc.DocumentElement["Body", "http://schemas.xmlsoap.org/soap/envelope/"].InnerXml;
            // With the reply prefixes removed, the element names are plain and match what the
            // serializer expects for the response class.
            strbody = strbody.Replace("veldavanAddressbook:", "");
            strbody = strbody.Replace("veldavanAddressbookHttps:", "");
            XmlSerializer ser = new XmlSerializer(obj.GetType().UnderlyingSystemType);
            MemoryStream memStream = new MemoryStream();
            // The body goes to the serializer as UTF-8, the encoding it reads by default.
            byte[] body = System.Text.Encoding.UTF8.GetBytes(strbody);
            memStream.Write(body, 0, body.Length);
            memStream.Position = 0;
            // Returns an untyped object that Addressbook casts to the response class.
            return ser.Deserialize(memStream);
        }

        #endregion

    }
}
