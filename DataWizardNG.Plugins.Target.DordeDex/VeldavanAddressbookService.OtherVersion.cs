/*
 * Sends address book requests to a SOAP endpoint whose base address comes from the
 * "BelveRel_NorthAmerica" connection string. Addressbook is the entry point. CreateXMLString
 * serializes the request with XmlSerializer and prefixes known element names with "sch:", and
 * WrapEnvelope places the result in an envelope carrying a WS-Security username token.
 * WebServiceCall posts it and returns the reply text, and Deserialize turns the reply body into an
 * AddressbookResponse. The credentials given at construction are used for every call on the
 * instance, and a SOAP fault reply becomes an exception carrying the fault text.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace DataWizardNG.Plugins.Target.DordeDex
{
    public class VeldavanAddressbookService
    {
        /// <summary>
        /// Fixed at construction; the envelope's schema namespace is built from the same connection
        /// string, but that entry is read again on each call.
        /// </summary>
        string Url;
        string UserName;
        string Password;

        /// <summary>
        /// The base address comes from the "BelveRel_NorthAmerica" connection string, and reading
        /// it throws if that entry is missing. This overload sets no credentials.
        /// </summary>
        public VeldavanAddressbookService()
        {
            Url = ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook"; ;
        }

        /// <summary>
        /// Stores the credentials that WrapEnvelope writes into every request sent by this
        /// instance.
        /// </summary>
        public VeldavanAddressbookService(string username, string password)
        {
            Url = ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook"; ;
            this.UserName = username;
            this.Password = password;
        }

        /// <summary>
        /// Posts strPost as the request body and returns the response body as text. A WebException
        /// that carries a response is treated as a SOAP fault and rethrown as an Exception with its
        /// fault text; one without a response is rethrown as it is.
        /// </summary>
        private string WebServiceCall(string strPost)
        {
            string returnValue = "";
            Stream responseStream;
            StreamReader streamReader;
            HttpWebRequest request;
            request = (HttpWebRequest)WebRequest.Create(Url);
            // -1 is Timeout.Infinite, so neither the connection nor the reads ever time out.
            request.Timeout = -1;
            request.ReadWriteTimeout = -1;
            request.Method = "POST";
            // KeepAlive false closes the connection after each call.
            request.KeepAlive = false;

            // A StreamWriter built on a stream writes UTF-8 without a byte order mark, so the
            // bytes written match this count.
            request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(strPost);
            request.ContentType = "text/xml;charset=UTF-8";
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(strPost);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception e)
            {
                // Failures while opening or writing the request stream are rewrapped with the same
                // message, keeping the original as InnerException.
                throw new Exception(e.Message, e);
            }


            try
            {
                responseStream = ((HttpWebResponse)request.GetResponse()).GetResponseStream();
                streamReader = new StreamReader(responseStream);
                returnValue = streamReader.ReadToEnd();
                streamReader.Close();
                return returnValue;
            }
            catch (WebException e)
            {
                // The exception message is kept only when there is no response; when a response
                // exists, its body replaces it.
                returnValue = e.Message;
                if (e.Response != null)
                {
                    using (StreamReader stm = new StreamReader(e.Response.GetResponseStream()))
                    {
                        returnValue = stm.ReadToEnd();
                    }
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DTDs or entities that refer to outside resources are not
                    // fetched while the reply is parsed.
                    doc.XmlResolver = null;
                    // A reply body that is not well-formed XML makes LoadXml throw XmlException in
                    // place of the fault message.
                    doc.LoadXml(returnValue);
                    string faultString;
                    string detailString;
                    XmlNamespaceManager namespaceMan = new XmlNamespaceManager(doc.NameTable);
                    namespaceMan.AddNamespace("SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");
                    // In SOAP 1.1 the fault children faultstring and detail are unqualified, so
                    // only the envelope elements need the prefix.
                    faultString = doc.SelectSingleNode("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/faultstring",namespaceMan).InnerText;
                    // A failed username token login is reported with a short readable message
                    // instead of the server's text.
                    if (faultString.Contains("com.sun.xml.wss.impl.WssSoapFaultException: Authentication of Username Password Token Failed;"))
                    {
                        faultString = "Username/Password is invalid";
                    }
                    if (doc.SelectNodes("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/detail", namespaceMan).Count > 0)
                    {
                        XmlNode detailNode = doc.SelectSingleNode("SOAP-ENV:Envelope/SOAP-ENV:Body/SOAP-ENV:Fault/detail", namespaceMan);
                        // For example a fault string "Bad input" and detail text "Email missing"
                        // give "Bad input: Email missing".
                        detailString = faultString + ": " + detailNode.InnerText;
                    }
                    else
                    {
                        detailString = faultString;
                    }

                    throw new Exception(detailString, e);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Places xmlString inside a SOAP body and binds the "sch" prefix used by CreateXMLString
        /// to the base address plus "/connectors/soap/addressbook/schemas". SecurityElement.Escape
        /// encodes markup characters in the credentials, so a password "a&lt;b" is written as
        /// "a&amp;lt;b".
        /// </summary>
        private string WrapEnvelope(string xmlString)
        {
            return "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:sch=\"" + ConfigurationManager.ConnectionStrings["BelveRel_NorthAmerica"].ConnectionString + "/connectors/soap/addressbook/schemas\">\r\n" +
                   "<soapenv:Header>\r\n" +
                   "<wsse:Security mustUnderstand=\"1\" xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">\r\n" +
                   "<wsse:UsernameToken xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">\r\n" +
                   "<wsse:Username>" + SecurityElement.Escape(UserName) + "</wsse:Username>\r\n" +
                   "<wsse:Password Type=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText\">" + SecurityElement.Escape(Password) + "</wsse:Password>\r\n" +
                   "</wsse:UsernameToken>\r\n" +
                   "</wsse:Security>\r\n" +
                   "</soapenv:Header>\r\n" +
                   "<soapenv:Body>\r\n" +
                   xmlString +
                   "</soapenv:Body>\r\n" +
                   "</soapenv:Envelope>\r\n";
        }

        /// <summary>
        /// Serializes o with XmlSerializer, wraps it in an element named WhichMethodCall when that
        /// is not empty, adds the sch prefix to known element names and returns the full envelope.
        /// Addressbook passes an empty name, so no wrapper element is added.
        /// </summary>
        private string CreateXMLString(string WhichMethodCall, object o)
        {
            // Opening tags are matched as prefixes, so "<Contact" also turns "<ContactDetails"
            // into "<sch:ContactDetails">; closing tags must match a listed name exactly, so
            // "</Email>" becomes "</sch:Email>".
            string[] UpdateStrings = { "AddressbookRequest", "Overwrite", "Addressbook", "ContactDetails", "Contact", "Remove", "UniqueId", "Firstname", "Lastname", "Phonenumber", "Email", "Notes", "Gender", "DOB", "HouseNumber", "Address1", "Address2", "City", "State", "County", "Postcode", "Country", "Zipcode", "AssociatedGroups", "DisassociatedGroups", "AssociatedParents", "DisassociatedParents", "GroupDetails", "Group", "Name", "Description", "Type", "AssociatedContacts", "DisassociatedContacts", "SubGroups" };
            string cleanedString;
            try
            {

                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(o.GetType().UnderlyingSystemType);
                MemoryStream memoryStream = new MemoryStream();
                x.Serialize(memoryStream, o);
                memoryStream.Position = 0;
                byte[] xmlBytes = new byte[memoryStream.Length];
                memoryStream.Read(xmlBytes, 0, (int)memoryStream.Length);
                memoryStream = null;


                cleanedString = System.Text.Encoding.UTF8.GetString(xmlBytes);
                // Cuts everything through the first newline, which drops the XML declaration line
                // the serializer writes first.
                cleanedString = cleanedString.Substring(cleanedString.IndexOf("\n") + 1);
                if (WhichMethodCall.Length > 0)
                {
                    cleanedString = "<" + WhichMethodCall + ">\r\n" + cleanedString + "\r\n</" + WhichMethodCall + ">\r\n";
                }
                foreach (string s in UpdateStrings)
                {
                    cleanedString = cleanedString.Replace("<" + s, "<sch:" + s);
                    cleanedString = cleanedString.Replace("</" + s + ">", "</sch:" + s + ">");
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return WrapEnvelope(cleanedString);

        }
        

        /// <summary>
        /// obj supplies only the type to deserialize into; the instance itself is neither filled
        /// nor returned.
        /// </summary>
        private object Deserialize(string XMLString, object obj){
            XmlDocument returnDoc = new XmlDocument();
            returnDoc.XmlResolver = null;
            returnDoc.LoadXml(XMLString);

            // The Body element is found by name, with or without a Header before it.
            string xmlString = returnDoc.DocumentElement["Body", "http://schemas.xmlsoap.org/soap/envelope/"].InnerXml;

            // Removes these two prefixes from the body's element names before the text is handed
            // to XmlSerializer.
            xmlString = xmlString.Replace("veldavanAddressbook:", "");
            xmlString = xmlString.Replace("veldavanAddressbookHttps:", "");

            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(obj.GetType().UnderlyingSystemType);

            MemoryStream memoryStream = new MemoryStream();
            // The body text is encoded back to UTF-8 bytes so the serializer can read it from a
            // stream.
            byte[] body = System.Text.Encoding.UTF8.GetBytes(xmlString);
            memoryStream.Write(body, 0, body.Length);
            memoryStream.Position = 0;

            return x.Deserialize(memoryStream);

        }

        /// <summary>
        /// Runs one round trip for a request. Any failure while building, sending or parsing
        /// reaches the caller as an exception, including the fault message built in WebServiceCall.
        /// </summary>
        public DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse Addressbook(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest)
        {
            DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse addressBookResponse;
            string returnValue;
            try
            {
                returnValue = CreateXMLString("", AddressbookRequest);
                returnValue = WebServiceCall(returnValue);

                // This new instance only provides the type; Deserialize returns a separate object
                // that replaces it.
                addressBookResponse = new DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse();
                addressBookResponse = (DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse)Deserialize(returnValue, addressBookResponse);
            }
            catch (Exception e)
            {
                throw e;
            }
            return addressBookResponse;
        }
    }
}
