/*
 * Holds one fixed Czech message for an error processing Pohoda's reply to a document.
 */
namespace Doklad.PCL.Shared.Resources
{
    public static class SharedResources
    {
        public static string OutputDocumentProcessingError => "Chyba při zpracování odpovědi Pohody k dokladu.";
    }
}
