/*
 * Carries one issued invoice: numbering and variable symbol, issue, taxing and maturity dates,
 * currency and exchange rate, the own company's and purchaser's address blocks next to the
 * purchaser's ContactDTO and id, payment option, constant symbol, bank details, visibility, report
 * colour, language and totals. Each total appears twice, once plain and once with the Hc suffix,
 * and the items follow as a list of IssuedInvoiceItemDTO.
 */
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

        /// <summary>
        /// HasExchangeRate is its own flag; ExchangeRate and ExchangeRateAmount are plain decimals
        /// that stay 0 unless set.
        /// </summary>
        public bool HasExchangeRate { get; set; }

        public decimal ExchangeRate { get; set; }

        public decimal ExchangeRateAmount { get; set; }

        public DocumentAddressApiModelDTO MyCompanyDocumentAddress { get; set; }

        public DocumentAddressApiModelDTO PurchaserDocumentAddress { get; set; }

        /// <summary>
        /// PurchaserId and Purchaser are independent properties; nothing in this class ties one to
        /// the other.
        /// </summary>
        public int PurchaserId { get; set; }

        public ContactDTO Purchaser { get; set; }

        public PaymentOptionDTO PaymentOption { get; set; }

        public ConstantSymbolDTO ConstantSymbol { get; set; }

        public string AccountNumber { get; set; }

        public string Iban { get; set; }

        public string Swift { get; set; }

        public int BankId { get; set; }

        public string BankName { get; set; }

        public string BankNumberCode { get; set; }

        public string LanguageCode { get; set; }

        public bool IsVisible { get; set; }

        public int ReportColorValue { get; set; }

        public decimal TotalVat { get; set; }

        public decimal TotalVatHc { get; set; }

        public decimal TotalWithoutVat { get; set; }

        public decimal TotalWithoutVatHc { get; set; }

        public decimal TotalWithVat { get; set; }

        public decimal TotalWithVatHc { get; set; }

        /// <summary>
        /// Starts as null unless assigned, so code that walks the items must allow for a missing
        /// list.
        /// </summary>
        public List<IssuedInvoiceItemDTO> IssuedInvoiceItems { get; set; }
    }
}
