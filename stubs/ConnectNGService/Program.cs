/*
 * Local stand-in for the ConnectNG upload endpoint, which can't be had here. It listens on the
 * address given as its argument (default http://127.0.0.1:8408/), reads the multipart form the
 * ConnectNG target posts to /contacts, /autonotification and /results, and answers in the XML
 * form the target parses, computed from what it received: an upload is given an import id and
 * its data rows are counted; the results call reports those counts for the import id. A post
 * without a user name or password is answered with a failed status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ConnectNGService
{
    public static class Program
    {
        private static readonly Dictionary<string, int> rowsByImport = new Dictionary<string, int>();

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8408/");
            listener.Start();
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                var answer = Answer(context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant(), body);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Answer(string path, string body)
        {
            var fields = Regex.Matches(body, "name=\"([^\"]+)\"\\r\\n\\r\\n([^\\r]*)")
                .Cast<Match>().GroupBy(x => x.Groups[1].Value).ToDictionary(x => x.Key, x => x.First().Groups[2].Value);
            string user, password;
            fields.TryGetValue("fNTIUser", out user);
            fields.TryGetValue("fNTIPass", out password);
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                return "<Result><Status>Failed</Status><Message>Invalid user name or password.</Message></Result>";

            if (path == "results")
            {
                string importId;
                fields.TryGetValue("ImportID", out importId);
                int rows;
                if (importId == null || !rowsByImport.TryGetValue(importId, out rows))
                    return "<Result><Status>Failed</Status><Message>Invalid ImportID</Message></Result>";

                return "<Result><Status>Success</Status><Message></Message><Inserted>" + rows +
                    "</Inserted><Updated>0</Updated><Deleted>0</Deleted><Errored>0</Errored><Rejected>0</Rejected>" +
                    "<Skipped>0</Skipped><RemovedByRefresh>0</RemovedByRefresh><Reactivated>0</Reactivated></Result>";
            }

            // The file part is the CSV after the text/plain part header; its first line holds the
            // column names.
            var start = body.IndexOf("text/plain\r\n\r\n", StringComparison.OrdinalIgnoreCase);
            var file = start < 0 ? string.Empty : body.Substring(start + 14);
            var lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => x.StartsWith("\"")).ToList();
            var id = (rowsByImport.Count + 1).ToString();
            rowsByImport[id] = Math.Max(lines.Count - 1, 0);
            return "<Result><Status>Success</Status><Message>" + rowsByImport[id] + " rows received.</Message><ImportID>" + id + "</ImportID></Result>";
        }
    }
}
