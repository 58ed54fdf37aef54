/*
 * Keeps a static, shared list of stored SQL queries read from SqlQueries.xml in a Plugins folder
 * beside the assembly. QueryList loads every entry on first access. Load(productType, uploadType)
 * rebuilds the same list with only the matching entries, so callers that read QueryList afterwards
 * see the filtered set. Both loads put a "Custom SQL Query" placeholder first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace DataWizardNG.Data.Configuration
{
    public static class SqlQueries
    {
        /// <summary>
        /// Loads lazily only while the list is null. Once it is loaded, later reads return the same
        /// list without rereading the file.
        /// </summary>
        public static List<SqlQuery> QueryList
        {
            get
            {
                if (queryList == null)
                    Load();

                return queryList;
            }
        }

        private static List<SqlQuery> queryList = null;

        /// <summary>
        /// Reuses and clears the existing list object, so references obtained earlier from
        /// QueryList see the new contents.
        /// </summary>
        public static void Load(string productType, string uploadType)
        {

            if (queryList == null)
            {
                queryList = new List<SqlQuery>();
            }
            else
            {
                queryList.Clear();
            }

            queryList.Add(new SqlQuery { Description = "Custom SQL Query", Name = "Custom SQL Query", ProductType = "", Query = "", UploadType = "" });

            string path = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\Plugins").Replace("file:\\", string.Empty);

            if (File.Exists(Path.Combine(path, "SqlQueries.xml")))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Path.Combine(path, "SqlQueries.xml"));
                XmlNodeList queries = xmlDoc.GetElementsByTagName("SqlQuery");

                // Each SqlQuery element needs all five attributes. If one is missing, the indexer
                // returns null and reading Value throws, leaving the list only partly filled.
                foreach (XmlElement item in queries)
                {
                    var sqlQuery = new SqlQuery();
                    sqlQuery.Name = item.Attributes["Name"].Value;
                    sqlQuery.Description = item.Attributes["Description"].Value;
                    sqlQuery.Query = item.Attributes["Query"].Value;
                    sqlQuery.ProductType = item.Attributes["ProductType"].Value;
                    sqlQuery.UploadType = item.Attributes["UploadType"].Value;

                    // Matching is exact and case-sensitive on both fields. The & operator
                    // evaluates both comparisons, which changes nothing here.
                    if (sqlQuery.ProductType == productType & sqlQuery.UploadType == uploadType)
                    {
                        queryList.Add(sqlQuery);
                    }

                }
            }

        }

        /// <summary>
        /// Works like the filtered Load but keeps every entry. If the file is absent, the list
        /// holds just the placeholder.
        /// </summary>
        private static void Load()
        {

            if (queryList == null)
            {
                queryList = new List<SqlQuery>();
            }
            else
            {
                queryList.Clear();
            }

            queryList.Add(new SqlQuery { Description = "Custom SQL Query", Name = "Custom SQL Query", ProductType = "", Query = "", UploadType = "" });

            string path = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\Plugins").Replace("file:\\", string.Empty);

            if (File.Exists(Path.Combine(path, "SqlQueries.xml")))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Path.Combine(path, "SqlQueries.xml"));
                XmlNodeList queries = xmlDoc.GetElementsByTagName("SqlQuery");

                foreach (XmlElement item in queries)
                {
                    var sqlQuery = new SqlQuery();
                    sqlQuery.Name = item.Attributes["Name"].Value;
                    sqlQuery.Description = item.Attributes["Description"].Value;
                    sqlQuery.Query = item.Attributes["Query"].Value;
                    sqlQuery.ProductType = item.Attributes["ProductType"].Value;
                    sqlQuery.UploadType = item.Attributes["UploadType"].Value;

                    queryList.Add(sqlQuery);
                }
            }
        }
    }

    /// <summary>
    /// Holds one stored query as read from the attributes of an XML element.
    /// </summary>
    public class SqlQuery
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Query { get; set; }
        public string ProductType { get; set; }
        public string UploadType { get; set; }
    }
}
