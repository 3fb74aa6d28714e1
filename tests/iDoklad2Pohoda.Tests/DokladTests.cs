/*
 * Tests the iDoklad REST client built by DokladApiAccessFactory against data set up in the static
 * IdokladServer through Sample.IdokladAgenda. Each test first replaces that agenda and its
 * invoices, so the tests share state and depend on running one at a time. They check the mapping
 * of the agenda, contact and invoices, the date and export filters, the marking of invoices as
 * exported, and the behaviour when the agenda is unpaid.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BRAVIRA.Doklad;
using BRAVIRA.Enums;
using BRAVIRA.Observer;
using BRAVIRA.RESTApi;
using BRAVIRA.RESTApi.Authorization;
using Doklad.PCL.Shared.Exceptions;
using IdokladSdk;
using IdokladSdk.Enums;
using Xunit;

namespace iDoklad2Pohoda.Tests
{
    public class DokladTests
    {
        private static readonly DateTime Start = new DateTime(2026, 1, 1);
        private static readonly DateTime End = new DateTime(2026, 12, 31);

        /// <summary>
        /// Builds a new client from client credentials and version "v3" on every call. Tests that
        /// need one client across several calls keep it in a local.
        /// </summary>
        private static IRestApiAccess Client() => new DokladApiAccessFactory(new ClientCredentialsApiAuth("id", "secret"), "v3").GetInitializedRestApiClient();

        [Fact]
        public async Task FactoryCreatesApiClient()
        {
            // Every test starts by resetting the shared server data; here the agenda is paid and
            // has no invoices.
            Sample.IdokladAgenda(true);

            Assert.NotNull(Client().Mapper);
            // This second constructor form takes authorization-code credentials and a
            // DokladConfiguration, and is expected to read the same sample agenda.
            var configured = new DokladApiAccessFactory(new AuthorizationCodeApiAuth("id", "secret", ApiContants.CallbackUrl), "v3", new DokladConfiguration()).GetInitializedRestApiClient();
            Assert.Equal("Dodavatel s.r.o.", (await configured.GetCurrentUserAgendasAsync()).Name);
            // A version string of only whitespace is expected to be refused when the factory is
            // constructed, before any client exists.
            Assert.Throws<ArgumentException>(() => new DokladApiAccessFactory(new ClientCredentialsApiAuth("id", "secret"), " "));
        }

        [Fact]
        public async Task UnpaidAgendaRequiresPayment()
        {
            // An unpaid agenda that holds one invoice, so a refusal cannot come from an empty
            // list.
            Sample.IdokladAgenda(false, Sample.IdokladInvoice(1, Start));
            var shown = 0;
            // Counts how many times ShowPaymentRequired is raised; the observer is a single shared
            // instance.
            Action<object, EventArgs> show = (sender, args) => shown++;
            PaymentRequiredObserver.Instance.ShowPaymentRequired += show;
            var client = Client();

            // For the agenda call, the expected outcome of an unpaid agenda is a null result plus
            // one event, not an exception. The handler is removed before the assertions so that a
            // failure cannot leave it subscribed for later tests.
            Assert.Null(await client.GetCurrentUserAgendasAsync());
            PaymentRequiredObserver.Instance.ShowPaymentRequired -= show;
            Assert.Equal(1, shown);
            // Every other client call is expected to throw PaymentRequiredException instead.
            await Assert.ThrowsAsync<PaymentRequiredException>(() => client.GetAgendaContactAsync());
            await Assert.ThrowsAsync<PaymentRequiredException>(() => client.GetInvoicesCountInSeasonAsync(Start, End));
            await Assert.ThrowsAsync<PaymentRequiredException>(() => client.GetAllInvoicesExpandedAsync(Start, End));
            await Assert.ThrowsAsync<PaymentRequiredException>(() => client.UpdateExportedFlagAsync(ExportedStateEnum.Exported, new[] { 1 }));
        }

        [Fact]
        public async Task ReadsAgendaAndItsContact()
        {
            Sample.IdokladAgenda(true);

            var agenda = await Client().GetCurrentUserAgendasAsync();
            var contact = await Client().GetAgendaContactAsync();

            // PrefferedPrice is expected to carry the agenda's PreferredPriceType of 1.
            Assert.Equal((1, "Dodavatel s.r.o.", 1), (agenda.Id, agenda.Name, agenda.PrefferedPrice));
            // The sample contact has no company name, so CompanyName is expected to come from the
            // agenda's Name.
            Assert.Equal(("Dodavatel s.r.o.", "Hlavní 1", "Praha", "11000"), (contact.CompanyName, contact.Street, contact.City, contact.PostalCode));
            Assert.Equal(("12345678", "CZ12345678"), (contact.IdentificationNumber, contact.VatIdentificationNumber));
            // The agenda lists two bank accounts with only the second marked IsDefault, so
            // "222/0300" shows that the flag decides and not the order.
            Assert.Equal("222/0300", contact.DefaultBankAccount.AccountNumber);
        }

        [Fact]
        public async Task CountsInvoicesToExport()
        {
            // Invoice 1 falls on Start, 2 on End, 3 on End but is already exported, and 4 falls a
            // day before Start.
            Sample.IdokladAgenda(true, Sample.IdokladInvoice(1, Start), Sample.IdokladInvoice(2, End), Sample.IdokladInvoice(3, End, ExportedState.Exported), Sample.IdokladInvoice(4, Start.AddDays(-1)));

            // Start to End counts invoices 1 and 2, so both bounds are inclusive and exported
            // invoices are left out. A null start adds invoice 4, giving 3. From End with a null
            // end only invoice 2 is left, giving 1.
            Assert.Equal(2, await Client().GetInvoicesCountInSeasonAsync(Start, End));
            Assert.Equal(3, await Client().GetInvoicesCountInSeasonAsync(null, End));
            Assert.Equal(1, await Client().GetInvoicesCountInSeasonAsync(End, null));
        }

        [Fact]
        public async Task FetchesInvoicesOverPages()
        {
            // Invoices 1 to 25 are dated one to twenty-five days after Start, all inside the
            // range, and invoice 26 is already exported.
            Sample.IdokladAgenda(true, Enumerable.Range(1, 25).Select(id => Sample.IdokladInvoice(id, Start.AddDays(id))).Append(Sample.IdokladInvoice(26, Start, ExportedState.Exported)).ToArray());

            var invoices = await Client().GetAllInvoicesExpandedAsync(Start, End);

            // All 25 unexported invoices are expected, in id order, however the client splits them
            // into pages.
            Assert.Equal(Enumerable.Range(1, 25), invoices.Select(x => x.Id));
            var invoice = invoices[0];
            // The header totals come from the sample Prices: 200 without VAT plus 42 VAT gives
            // 242.
            Assert.Equal(("FV0001", "CZK", 242m, 200m), (invoice.DocumentNumber, invoice.Currency.Code, invoice.TotalWithVat, invoice.TotalWithoutVat));
            // MyAddress is expected in MyCompanyDocumentAddress and PartnerAddress in
            // PurchaserDocumentAddress.
            Assert.Equal(("12345678", "Odběratel s.r.o."), (invoice.MyCompanyDocumentAddress.IdentificationNumber, invoice.PurchaserDocumentAddress.NickName));
            var item = invoice.IssuedInvoiceItems.Single();
            // The sample item gives only UnitPrice 100 and totals for an amount of 2, so the
            // expected unit price with VAT of 121 equals the 242 total with VAT divided by 2.
            Assert.Equal(("Služba", 121m, 100m, 242m, 100m), (item.Name, item.PriceUnitWithVat, item.PriceUnitWithoutVat, item.PriceTotalWithVatHc, item.UnitPrice));
        }

        [Fact]
        public async Task MarksInvoicesExportedInBatches()
        {
            // Sixty unexported invoices, all dated Start.
            Sample.IdokladAgenda(true, Enumerable.Range(1, 60).Select(id => Sample.IdokladInvoice(id, Start)).ToArray());
            var client = Client();

            // Marking ids 1 to 55 as exported is expected to succeed and to leave 5 invoices
            // counted as not exported.
            Assert.True(await client.UpdateExportedFlagAsync(ExportedStateEnum.Exported, Enumerable.Range(1, 55)));
            Assert.Equal(5, await client.GetInvoicesCountInSeasonAsync(Start, End));
            // An empty id list is expected to give false, not a trivial true.
            Assert.False(await client.UpdateExportedFlagAsync(ExportedStateEnum.Exported, Enumerable.Empty<int>()));
            // Id 56 exists but 99 does not, and the whole call is expected to give false.
            Assert.False(await client.UpdateExportedFlagAsync(ExportedStateEnum.Exported, new[] { 56, 99 }));
        }
    }
}
