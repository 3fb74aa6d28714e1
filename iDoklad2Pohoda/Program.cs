/*
 * Runs the export in one pass: checks arguments, calls ImportProcess.UpdateListsFromDb before its
 * lists and default currency are read, connects to iDoklad with client credentials, writes one XML
 * file per fetched invoice into the cleared input folder, has ImportProcess.Run import them into
 * Pohoda, then flags in iDoklad only the invoices the import reported. Exit code 1 means too few
 * arguments, 2 a null agenda answer and 0 a run that reached the end, whatever import.Status says.
 */
using BRAVIRA.Doklad;
using BRAVIRA.Enums;
using BRAVIRA.Observer;
using BRAVIRA.RESTApi.Authorization;
using Doklad.PCL.Shared.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;
using Velsara.Helpers;
using Velsara.Pohoda;
using Velsara.Pohoda.XML.Doklad;

namespace iDoklad2Pohoda
{
    /// <summary>
    /// Exports the agenda's not yet exported issued invoices of the current year from iDoklad into Pohoda.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("Použití: iDoklad2Pohoda <cesta k Pohodě> <databáze Pohody> <client id> <client secret> [CZ|SK]");
                return 1;
            }

            var pohodaPath = args[0];
            var database = args[1];
            // The optional fifth argument is parsed ignoring case, so sk works too; any other text
            // makes Enum.Parse throw instead of falling back to CZ.
            var legislation = args.Length > 4 ? Enum.Parse<LegislationEnum>(args[4], true) : LegislationEnum.CZ;

            ImportProcess.UpdateListsFromDb(database);
            Console.WriteLine($"Předkontace: {ImportProcess.AccountingList.Count}, členění DPH: {ImportProcess.ClassificationVATList.Count}, výchozí měna: {ImportProcess.DefaultCurrencyPohoda}");

            // Subscribed before the first API call so that a payment-required answer to any later
            // call prints the notice.
            PaymentRequiredObserver.Instance.ShowPaymentRequired += (sender, e) => Console.WriteLine("Agenda v iDokladu vyžaduje zaplacení tarifu.");
            var client = new DokladApiAccessFactory(new ClientCredentialsApiAuth(args[2], args[3]), "v3").GetInitializedRestApiClient();

            if (await client.GetCurrentUserAgendasAsync() == null)
                return 2;

            var contact = await client.GetAgendaContactAsync();
            Console.WriteLine($"Agenda: {contact.CompanyName}, IČO {contact.IdentificationNumber}");

            var start = new DateTime(DateTime.Now.Year, 1, 1);
            // One tick before the next year begins, so the range ends at the current year's last
            // instant and leaves out the next year's first moment.
            var end = start.AddYears(1).AddTicks(-1);
            Console.WriteLine($"Faktur k exportu: {await client.GetInvoicesCountInSeasonAsync(start, end)}");
            var invoices = await client.GetAllInvoicesExpandedAsync(start, end);

            FolderHelper.ClearOrCreateFolder(ImportProcess.InputTemporaryFolder);
            FolderHelper.ClearOrCreateFolder(ImportProcess.OutputTemporaryFolder);
            var fakturaPohoda = new FakturaPohoda(ImportProcess.PohodaAcounting, string.Empty, string.Empty, ImportProcess.DefaultCurrencyPohoda);
            foreach (var invoice in invoices)
                fakturaPohoda.CreateXmlFile(invoice, ImportProcess.InputTemporaryFolder, legislation);

            var completed = new TaskCompletionSource<ImportCompletedEventArgs>();
            // Run reports through a callback; the TaskCompletionSource turns it into a task, so
            // Main waits until the callback fires, and SetResult may run only once.
            ImportProcess.Run(ImportProcess.DefaultUser, string.Empty, database, pohodaPath, result =>
            {
                completed.SetResult(result);
                return Task.CompletedTask;
            });
            var import = await completed.Task;

            // Matched by DocumentNumber, so invoices the import did not report stay unflagged; the
            // query is deferred and runs when UpdateExportedFlagAsync enumerates it.
            var importedIds = invoices.Where(x => import.ExportedInvoiceDocumentNumbers.Contains(x.DocumentNumber)).Select(x => x.Id);
            await client.UpdateExportedFlagAsync(ExportedStateEnum.Exported, importedIds);

            Console.WriteLine($"Import: {import.Status}, importováno: {string.Join(", ", import.ExportedInvoiceDocumentNumbers)}");
            foreach (var error in import.ImportErrorMessages)
                Console.WriteLine($"{error.Key}: {string.Join("; ", error.Value)}");

            return 0;
        }
    }
}
