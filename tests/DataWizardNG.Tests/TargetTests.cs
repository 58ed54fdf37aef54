using DataWizardNG.Plugins.Target.ConnectNG;
using Xunit;

namespace DataWizardNG.Tests
{
    public class ConnectNGResultsTests
    {
        [Fact]
        public void Results_show_counts_as_answered_and_name_the_pending_and_empty_messages()
        {
            var answered = new ResultsViewModel("Failed", "2 rows rejected", "5", "1", "0", "0", "2", "0", "0", "0");
            Assert.Equal("Failed", answered.Status);
            Assert.Equal("2 rows rejected", answered.Message);
            Assert.Equal("5", answered.Inserted);
            Assert.Equal("2", answered.Rejected);

            var pending = new ResultsViewModel("Failed", "Invalid ImportID", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A");
            Assert.Equal("Building Report", pending.Status);

            var done = new ResultsViewModel("N/A", " ", "3", "0", "0", "0", "0", "0", "0", "0");
            Assert.Equal("Success", done.Status);
            Assert.Equal("Successfully imported.", done.Message);
        }
    }
}
