/*
 * Shared fixtures for both test classes. Once per test run, it builds a SQLite file from
 * pohoda.sql that the OleDb classes open read-only as the accounting database. It also fills the
 * static IdokladServer with an agenda and its issued invoices. Because these fixtures,
 * ImportProcess's folders and the payment observer are all static, the assembly attribute turns
 * off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IdokladSdk;
using IdokladSdk.Enums;
using IdokladSdk.Models.Account;
using IdokladSdk.Models.BankAccount;
using IdokladSdk.Models.Contact;
using IdokladSdk.Models.DocumentAddress;
using IdokladSdk.Models.IssuedInvoice;
using IdokladSdk.Models.ReadOnly.Currency;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iDoklad2Pohoda.Tests
{
    internal static class Sample
    {
        /// <summary>
        /// The console program is expected in a Pohoda folder next to the test binaries.
        /// </summary>
        public static string PohodaPath => Path.Combine(AppContext.BaseDirectory, "Pohoda");

        /// <summary>
        /// A static initializer, so the database is rebuilt once, the first time Sample is used,
        /// and then shared.
        /// </summary>
        public static string PohodaDatabase { get; } = CreatePohodaDatabase();

        private static string CreatePohodaDatabase()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "pohoda.mdb");
            // File.Delete does nothing when the file is absent, so the script always starts from
            // an empty file.
            File.Delete(path);
            // With pooling off, disposing the connection really closes the file instead of keeping
            // it open in the pool.
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                // The whole script runs as one command; Microsoft.Data.Sqlite executes its
                // statements in order.
                new SqliteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pohoda.sql")), connection).ExecuteNonQuery();
            }

            return path;
        }

        // Sets the iDoklad stand-in's agenda, paid or not, with the given issued invoices.
        public static void IdokladAgenda(bool paid, params IssuedInvoiceGetModel[] invoices)
        {
            // Paid decides whether client calls hit the payment-required path checked in
            // DokladTests.
            IdokladServer.Paid = paid;
            // The first of the two bank accounts is not the default, so a test can tell default
            // selection from taking the first account.
            IdokladServer.Agenda = new AgendaGetModel
            {
                Id = 1,
                Name = "Dodavatel s.r.o.",
                PreferredPriceType = 1,
                Contact = new ContactGetModel { Street = "Hlavní 1", City = "Praha", PostalCode = "11000", IdentificationNumber = "12345678", VatIdentificationNumber = "CZ12345678" },
                BankAccounts = new List<BankAccountGetModel>
                {
                    new BankAccountGetModel { AccountNumber = "111/0100" },
                    new BankAccountGetModel { AccountNumber = "222/0300", IsDefault = true }
                }
            };
            // Clear then AddRange replaces the invoices, and calling with no invoices leaves an
            // empty list.
            IdokladServer.IssuedInvoices.Clear();
            IdokladServer.IssuedInvoices.AddRange(invoices);
        }

        /// <summary>
        /// The document number pads the id to four digits, so id 3 gives "FV0003" and id 25 gives
        /// "FV0025". Maturity falls 14 days after issue. The one item, amount 2 at 100, totals 200
        /// plus 42 VAT, which is 242, and the header repeats those totals.
        /// </summary>
        public static IssuedInvoiceGetModel IdokladInvoice(int id, DateTime dateOfIssue, ExportedState exported = ExportedState.NotExported) => new IssuedInvoiceGetModel
        {
            Id = id,
            DocumentNumber = $"FV{id:0000}",
            DateOfIssue = dateOfIssue,
            DateOfTaxing = dateOfIssue,
            DateOfMaturity = dateOfIssue.AddDays(14),
            Exported = exported,
            ItemsTextPrefix = "Fakturujeme Vám",
            Currency = new CurrencyGetModel { Code = "CZK" },
            MyAddress = new DocumentAddressModel { NickName = "Dodavatel s.r.o.", IdentificationNumber = "12345678" },
            PartnerAddress = new DocumentAddressModel { NickName = "Odběratel s.r.o.", City = "Brno", IdentificationNumber = "87654321" },
            Prices = new PricesGetModel { TotalWithoutVat = 200, TotalVat = 42, TotalWithVat = 242, TotalWithVatHc = 242 },
            Items = new List<IssuedInvoiceItemListGetModel>
            {
                new IssuedInvoiceItemListGetModel { Name = "Služba", Amount = 2, Unit = "ks", VatRateType = 1, Prices = new PricesGetModel { UnitPrice = 100, TotalWithoutVat = 200, TotalVat = 42, TotalWithVat = 242, TotalWithVatHc = 242 } }
            }
        };
    }
}
