/*
 * Describes one invoice line: name, amount and unit, item, price and VAT-rate types as ints, unit
 * and total prices, and Links as a string; only PriceTotalWithVat has an Hc twin.
 */
namespace Doklad.PCL.DAL.Models
{
    public class IssuedInvoiceItemDTO
    {
        public string Name { get; set; }

        public decimal Amount { get; set; }

        public string Unit { get; set; }

        public int ItemType { get; set; }

        public int PriceType { get; set; }

        public int VatRateType { get; set; }

        public decimal PriceUnitWithVat { get; set; }

        public decimal PriceUnitWithoutVat { get; set; }

        public decimal PriceTotalWithVat { get; set; }

        public decimal PriceTotalWithVatHc { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal TotalPrice { get; set; }

        public string Links { get; set; }
    }
}
