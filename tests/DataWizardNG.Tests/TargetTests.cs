/*
 * Tests two target plugins: how the results view model words an import report, and the SOAP client
 * the address-book targets send through, talking to a local stub service.
 */
using DataWizardNG.Plugins.Target.ConnectNG;
using Xunit;

namespace DataWizardNG.Tests
{
    public class ConnectNGResultsTests
    {
        [Fact]
        public void Results_show_counts_as_answered_and_name_the_pending_and_empty_messages()
        {
            // The arguments are a status, a message and eight counts; Inserted is the third and
            // Rejected the seventh, both passed through as given.
            var answered = new ResultsViewModel("Failed", "2 rows rejected", "5", "1", "0", "0", "2", "0", "0", "0");
            Assert.Equal("Failed", answered.Status);
            Assert.Equal("2 rows rejected", answered.Message);
            Assert.Equal("5", answered.Inserted);
            Assert.Equal("2", answered.Rejected);

            var pending = new ResultsViewModel("Failed", "Invalid ImportID", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A");
            // With every count N/A and this message, the status reads as a report still being
            // built, not as Failed.
            Assert.Equal("Building Report", pending.Status);

            // An N/A status with a blank message becomes Success, together with the stock success
            // message.
            var done = new ResultsViewModel("N/A", " ", "3", "0", "0", "0", "0", "0", "0", "0");
            Assert.Equal("Success", done.Status);
            Assert.Equal("Successfully imported.", done.Message);
        }
    }
}

namespace DataWizardNG.Tests
{
    using System;
    using DataWizardNG.Plugins.Target.DordeDex.BelveRelService;

    /// <summary>
    /// The SOAP client both addressbook targets send through, against stubs/AddressbookService
    /// on the address the test App.config names.
    /// </summary>
    public class AddressbookServiceTests
    {
        private static readonly System.Net.HttpListener Stub = AddressbookService.Program.Start("http://127.0.0.1:18409/");

        [Fact]
        public void A_request_goes_out_as_a_soap_envelope_and_the_reply_is_read_back()
        {
            // The request holds three contacts, and only the first is filled in and linked to one
            // group. The stub's reply counts these, so the expected text names 3 contacts and 1
            // group link.
            var request = new AddressbookRequest { Overwrite = OverwriteType.all };
            var zoe = new ContactType();
            // The non-ASCII letter checks that the name comes through the envelope and the reply
            // unchanged.
            zoe.ContactDetails.Firstname = "Zoë";
            zoe.ContactDetails.Email = "zoe@example.org";
            var group = new GroupType();
            group.GroupDetails.Name = "Year 7";
            group.DisassociatedSubGroups.Add(new GroupType());
            zoe.AssociatedGroups.Add(group.GroupDetails);
            request.Addressbook.AddContact(zoe);
            request.Addressbook.AddContact(new ContactType());
            request.Addressbook.AddContact(new ContactType());

            var response = new Plugins.Target.DordeDex.VeldavanAddressbookService("school", "secret").Addressbook(request);

            Assert.Equal("3 contacts accepted, the first named Zoë, with 1 group links, overwrite all.", response.Response);
        }

        [Fact]
        public void A_refused_login_reads_as_an_invalid_user_name_or_password()
        {
            // An empty password is refused, and the refusal reaches the caller as a plain
            // Exception with this message.
            var error = Assert.Throws<Exception>(() => new Plugins.Target.DordeDex.VeldavanAddressbookService("school", "").Addressbook(new AddressbookRequest()));
            Assert.Equal("Username/Password is invalid", error.Message);
        }
    }
}
