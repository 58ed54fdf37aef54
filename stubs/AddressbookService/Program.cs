/*
 * Local stand-in for the Veldavan addressbook SOAP service that the BelveRel and DordeDex targets
 * post to, which can't be had here. It listens on the address given as its argument (default
 * http://127.0.0.1:8409/) and takes the envelope VeldavanAddressbookService posts to
 * /connectors/soap/addressbook. A request with a user name and password is answered with the
 * number of contacts and groups it carried, the first contact's first name and its overwrite
 * mode; one without is answered with the authentication fault the client knows, and one without
 * an AddressbookRequest with a fault naming what is missing.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace AddressbookService
{
    public static class Program
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8409/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on the prefix and answers each request on a background thread.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();

                    int status;
                    var bytes = Encoding.UTF8.GetBytes(Answer(body, out status));
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "text/xml;charset=UTF-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static string Answer(string body, out int status)
        {
            var request = new XmlDocument { XmlResolver = null };
            status = 500;
            try
            {
                request.LoadXml(body);
            }
            catch (XmlException ex)
            {
                return Fault("Invalid request", ex.Message);
            }

            if (Text(request, "Username") == string.Empty || Text(request, "Password") == string.Empty)
                return Fault("com.sun.xml.wss.impl.WssSoapFaultException: Authentication of Username Password Token Failed; nested exception is missing credentials", null);

            if (request.SelectSingleNode("//*[local-name()='AddressbookRequest']") == null)
                return Fault("Invalid request", "The body holds no AddressbookRequest.");

            var contacts = request.SelectNodes("//*[local-name()='Addressbook']/*[local-name()='Contact']").Count;
            var groups = request.SelectNodes("//*[local-name()='Contact']/*[local-name()='AssociatedGroups']/*").Count;
            var overwrite = Text(request, "Overwrite");
            var first = Text(request, "Firstname");
            status = 200;
            return Envelope("<veldavanAddressbook:AddressbookResponse xmlns:veldavanAddressbook=\"http://www.veldavan.co.uk/connectors/soap/addressbook/schemas\"><veldavanAddressbook:Response>" +
                SecurityElement.Escape(string.Format("{0} contacts accepted, the first named {3}, with {1} group links, overwrite {2}.", contacts, groups, overwrite == string.Empty ? "false" : overwrite, first)) +
                "</veldavanAddressbook:Response></veldavanAddressbook:AddressbookResponse>");
        }

        private static string Text(XmlDocument document, string localName)
        {
            var node = document.SelectSingleNode("//*[local-name()='" + localName + "']");
            return node == null ? string.Empty : node.InnerText;
        }

        private static string Fault(string faultString, string detail)
        {
            return Envelope("<SOAP-ENV:Fault><faultcode>SOAP-ENV:Client</faultcode><faultstring>" + SecurityElement.Escape(faultString) + "</faultstring>" +
                (detail == null ? string.Empty : "<detail>" + SecurityElement.Escape(detail) + "</detail>") + "</SOAP-ENV:Fault>");
        }

        // An empty header comes before the body, as the service sends one.
        private static string Envelope(string body)
        {
            return "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"" + SoapNamespace + "\"><SOAP-ENV:Header/><SOAP-ENV:Body>" + body + "</SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }
    }
}
