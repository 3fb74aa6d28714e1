/*
 * Checks end to end that running the program exports this year's iDoklad invoices, keeps an
 * already exported one exported, and leaves an invoice dated before this year unexported.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IdokladSdk;
using IdokladSdk.Enums;
using Xunit;

namespace iDoklad2Pohoda.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task ExportsThisYearsInvoicesIntoPohoda()
        {
            // January 1 of the current year is the boundary; AddDays(-1) on it gives December 31
            // of last year, just outside.
            var thisYear = new DateTime(DateTime.Now.Year, 1, 1);
            Sample.IdokladAgenda(true,
                Sample.IdokladInvoice(1, thisYear),
                Sample.IdokladInvoice(2, thisYear.AddMonths(11)),
                Sample.IdokladInvoice(3, thisYear, ExportedState.Exported),
                Sample.IdokladInvoice(4, thisYear.AddDays(-1)));

            Assert.Equal(0, await Program.Main(new[] { Sample.PohodaPath, Sample.PohodaDatabase, "id", "secret" }));

            // Ordering by Id lines results up with invoices 1 to 4, so only invoice 4 stays
            // NotExported.
            Assert.Equal(new[] { ExportedState.Exported, ExportedState.Exported, ExportedState.Exported, ExportedState.NotExported },
                IdokladServer.IssuedInvoices.OrderBy(x => x.Id).Select(x => x.Exported));
        }
    }
}
