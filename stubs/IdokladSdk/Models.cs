// Stand-in for IdokladSdk's enums, results and Get models: the members that BRAVIRA names or maps by name.
using System;
using System.Collections.Generic;
using System.Net;
using IdokladSdk.Enums;
using IdokladSdk.Models.BankAccount;
using IdokladSdk.Models.Common;
using IdokladSdk.Models.Contact;
using IdokladSdk.Models.DocumentAddress;
using IdokladSdk.Models.ReadOnly.Currency;

namespace IdokladSdk.Enums
{
    public enum ExportedState
    {
        NotExported,
        Exported
    }

    public enum ExportableEntityType
    {
        IssuedInvoice
    }

    public enum BatchResultType
    {
        Ok,
        Failure
    }
}

namespace IdokladSdk.Response
{
    public class ApiResult
    {
        public HttpStatusCode StatusCode { get; set; }
    }

    public class ApiResult<T> : ApiResult
    {
        public T Data { get; set; }
    }

    public class ApiBatchResult : ApiResult
    {
        public BatchResultType Status { get; set; }
    }

    public class Page<T>
    {
        public List<T> Items { get; set; }

        public int TotalItems { get; set; }

        public int TotalPages { get; set; }
    }
}

namespace IdokladSdk.Models.Batch
{
    public class UpdateExportedModel
    {
        public ExportableEntityType EntityType { get; set; }

        public ExportedState Exported { get; set; }

        public int Id { get; set; }
    }
}

namespace IdokladSdk.Models.Common
{
    public class Metadata
    {
        public DateTime DateLastChange { get; set; }
    }
}

namespace IdokladSdk.Models.Account
{
    public class AgendaGetModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int PreferredPriceType { get; set; }

        public int PreferredVatRate { get; set; }

        public ContactGetModel Contact { get; set; }

        public List<BankAccountGetModel> BankAccounts { get; set; }

        public Metadata Metadata { get; set; }
    }
}

namespace IdokladSdk.Models.BankAccount
{
    public class BankAccountGetModel
    {
        public string AccountNumber { get; set; }

        public string Iban { get; set; }

        public bool IsDefault { get; set; }

        public Metadata Metadata { get; set; }
    }
}

namespace IdokladSdk.Models.Contact
{
    public class ContactGetModel
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public int CountryId { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Www { get; set; }

        public Metadata Metadata { get; set; }
    }
}

namespace IdokladSdk.Models.DocumentAddress
{
    public class DocumentAddressModel
    {
        public string NickName { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public int CountryId { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }
    }
}

namespace IdokladSdk.Models.IssuedInvoice
{
    public class PricesGetModel
    {
        public decimal UnitPrice { get; set; }

        public decimal TotalVat { get; set; }

        public decimal TotalVatHc { get; set; }

        public decimal TotalWithoutVat { get; set; }

        public decimal TotalWithoutVatHc { get; set; }

        public decimal TotalWithVat { get; set; }

        public decimal TotalWithVatHc { get; set; }
    }

    public class IssuedInvoiceItemListGetModel
    {
        public string Name { get; set; }

        public decimal Amount { get; set; }

        public string Unit { get; set; }

        public int ItemType { get; set; }

        public int PriceType { get; set; }

        public int VatRateType { get; set; }

        public PricesGetModel Prices { get; set; }
    }

    public class IssuedInvoiceItemGetModel : IssuedInvoiceItemListGetModel
    {
    }

    public class IssuedInvoiceListGetModel
    {
        public int Id { get; set; }

        public string DocumentNumber { get; set; }

        public DateTime DateOfIssue { get; set; }

        public ExportedState Exported { get; set; }

        public int PartnerId { get; set; }

        public DocumentAddressModel MyAddress { get; set; }

        public PricesGetModel Prices { get; set; }

        public List<IssuedInvoiceItemListGetModel> Items { get; set; }
    }

    public class IssuedInvoiceGetModel : IssuedInvoiceListGetModel
    {
        public string VariableSymbol { get; set; }

        public DateTime DateOfTaxing { get; set; }

        public DateTime DateOfMaturity { get; set; }

        public string ItemsTextPrefix { get; set; }

        public string OrderNumber { get; set; }

        public string Note { get; set; }

        public CurrencyGetModel Currency { get; set; }

        public bool HasExchangeRate { get; set; }

        public decimal ExchangeRate { get; set; }

        public decimal ExchangeRateAmount { get; set; }

        public DocumentAddressModel PartnerAddress { get; set; }
    }
}

namespace IdokladSdk.Models.ReadOnly.Currency
{
    public class CurrencyGetModel
    {
        public string Code { get; set; }
    }
}

namespace IdokladSdk.Models.ReadOnly.ConstantSymbol
{
    /// <summary>
    /// The read-only models from here on have no properties in this stub, whereas the SDK's models
    /// carry the fields the API returns for them.
    /// </summary>
    public class ConstantSymbolGetModel
    {
    }
}

namespace IdokladSdk.Models.ReadOnly.Country
{
    public class CountryGetModel
    {
    }
}

namespace IdokladSdk.Models.ReadOnly.PaymentOption
{
    public class PaymentOptionGetModel
    {
    }
}

namespace IdokladSdk.Models.ReadOnly.Bank
{
    public class BankGetModel
    {
    }
}
