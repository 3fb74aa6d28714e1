/*
 * Builds and parses invoice file names by wrapping a document number in a fixed prefix and ".xml"
 * suffix; "A1" becomes "invoice_iDoklad(A1).xml".
 */
namespace Velsara.Helpers
{
    public static class FileNameHelper
    {
        public const string InvoiceFileNamePrefix = "invoice_iDoklad(";
        public const string FileNamePostfix = ").xml";
        
        public static string GetInvoiceFileName(string documentNumber) => $"{InvoiceFileNamePrefix}{documentNumber}{FileNamePostfix}";

        /// <summary>
        /// Removes the prefix and suffix wherever they occur in the name, and returns null, empty
        /// or whitespace input unchanged.
        /// </summary>
        public static string GetDocumentNumberFromInvoice(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return fileName;
            }

            return fileName
                .Replace(InvoiceFileNamePrefix, string.Empty)
                .Replace(FileNamePostfix, string.Empty);
        }
    }
}
