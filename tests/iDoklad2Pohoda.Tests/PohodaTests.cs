/*
 * Tests the accounting-side import. ImportProcess reads its lists from the sample database,
 * FakturaPohoda writes invoice XML files, OutputFileValidator reads the answer files, and
 * ImportProcess.Run and Open drive the console program found at Sample.PohodaPath. Invoice and
 * Item build the input DTOs, Write turns one invoice into a parsed XML document, and Completed
 * turns the completion callback into an awaited result. ImportProcess keeps its folders and lists
 * in static members, so the import tests clear those folders first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;
using Velsara.Helpers;
using Velsara.Pohoda;
using Velsara.Pohoda.XML.Doklad;
using Xunit;

namespace iDoklad2Pohoda.Tests
{
    public class PohodaTests
    {
        /// <summary>
        /// Generated elements are found by their full namespace, so these URIs must match the ones
        /// the writer uses.
        /// </summary>
        private static readonly XNamespace Inv = "http://www.velsara.cz/schema/version_2/invoice.xsd";
        private static readonly XNamespace Typ = "http://www.velsara.cz/schema/version_2/type.xsd";

        /// <summary>
        /// Fixed header values with an exchange rate of 25.5 per 1 unit. The purchaser has both a
        /// CZ and an SK VAT number so that the legislation tests can see which one is written.
        /// </summary>
        private static IssuedInvoiceDTO Invoice(string number, string currency, params IssuedInvoiceItemDTO[] items) => new IssuedInvoiceDTO
        {
            Id = 7,
            DocumentNumber = number,
            VariableSymbol = "20260001",
            DateOfIssue = new DateTime(2026, 3, 1),
            DateOfTaxing = new DateTime(2026, 3, 1),
            DateOfMaturity = new DateTime(2026, 3, 15),
            ItemsTextPrefix = "Fakturujeme Vám",
            Currency = new CurrencyDTO { Code = currency },
            HasExchangeRate = true,
            ExchangeRate = 25.5m,
            ExchangeRateAmount = 1,
            MyCompanyDocumentAddress = new DocumentAddressApiModelDTO { IdentificationNumber = "12345678" },
            PurchaserDocumentAddress = new DocumentAddressApiModelDTO { NickName = "Odběratel s.r.o.", City = "Brno", CountryId = 1, IdentificationNumber = "87654321", VatIdentificationNumber = "CZ87654321", VatIdentificationNumberSk = "2087654321" },
            IssuedInvoiceItems = items.ToList()
        };

        /// <summary>
        /// An itemType of 1 makes a rounding line and any other value a service line. Unit prices
        /// stay at 121 with VAT and 100 without, and the total is used both in the invoice currency
        /// and in the home currency.
        /// </summary>
        private static IssuedInvoiceItemDTO Item(int itemType, int priceType, decimal total) => new IssuedInvoiceItemDTO
        {
            Name = itemType == 1 ? "Zaokrouhlení" : "Služba", Amount = 2, Unit = "ks", ItemType = itemType, PriceType = priceType,
            PriceUnitWithVat = 121, PriceUnitWithoutVat = 100, PriceTotalWithVat = total, PriceTotalWithVatHc = total
        };

        /// <summary>
        /// Writes into a new GUID-named temp folder on each call. It returns null when no file was
        /// written under the name FileNameHelper gives for the document number. The constructor's
        /// "3Fv" and "UDdp" appear in the tests below as the expected accounting and VAT
        /// classification values.
        /// </summary>
        private static XDocument Write(IssuedInvoiceDTO invoice, LegislationEnum legislation, out string folder)
        {
            // folder is assigned before CreateXmlFile runs, so a caller still gets the path when
            // the write throws.
            folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new FakturaPohoda("3Fv", string.Empty, "UDdp", "CZK").CreateXmlFile(invoice, folder, legislation);
            var file = Path.Combine(folder, FileNameHelper.GetInvoiceFileName(invoice.DocumentNumber));
            return File.Exists(file) ? XDocument.Load(file) : null;
        }

        [Fact]
        public void UpdateListsFromDbLoadsPohodaLists()
        {
            // Reads the database that Sample builds from pohoda.sql.
            ImportProcess.UpdateListsFromDb(Sample.PohodaDatabase);

            // The first entries, "Nepoužívat" for accounting and an empty key for VAT
            // classification, are expected ahead of the rows from the database.
            Assert.Equal(new[] { "Nepoužívat", "3Fv - Prodej zboží", "3Fs - Prodej služeb" }, ImportProcess.AccountingList.Select(x => x.ToString()));
            Assert.Equal(new[] { "", "UD", "UDdp", "PD" }, ImportProcess.ClassificationVATList.Select(x => x.Key));
            // Index 3 is "PD", expected to be an expense and inactive; index 2 is "UDdp", with
            // TypeId 2.
            Assert.True(ImportProcess.ClassificationVATList[3].IsExpense);
            Assert.False(ImportProcess.ClassificationVATList[3].IsActive);
            Assert.Equal(2, ImportProcess.ClassificationVATList[2].TypeId);
            Assert.Equal("CZK", ImportProcess.DefaultCurrencyPohoda);

            // A database path that does not exist is expected to raise a plain Exception whose
            // message contains "nebyl nalezen".
            var missing = Assert.Throws<Exception>(() => ImportProcess.UpdateListsFromDb("/nonexistent/pohoda.mdb"));
            Assert.Contains("nebyl nalezen", missing.Message);
        }

        [Fact]
        public void CreateXmlFileWritesHomeCurrencyInvoice()
        {
            // A home-currency invoice with a 242 service line and a 0.4 rounding line.
            var invoice = Invoice("FV0001", "CZK", Item(0, 0, 242), Item(1, 0, 0.4m));
            // With no items text prefix, the header text is expected as an empty element, not a
            // missing one (checked at the end).
            invoice.ItemsTextPrefix = null;
            var xml = Write(invoice, LegislationEnum.CZ, out _);

            Assert.Equal("FV0001", xml.Descendants(Typ + "numberRequested").Single().Value);
            Assert.Equal("3Fv", xml.Descendants(Inv + "accounting").Single().Value);
            // For the home currency, "inland" is expected instead of the "UDdp" given to the
            // writer, which appears only for the foreign invoice.
            Assert.Equal("inland", xml.Descendants(Inv + "classificationVAT").Single().Value);
            Assert.Equal("Odběratel s.r.o.", xml.Descendants(Typ + "company").Single().Value);
            // Under CZ legislation, dic carries the CZ VAT number.
            Assert.Equal("CZ87654321", xml.Descendants(Typ + "dic").Single().Value);
            // The rounding line is still written as an invoice item, after the service line, in
            // input order.
            Assert.Equal(new[] { "Služba", "Zaokrouhlení" }, xml.Descendants(Inv + "invoiceItem").Select(x => x.Element(Inv + "text").Value));
            // With price type 0 the unit price with VAT, 121, is written. The foreign test uses
            // price type 2 and expects 100, the price without VAT.
            Assert.Equal("121", xml.Descendants(Typ + "unitPrice").First().Value);
            // The rounding line's 0.4 total is expected again as priceRound.
            Assert.Equal("0.4", xml.Descendants(Typ + "priceRound").Single().Value);
            Assert.Equal("", xml.Descendants(Inv + "invoiceHeader").Elements(Inv + "text").Single().Value);
        }

        /// <summary>
        /// For the same rate of 25.5 per 1, CZ expects rate "25.5" with amount "1", and SK expects
        /// rate "1" with amount "25".
        /// </summary>
        [Theory]
        [InlineData(LegislationEnum.CZ, "25.5", "1")]
        [InlineData(LegislationEnum.SK, "1", "25")]
        public void CreateXmlFileWritesForeignCurrencyInvoice(LegislationEnum legislation, string rate, string amount)
        {
            // A EUR invoice with a service line at price type 2 and a rounding line whose total is
            // 0.
            var xml = Write(Invoice("FV0002", "EUR", Item(0, 2, 200), Item(1, 0, 0)), legislation, out _);

            // The currency code is looked for only under invoiceSummary.
            Assert.Equal("EUR", xml.Descendants(Inv + "invoiceSummary").Descendants(Typ + "ids").Single().Value);
            Assert.Equal(rate, xml.Descendants(Typ + "rate").Single().Value);
            Assert.Equal(amount, xml.Descendants(Typ + "amount").Single().Value);
            Assert.Equal("UDdp", xml.Descendants(Inv + "classificationVAT").Single().Value);
            // Single shows that the rounding line with a total of 0 produces no invoice item.
            Assert.Equal("100", xml.Descendants(Inv + "invoiceItem").Single().Descendants(Typ + "unitPrice").Single().Value);
            // SK puts the SK VAT number in dic and adds icDph; CZ keeps the CZ number and writes
            // no icDph.
            Assert.Equal(legislation == LegislationEnum.SK ? "2087654321" : "CZ87654321", xml.Descendants(Typ + "dic").Single().Value);
            Assert.Equal(legislation == LegislationEnum.SK, xml.Descendants(Typ + "icDph").Any());
        }

        [Fact]
        public void CreateXmlFileRefusesNumberLeavingFolder()
        {
            string folder = null;
            // A document number that climbs out of the target folder with ".." segments is
            // expected to be refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Write(Invoice("../../../escaped", "CZK"), LegislationEnum.CZ, out folder));
            Assert.False(File.Exists(Path.GetFullPath(Path.Combine(folder, "..", "escaped).xml"))));
        }

        [Fact]
        public async Task ValidateFileAsyncReadsPohodaAnswers()
        {
            // Windows-1250 is not available in .NET Core until the code-pages provider is
            // registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Writes the given root element under a Windows-1250 declaration into a temp file,
            // then runs the validator on it.
            async Task<(bool, IList<string>)> Validate(string root)
            {
                var file = Path.GetTempFileName();
                File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"Windows-1250\"?>" + root, Encoding.GetEncoding("Windows-1250"));
                return await new OutputFileValidator().ValidateFileAsync(file);
            }
            // rsp is bound to "r" while rdc uses the real document-response URI, so the validator
            // is expected to find details through the rdc namespace and not depend on the rsp one.
            const string Details = "<rsp:responsePack xmlns:rsp=\"r\" xmlns:rdc=\"http://www.velsara.cz/schema/version_2/documentresponse.xsd\" state=\"ok\"><rdc:importDetails>{0}</rdc:importDetails></rsp:responsePack>";

            // When every detail is ok, the result is expected to be true with null notes, not an
            // empty list.
            Assert.Equal((true, null), await Validate(string.Format(Details, "<rdc:detail><rdc:state>ok</rdc:state><rdc:note>Importováno</rdc:note></rdc:detail>")));
            // One failing detail makes the result false, and only that detail's note is collected;
            // the ok detail's note is dropped.
            var (success, notes) = await Validate(string.Format(Details, "<rdc:detail><rdc:state>ok</rdc:state><rdc:note>A</rdc:note></rdc:detail><rdc:detail><rdc:state>error</rdc:state><rdc:note>Chybná sazba DPH</rdc:note></rdc:detail>"));
            Assert.False(success);
            Assert.Equal(new[] { "Chybná sazba DPH" }, notes);
            // A pack-level error with no details is expected to report the responsePack's note
            // attribute.
            Assert.Equal(new[] { "Neplatný soubor" }, (await Validate("<rsp:responsePack xmlns:rsp=\"r\" state=\"error\" note=\"Neplatný soubor\"/>")).Item2);
        }

        /// <summary>
        /// TrySetResult lets a second callback pass quietly, and WaitAsync throws TimeoutException
        /// if no callback comes within 60 seconds.
        /// </summary>
        private static async Task<ImportCompletedEventArgs> Completed(Action<CompletEvent> start)
        {
            var completed = new TaskCompletionSource<ImportCompletedEventArgs>();
            start(args => { completed.TrySetResult(args); return Task.CompletedTask; });
            return await completed.Task.WaitAsync(TimeSpan.FromSeconds(60));
        }

        [Fact]
        public async Task RunImportsInvoicesIntoPohoda()
        {
            // Run works in the static input and output folders shared by all tests, so leftovers
            // are cleared first.
            FolderHelper.ClearOrCreateFolder(ImportProcess.InputTemporaryFolder);
            FolderHelper.ClearOrCreateFolder(ImportProcess.OutputTemporaryFolder);
            // One valid invoice file, written into the input folder that Run reads.
            new FakturaPohoda(ImportProcess.PohodaAcounting, string.Empty, string.Empty, "CZK").CreateXmlFile(Invoice("FV0003", "CZK", Item(0, 0, 242)), ImportProcess.InputTemporaryFolder, LegislationEnum.CZ);

            // Runs with the default user, the password "heslo", the sample database and the
            // console program's folder.
            var result = await Completed(callback => ImportProcess.Run(ImportProcess.DefaultUser, "heslo", Sample.PohodaDatabase, Sample.PohodaPath, callback));

            Assert.Equal(ImportResultStatus.Sucess, result.Status);
            Assert.Equal(new[] { "FV0003" }, result.ExportedInvoiceDocumentNumbers);
            // The settings file is expected beside the application. The batch file that starts the
            // program must not contain the password in plain text.
            Assert.True(File.Exists(Path.Combine(ImportProcess.ApplicationDirectoryPath, "ImportSettings.ini")));
            Assert.DoesNotContain("heslo", File.ReadAllText(Path.Combine(ImportProcess.ApplicationDirectoryPath, "run.bat")));

            // This root is inv:invoice and not dat:dataPack, so the console program throws its
            // XmlException. Its message names dat:dataPack, which is why the error for FV0004 is
            // expected to contain "dataPack".
            File.WriteAllText(Path.Combine(ImportProcess.InputTemporaryFolder, FileNameHelper.GetInvoiceFileName("FV0004")), "<inv:invoice xmlns:inv=\"i\"/>");
            // FV0003 is still in the input folder, so two files are imported, and one failure
            // makes the whole run Fail.
            result = await Completed(callback => ImportProcess.Run(ImportProcess.DefaultUser, "", Sample.PohodaDatabase, Sample.PohodaPath, callback));

            Assert.Equal(ImportResultStatus.Fail, result.Status);
            Assert.Contains("dataPack", result.ImportErrorMessages["FV0004"].Single());

            // With the answers cleared and FV0003 removed, only the invalid FV0004 is left, and
            // the run is again expected to fail.
            FolderHelper.ClearOrCreateFolder(ImportProcess.OutputTemporaryFolder);
            File.Delete(Path.Combine(ImportProcess.InputTemporaryFolder, FileNameHelper.GetInvoiceFileName("FV0003")));
            result = await Completed(callback => ImportProcess.Run(ImportProcess.DefaultUser, "", Sample.PohodaDatabase, Sample.PohodaPath, callback));
            Assert.Equal(ImportResultStatus.Fail, result.Status);
        }

        [Fact]
        public async Task OpenStartsPohodaAndRaisesComplet()
        {
            FolderHelper.ClearOrCreateFolder(ImportProcess.OutputTemporaryFolder);

            var result = await Completed(callback =>
            {
                // Open starts the program without /XML, so it ends at once without writing any
                // answers, and the result is expected to be NoSetted.
                var process = new ImportProcess(Sample.PohodaPath);
                process.Complet += callback;
                process.Open();
            });

            Assert.Equal(ImportResultStatus.NoSetted, result.Status);
        }
    }
}
