/*
 * Tests two source plugins: the ODBC wrapper against a live database, and the text-file wizard
 * page's check of its file path. The ODBC class rebuilds a small contacts table, then each test
 * calls the wrapper's static methods with the same DSN and credentials.
 */
using System;
using System.Data.Odbc;
using System.IO;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugins.Source.Generic.Odbc;
using Xunit;

namespace DataWizardNG.Tests
{
    /// <summary>
    /// The ODBC source against PostgreSQL through unixODBC: .ci/run makes the DSN DataWizardTest
    /// with user and password datawizard.
    /// </summary>
    public class OdbcWrapperTests
    {
        private const string Dsn = "DataWizardTest";
        private const string User = "datawizard";

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with the same three rows,
        /// one of them holding a NULL email.
        /// </summary>
        public OdbcWrapperTests()
        {
            using (var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + User + ";PWD=" + User))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "DROP TABLE IF EXISTS contacts; CREATE TABLE contacts (id int, first_name text, email text); " +
                    "INSERT INTO contacts VALUES (1, 'Ada', 'ada@example.org'), (2, 'Alan', NULL), (3, 'Grace', 'grace@example.org');";
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void A_query_returns_the_column_names_then_the_rows()
        {
            var data = OdbcWrapper.ExecuteSqlAndReturnData(Dsn, User, User, "SELECT id, first_name, email FROM contacts ORDER BY id");

            // There are four rows: the column names first, then one per record, all as strings.
            Assert.Equal(4, data.Count);
            Assert.Equal(new[] { "id", "first_name", "email" }, data[0]);
            Assert.Equal(new[] { "1", "Ada", "ada@example.org" }, data[1]);
            // The NULL email comes back as an empty string.
            Assert.Equal(new[] { "2", "Alan", "" }, data[2]);
            Assert.Equal(new[] { "3", "Grace", "grace@example.org" }, data[3]);
        }

        [Fact]
        public void A_blank_query_returns_nothing_without_connecting_and_an_empty_result_is_an_error()
        {
            // No DSN of this name exists, so the empty result also shows that a blank query is
            // never sent to a connection.
            Assert.Empty(OdbcWrapper.ExecuteSqlAndReturnData("NoSuchDsn", User, User, "  "));

            var ex = Assert.Throws<ApplicationException>(() => OdbcWrapper.ExecuteSqlAndReturnData(Dsn, User, User, "SELECT * FROM contacts WHERE id > 10"));
            Assert.Equal("Result set contains zero records", ex.Message);
        }

        [Fact]
        public void The_connection_test_opens_with_the_right_password_and_fails_with_a_wrong_one()
        {
            OdbcWrapper.TestConnectionAndSql(Dsn, User, User, "SELECT 1");
            // The wrong password also carries a semicolon and a UID key, and the call must still
            // fail with OdbcException.
            Assert.Throws<OdbcException>(() => OdbcWrapper.TestConnectionAndSql(Dsn, User, "wrong;UID=postgres", "SELECT 1"));
        }
    }

    public class TextFileSourceTests
    {
        [Fact]
        public void A_missing_file_stops_the_wizard_page_with_its_error_code()
        {
            var upload = new Upload();
            var page = new DataWizardNG.Plugins.Source.Generic.TextFile.DataSourceViewModel(upload);
            // A new upload has no file yet, and the page reports that as invalid without throwing.
            Assert.False(page.IsValid());

            page.FilePath = Path.Combine(Path.GetTempPath(), "no-such-upload.csv");
            // Assert.Throws needs the exact type, so the page throws a plain Exception; after it,
            // the next tab stays disabled.
            var ex = Assert.Throws<Exception>(() => page.IsValid());
            Assert.Equal("[90100] File not found.  Please select another file.", ex.Message);
            Assert.False(page.IsTabEnabled);
        }
    }
}
