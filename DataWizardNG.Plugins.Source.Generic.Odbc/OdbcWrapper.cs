/*
 * Wraps ODBC access for the plug-in: it lists data source names through native calls into
 * odbc32.dll and runs a query through the ADO.NET ODBC provider. Connection strings are built from
 * a DSN, user ID and password, and query results come back as lists of strings with the column
 * headers as the first row.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Runtime.InteropServices;
using System.Text;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    public static class OdbcWrapper
    {
        /// <summary>
        /// ANSI entry point; each call fills ServerName with one data source name and reports the
        /// length written.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        public static extern int SQLDataSources(int EnvHandle, int Direction, StringBuilder ServerName,
            int ServerNameBufferLenIn, ref int ServerNameBufferLenOut,
            StringBuilder Driver, int DriverBufferLenIn, ref int DriverBufferLenOut);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        public static extern int SQLAllocEnv(ref int EnvHandle);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        public static extern int SQLFreeEnv(int EnvHandle);

        public static List<string> GetOdbcList()
        {
            List<string> list = new List<String>();
            int envHandle = 0;

                           
            // Only a result of -1 skips enumeration, and the list is then returned empty.
            int allocResult = SQLAllocEnv(ref envHandle);
                        
            if (-1 != allocResult)
            {
                int fetchResult;
                StringBuilder serverName = new StringBuilder(1024);
                StringBuilder driver = new StringBuilder(1024);
                int serverNameLength = 0;
                int driverLength = 0;
                // The first call uses a different direction argument from the repeated calls in
                // the loop; the loop keeps going while the call returns 0 and stops on any other
                // result.
                fetchResult = SQLDataSources(envHandle, 32, serverName, serverName.Capacity, ref serverNameLength, driver, driver.Capacity, ref driverLength);

                while (0 == fetchResult)
                {
                    // Only the name buffer is collected; each call overwrites both buffers.
                    list.Add(serverName.ToString());
                    fetchResult = SQLDataSources(envHandle, 1, serverName, serverName.Capacity, ref serverNameLength, driver, driver.Capacity, ref driverLength);
                }

                // The environment handle is released once the names are read.
                SQLFreeEnv(envHandle);
            }

            return list;
        }

        /// <summary>
        /// Checks only that a connection to the DSN opens with the given credentials; Open throws
        /// when it fails.
        /// </summary>
        public static void TestConnectionAndSql(string dsn, string username, string password, string sqlQuery)
        {
            using (var conn = new OdbcConnection(CreateConnectionString(dsn, username, password)))
            {
                conn.Open();
                conn.Close();
            }
        }


        private static string CreateConnectionString(string dsn, string username, string password)
        {
            var builder = new OdbcConnectionStringBuilder();
            builder["DSN"] = dsn;
            builder["UID"] = username;
            builder["PWD"] = password;
            return builder.ConnectionString;
        }

        public static IList<IList<string>> ExecuteSqlAndReturnData(string dsn, string username, string password, string sqlQuery)
        {
            IList<IList<string>> data = new List<IList<string>>();

            // A null, empty or whitespace-only query returns an empty list without connecting.
            if (String.IsNullOrWhiteSpace(sqlQuery))
                return data;

            using (OdbcConnection conn = new OdbcConnection (CreateConnectionString(dsn, username, password) ))
            {
                conn.Open();
                OdbcCommand cmd = conn.CreateCommand();
                cmd.CommandText = sqlQuery;
                // In seconds, so a query may run up to 15 minutes before timing out.
                cmd.CommandTimeout = 900;
                using (OdbcDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The header row is added together with the first data row, so three
                        // result rows yield four lists: the headers, then the rows in reader
                        // order.
                        if (data.Count == 0)
                        {
                            data.Add(GetHeaders(reader));
                            data.Add(GetDataRow(reader));
                        }
                        else
                        {
                            data.Add(GetDataRow(reader));
                        }
                    }

                    // A query that returns no rows is reported as an error rather than as an empty
                    // result.
                    if (data.Count == 0)
                        throw new ApplicationException("Result set contains zero records");
                }
            }

            return data;
        }

        private static IList<string> GetHeaders(OdbcDataReader reader)
        {
            IList<string> headers = new List<string>();
            for (int i = 0; i < reader.FieldCount; i++)
                headers.Add(reader.GetName(i));

            return headers;
        }

        private static IList<string> GetDataRow(OdbcDataReader reader)
        {
            IList<string> dataRow = new List<string>();
            for (int i = 0; i < reader.FieldCount; i++)
                dataRow.Add(reader.GetValue(i).ToString());

            return dataRow;
        }
    }
}
