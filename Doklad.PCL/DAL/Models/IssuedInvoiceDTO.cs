using System;
using System.Collections.Generic;

namespace Doklad.PCL.DAL.Models
{
    public class IssuedInvoiceDTO
    {
        public int Id { get; set; }

        public string DocumentNumber { get; set; }

        public string VariableSymbol { get; set; }

        public DateTime DateOfIssue { get; set; }

        public DateTime DateOfTaxing { get; set; }

        public DateTime DateOfMaturity { get; set; }

        public string ItemsTextPrefix { get; set; }

        public string OrderNumber { get; set; }

        public string Note { get; set; }

        public CurrencyDTO Currency { get; set; }

        public bool HasExchangeRate { get; set; }

        public decimal ExchangeRate { get; set; }

        public decimal ExchangeRateAmount { get; set; }

        public DocumentAddressApiModelDTO MyCompanyDocumentAddress { get; set; }

        public DocumentAddressApiModelDTO PurchaserDocumentAddress { get; set; }

        public List<IssuedInvoiceItemDTO> IssuedInvoiceItems { get; set; }
    }
}
