/*
 * Tests that SqlQueries.Load fills its shared QueryList from an XML file of stored queries,
 * keeping only those that match both the product type and the upload type, placed after a fixed
 * custom entry. The test writes that file where the class looks for it, then loads twice with
 * different keys.
 */
using System.IO;
using System.Linq;
using DataWizardNG.Data.Configuration;
using Xunit;

namespace DataWizardNG.Tests
{
    public class SqlQueriesTests
    {
        [Fact]
        public void Load_returns_the_stored_queries_of_the_product_and_upload_type_after_the_custom_entry()
        {
            // SqlQueries reads Plugins\SqlQueries.xml beside its assembly, spelt as it spells it.
            var codeBase = typeof(SqlQueries).Assembly.GetName().CodeBase;
            // CodeBase is a file URI; on Windows GetDirectoryName turns its prefix into file:\,
            // which the Replace strips to leave a plain path.
            var folder = (Path.GetDirectoryName(codeBase) + "\\Plugins").Replace("file:\\", string.Empty);

            // Under Mono the existence check and the XML load read the backslash differently, so
            // the file is written both ways; on Windows both are one folder.
            foreach (var dir in new[] { folder, folder.Replace('\\', '/') })
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "SqlQueries.xml"),
                    "<SqlQueries>" +
                    "<SqlQuery Name=\"Students\" Description=\"All students\" Query=\"SELECT * FROM students\" ProductType=\"Connect 5\" UploadType=\"Contacts\" />" +
                    "<SqlQuery Name=\"Staff\" Description=\"All staff\" Query=\"SELECT * FROM staff\" ProductType=\"Connect 5\" UploadType=\"Contacts\" />" +
                    "<SqlQuery Name=\"Alerts\" Description=\"Alerts\" Query=\"SELECT * FROM alerts\" ProductType=\"Connect 5\" UploadType=\"Auto Notification\" />" +
                    "<SqlQuery Name=\"Book\" Description=\"Address book\" Query=\"SELECT * FROM book\" ProductType=\"DordeDex\" UploadType=\"Contacts\" />" +
                    "</SqlQueries>");
            }

            var before = SqlQueries.QueryList;
            SqlQueries.Load("Connect 5", "Contacts");

            // Students and Staff match both keys, while Alerts differs in upload type and Book in
            // product type.
            Assert.Equal(new[] { "Custom SQL Query", "Students", "Staff" }, SqlQueries.QueryList.Select(x => x.Name).ToArray());
            // Load refills the same list object, so anything holding QueryList sees the new
            // queries.
            Assert.Same(before, SqlQueries.QueryList);
            Assert.Equal("SELECT * FROM staff", SqlQueries.QueryList[2].Query);

            SqlQueries.Load("DordeDex", "Auto Notification");
            // With no match only the custom entry is left, so each Load replaces the earlier
            // queries instead of adding to them.
            Assert.Equal(new[] { "Custom SQL Query" }, SqlQueries.QueryList.Select(x => x.Name).ToArray());
        }
    }
}
