using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Data.Odbc;
using System.Data;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    /// <summary>
    /// P/Invoke helpers for listing system DSNs plus ADO.NET calls that run a query and return its
    /// result as strings.
    /// </summary>
    public static class OdbcWrapper
    {
        private const int SQL_ERROR = -1;
        private const int SQL_SUCCESS = 0;
        private const int SQL_FETCH_NEXT = 1;
        private const int SQL_FETCH_FIRST_SYSTEM = 32;

        [DllImport("odbc32.dll")]
        public static extern int SQLDataSources(
            int EnvHandle,
            int Direction,
            StringBuilder ServerName,
            int ServerNameBufferLenIn,
            ref int ServerNameBufferLenOut,
            StringBuilder Driver,
            int DriverBufferLenIn,
            ref int DriverBufferLenOut
            );

        [DllImport("odbc32.dll")]
        public static extern int SQLAllocEnv(ref int EnvHandle);
        
        public static List<string> GetOdbcList()
        {
            List<string> result = new List<string>();
            int EnvHandle = 0;

            // The environment handle is never freed here; each call allocates a new one.
            if (SQLAllocEnv(ref EnvHandle) != SQL_ERROR)
            {
                int Result;

                StringBuilder ServerName = new StringBuilder(1024);
                StringBuilder Driver = new StringBuilder(1024);
                int ServerNameOut = 0;
                int DriverOut = 0;

                // Direction 32 starts at the first system DSN, so user DSNs are not listed;
                // FETCH_NEXT then continues in the same set.
                Result = SQLDataSources(EnvHandle, SQL_FETCH_FIRST_SYSTEM, ServerName, ServerName.Capacity, ref ServerNameOut, Driver, Driver.Capacity, ref DriverOut);

                // Any code other than success, including no more data or truncation, ends the
                // loop.
                while (Result == SQL_SUCCESS)
                {
                    result.Add(ServerName.ToString());
                    Result = SQLDataSources(EnvHandle, SQL_FETCH_NEXT, ServerName, ServerName.Capacity, ref ServerNameOut, Driver, Driver.Capacity, ref DriverOut);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens and closes a connection only; sqlQuery is not executed.
        /// </summary>
        public static void TestConnectionAndSql(string dsn, string username, string password, string sqlQuery)
        {
            OdbcConnection connection = new OdbcConnection(CreateConnectionString(dsn, username, password));
            connection.Open();
            connection.Close();
        }

        /// <summary>
        /// The builder quotes values containing separators such as ';', so credentials cannot
        /// inject extra keywords.
        /// </summary>
        private static string CreateConnectionString(string dsn, string username, string password)
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["DSN"] = dsn;
            builder["UID"] = username;
            builder["PWD"] = password;
            return builder.ConnectionString;
        }

        public static IList<IList<string>> ExecuteSqlAndReturnData(string dsn, string username, string password, string sqlQuery)
        {
            IList<IList<string>> result = new List<IList<string>>();
            // Blank SQL yields an empty list without opening a connection.
            if (string.IsNullOrWhiteSpace(sqlQuery))
            {
                return result;
            }

            using (OdbcConnection connection = new OdbcConnection(CreateConnectionString(dsn, username, password)))
            {
                connection.Open();
                OdbcCommand command = connection.CreateCommand();
                command.CommandText = sqlQuery;
                // Fifteen minutes, for slow source queries.
                command.CommandTimeout = 900;
                using (OdbcDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        // The header row is built from the first record, so column names appear
                        // only when at least one row exists; for 3 records the result holds 4
                        // lists.
                        if (result.Count == 0)
                        {
                            result.Add(GetHeaders(dataReader));
                            result.Add(GetDataRow(dataReader));
                        }
                        else
                        {
                            result.Add(GetDataRow(dataReader));
                        }
                    }
                    //check if there is no data - you must have at least a header row
                    if (result.Count == 0)
                    {
                        throw new ApplicationException("Result set contains zero records");
                    }
                }
            }

            return result;
        }

        private static IList<string> GetHeaders(OdbcDataReader reader)
        {
            IList<string> result = new List<string>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                result.Add(reader.GetName(i));
            }
            return result;
        }

        private static IList<string> GetDataRow(OdbcDataReader reader)
        {
            IList<string> result = new List<string>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // Every value becomes its ToString text; DBNull becomes an empty string.
                result.Add(reader.GetValue(i).ToString());
            }
            return result;
        }
    }
}
