/*
 * Declares an empty class that IssuedInvoiceDTO uses for its ConstantSymbol.
 */
namespace Doklad.PCL.DAL.Models
{
    public class ConstantSymbolDTO
    {
    }
}
