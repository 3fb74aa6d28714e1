/*
 * Builds the AutoMapper configuration that turns iDoklad SDK response models into the
 * application's DTOs: the agenda, contacts, bank accounts, read-only lists, issued invoices with
 * their items, and paged results. Members that are not listed are filled by AutoMapper's name
 * matching. Listed members are flattened from nested Contact, Metadata or Prices objects, renamed,
 * computed, or ignored so the DTO keeps its default value. The invoice maps depend on the address
 * and item maps registered in the same configuration, so those maps must stay together.
 */
using System;
using System.Linq;
using AutoMapper;
using Doklad.PCL.DAL.Models;
using IdokladSdk.Models.Account;
using IdokladSdk.Models.BankAccount;
using IdokladSdk.Models.Contact;
using IdokladSdk.Models.IssuedInvoice;
using IdokladSdk.Models.ReadOnly.ConstantSymbol;
using IdokladSdk.Models.ReadOnly.Country;
using IdokladSdk.Models.ReadOnly.Currency;
using IdokladSdk.Models.ReadOnly.PaymentOption;
using IdokladSdk.Response;

namespace BRAVIRA.RESTApi
{
    /// <summary>
    /// Holds only the factory below and no state.
    /// </summary>
    public static class MapperConfiguration
    {
        /// <summary>
        /// Each call builds and returns a new configuration object, so callers decide whether to
        /// create it once or per use.
        /// </summary>
        public static AutoMapper.MapperConfiguration CreateConfiguration()
        {
            // The full type name is required because this static class is also called
            // MapperConfiguration, and the short name would refer to the class itself.
            return new AutoMapper.MapperConfiguration(cfg =>
            {
                // Contact and ContactId are ignored so that the agenda's contact data is produced
                // only by the separate AgendaGetModel-to-ContactDTO map below. The two preference
                // members differ in spelling from their sources, so name matching would miss them
                // without the explicit MapFrom.
                cfg.CreateMap<AgendaGetModel, AgendaDTO>()
                    .ForMember(dest => dest.Contact, opt => opt.Ignore())
                    .ForMember(dest => dest.ContactId, opt => opt.Ignore())
                    .ForMember(dest => dest.PrefferedPrice, opt => opt.MapFrom(src => src.PreferredPriceType))
                    .ForMember(dest => dest.PrefferedVatRate, opt => opt.MapFrom(src => src.PreferredVatRate));
                // Maps the same agenda model into a ContactDTO by lifting address and
                // communication fields out of the nested Contact object, while CompanyName comes
                // from the agenda's own Name. DefaultBankAccount takes the first bank account with
                // IsDefault set; if none has it, FirstOrDefault yields the default value.
                // Person-name fields, Country and several flags are ignored, so they keep the DTO
                // defaults, and only CountryId is carried over.
                cfg.CreateMap<AgendaGetModel, ContactDTO>()
                    .ForMember(dest => dest.City, opt => opt.MapFrom(src => src.Contact.City))
                    .ForMember(dest => dest.CompanyName, opt => opt.MapFrom(src => src.Name))
                    .ForMember(dest => dest.Country, opt => opt.Ignore())
                    .ForMember(dest => dest.CountryId, opt => opt.MapFrom(src => src.Contact.CountryId))
                    .ForMember(dest => dest.CreditCheck, opt => opt.Ignore())
                    .ForMember(dest => dest.DateLastChange, opt => opt.MapFrom(src => src.Metadata.DateLastChange))
                    .ForMember(dest => dest.DefaultBankAccount, opt =>
                        opt.MapFrom(src =>
                            src.BankAccounts.FirstOrDefault(x => x.IsDefault)))
                    .ForMember(dest => dest.DiscountPercentage, opt => opt.Ignore())
                    .ForMember(dest => dest.Email, opt => opt.MapFrom(src => src.Contact.Email))
                    .ForMember(dest => dest.Fax, opt => opt.MapFrom(src => src.Contact.Fax))
                    .ForMember(dest => dest.Firstname, opt => opt.Ignore())
                    .ForMember(dest => dest.IdentificationNumber, opt => opt.MapFrom(src => src.Contact.IdentificationNumber))
                    .ForMember(dest => dest.IsSendReminder, opt => opt.Ignore())
                    .ForMember(dest => dest.Mobile, opt => opt.Ignore())
                    .ForMember(dest => dest.Phone, opt => opt.MapFrom(src => src.Contact.Phone))
                    .ForMember(dest => dest.PostalCode, opt => opt.MapFrom(src => src.Contact.PostalCode))
                    .ForMember(dest => dest.Street, opt => opt.MapFrom(src => src.Contact.Street))
                    .ForMember(dest => dest.Surname, opt => opt.Ignore())
                    .ForMember(dest => dest.Title, opt => opt.Ignore())
                    .ForMember(dest => dest.VatIdentificationNumber, opt => opt.MapFrom(src => src.Contact.VatIdentificationNumber))
                    .ForMember(dest => dest.VatIdentificationNumberSk, opt => opt.MapFrom(src => src.Contact.VatIdentificationNumberSk))
                    .ForMember(dest => dest.Www, opt => opt.MapFrom(src => src.Contact.Www));

                // This open-generic map lets any Page<T> map to DataDTO<T>. Each element is
                // converted through the map registered for its element type, so for example
                // Page<ContactGetModel> to DataDTO<ContactDTO> uses the contact map that follows.
                cfg.CreateMap(typeof(Page<>), typeof(DataDTO<>));

                // The remaining contact fields match by name. Unlike the agenda-based map,
                // DefaultBankAccount is ignored here, so contacts mapped from this model never
                // carry a default bank account.
                cfg.CreateMap<ContactGetModel, ContactDTO>()
                    .ForMember(dest => dest.Country, opt => opt.Ignore())
                    .ForMember(dest => dest.CreditCheck, opt => opt.Ignore())
                    .ForMember(dest => dest.DateLastChange, opt => opt.MapFrom(src => src.Metadata.DateLastChange))
                    .ForMember(dest => dest.DefaultBankAccount, opt => opt.Ignore())
                    .ForMember(dest => dest.IsSendReminder, opt => opt.Ignore());

                // Currency is ignored, so only its identifier fields that match by name are
                // carried over. The change timestamp is lifted from Metadata.
                cfg.CreateMap<BankAccountGetModel, BankAccountDTO>()
                    .ForMember(dest => dest.Currency, opt => opt.Ignore())
                    .ForMember(dest => dest.DateLastChange, opt => opt.MapFrom(src => src.Metadata.DateLastChange));
                // The read-only lookup models on this line and the next few map purely by matching
                // member names.
                cfg.CreateMap<PaymentOptionGetModel, PaymentOptionDTO>();
                cfg.CreateMap<ConstantSymbolGetModel, ConstantSymbolDTO>();
                cfg.CreateMap<IdokladSdk.Models.ReadOnly.Bank.BankGetModel, BankDTO>();
                cfg.CreateMap<CountryGetModel, CountryDTO>();
                // Country is ignored, so a mapped currency has no country object attached.
                cfg.CreateMap<CurrencyGetModel, CurrencyDTO>().ForMember(dest => dest.Country, opt => opt.Ignore());

                // Used by the invoice maps for the supplier and partner addresses. Id and Country
                // are ignored and keep their defaults.
                cfg.CreateMap<IdokladSdk.Models.DocumentAddress.DocumentAddressModel, DocumentAddressApiModelDTO>()
                    .ForMember(dest => dest.Country, opt => opt.Ignore())
                    .ForMember(dest => dest.Id, opt => opt.Ignore());


                // Maps the full invoice. Both addresses go through the document-address map,
                // PurchaserId comes from PartnerId, and all totals, in document currency and in
                // the Hc variants, are flattened from Prices. The bank details, purchaser object,
                // payment option and constant symbol are ignored. Items are converted through the
                // item map below.
                cfg.CreateMap<IssuedInvoiceGetModel, IssuedInvoiceDTO>()
                    .ForMember(dest => dest.Currency, opt => opt.MapFrom(src => src.Currency))
                    .ForMember(dest => dest.PaymentOption, opt => opt.Ignore())
                    .ForMember(dest => dest.ConstantSymbol, opt => opt.Ignore())
                    .ForMember(dest => dest.Purchaser, opt => opt.Ignore())
                    .ForMember(dest => dest.MyCompanyDocumentAddress, opt => opt.MapFrom(src => src.MyAddress))
                    .ForMember(dest => dest.PurchaserDocumentAddress, opt => opt.MapFrom(src => src.PartnerAddress))
                    .ForMember(dest => dest.Swift, opt => opt.Ignore())
                    .ForMember(dest => dest.Iban, opt => opt.Ignore())
                    .ForMember(dest => dest.AccountNumber, opt => opt.Ignore())
                    .ForMember(dest => dest.BankName, opt => opt.Ignore())
                    .ForMember(dest => dest.BankNumberCode, opt => opt.Ignore())
                    .ForMember(dest => dest.BankId, opt => opt.Ignore())
                    .ForMember(dest => dest.LanguageCode, opt => opt.Ignore())
                    .ForMember(dest => dest.IsVisible, opt => opt.Ignore())
                    .ForMember(dest => dest.PurchaserId, opt => opt.MapFrom(src => src.PartnerId))
                    .ForMember(dest => dest.TotalVat, opt => opt.MapFrom(src => src.Prices.TotalVat))
                    .ForMember(dest => dest.TotalVatHc, opt => opt.MapFrom(src => src.Prices.TotalVatHc))
                    .ForMember(dest => dest.TotalWithoutVat, opt => opt.MapFrom(src => src.Prices.TotalWithoutVat))
                    .ForMember(dest => dest.TotalWithoutVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithoutVatHc))
                    .ForMember(dest => dest.TotalWithVat, opt => opt.MapFrom(src => src.Prices.TotalWithVat))
                    .ForMember(dest => dest.TotalWithVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithVatHc))
                    .ForMember(dest => dest.ReportColorValue, opt => opt.Ignore())
                    .ForMember(dest => dest.IssuedInvoiceItems, opt => opt.MapFrom(src => src.Items));

                // TotalPrice is filled from Prices.TotalVat, the VAT amount, not from the total
                // including VAT. The unit prices are derived by dividing the line total by Amount
                // and rounding to four decimals. For example, TotalWithVat 121 with Amount 3 gives
                // 40.3333. An Amount of 0 produces 0 instead of dividing by zero.
                cfg.CreateMap<IssuedInvoiceItemGetModel, IssuedInvoiceItemDTO>()
                    .ForMember(dest => dest.Links, opt => opt.Ignore())
                    .ForMember(dest => dest.UnitPrice, opt => opt.MapFrom(src => src.Prices.UnitPrice))
                    .ForMember(dest => dest.TotalPrice, opt => opt.MapFrom(src => src.Prices.TotalVat))
                    .ForMember(dest => dest.PriceTotalWithVat, opt => opt.MapFrom(src => src.Prices.TotalWithVat))
                    .ForMember(dest => dest.PriceTotalWithVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithVatHc))
                    .ForMember(dest => dest.PriceUnitWithVat, opt => opt.MapFrom(src => Math.Round(src.Amount == 0 ? 0 : src.Prices.TotalWithVat / src.Amount, 4)))
                    .ForMember(dest => dest.PriceUnitWithoutVat, opt => opt.MapFrom(src => Math.Round(src.Amount == 0 ? 0 : src.Prices.TotalWithoutVat / src.Amount, 4)));

                // Maps the invoice list model using the same rules as the detail map, with two
                // exceptions: Currency and PurchaserDocumentAddress are ignored. Invoices loaded
                // from a list therefore leave those members at their defaults. A change to the
                // shared rules has to be repeated in both maps.
                cfg.CreateMap<IssuedInvoiceListGetModel, IssuedInvoiceDTO>()
                    .ForMember(dest => dest.Currency, opt => opt.Ignore())
                    .ForMember(dest => dest.PaymentOption, opt => opt.Ignore())
                    .ForMember(dest => dest.ConstantSymbol, opt => opt.Ignore())
                    .ForMember(dest => dest.Purchaser, opt => opt.Ignore())
                    .ForMember(dest => dest.MyCompanyDocumentAddress, opt => opt.MapFrom(src => src.MyAddress))
                    .ForMember(dest => dest.PurchaserDocumentAddress, opt => opt.Ignore())
                    .ForMember(dest => dest.Swift, opt => opt.Ignore())
                    .ForMember(dest => dest.Iban, opt => opt.Ignore())
                    .ForMember(dest => dest.AccountNumber, opt => opt.Ignore())
                    .ForMember(dest => dest.BankName, opt => opt.Ignore())
                    .ForMember(dest => dest.BankNumberCode, opt => opt.Ignore())
                    .ForMember(dest => dest.BankId, opt => opt.Ignore())
                    .ForMember(dest => dest.LanguageCode, opt => opt.Ignore())
                    .ForMember(dest => dest.IsVisible, opt => opt.Ignore())
                    .ForMember(dest => dest.PurchaserId, opt => opt.MapFrom(src => src.PartnerId))
                    .ForMember(dest => dest.TotalVat, opt => opt.MapFrom(src => src.Prices.TotalVat))
                    .ForMember(dest => dest.TotalVatHc, opt => opt.MapFrom(src => src.Prices.TotalVatHc))
                    .ForMember(dest => dest.TotalWithoutVat, opt => opt.MapFrom(src => src.Prices.TotalWithoutVat))
                    .ForMember(dest => dest.TotalWithoutVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithoutVatHc))
                    .ForMember(dest => dest.TotalWithVat, opt => opt.MapFrom(src => src.Prices.TotalWithVat))
                    .ForMember(dest => dest.TotalWithVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithVatHc))
                    .ForMember(dest => dest.ReportColorValue, opt => opt.Ignore())
                    .ForMember(dest => dest.IssuedInvoiceItems, opt => opt.MapFrom(src => src.Items));

                // Mirrors the detail item map for list items, with the same TotalPrice source and
                // the same zero-amount guard on the derived unit prices. Any change to these price
                // formulas must be made in both item maps to keep the two invoice paths
                // consistent.
                cfg.CreateMap<IssuedInvoiceItemListGetModel, IssuedInvoiceItemDTO>()
                    .ForMember(dest => dest.Links, opt => opt.Ignore())
                    .ForMember(dest => dest.UnitPrice, opt => opt.MapFrom(src => src.Prices.UnitPrice))
                    .ForMember(dest => dest.TotalPrice, opt => opt.MapFrom(src => src.Prices.TotalVat))
                    .ForMember(dest => dest.PriceTotalWithVat, opt => opt.MapFrom(src => src.Prices.TotalWithVat))
                    .ForMember(dest => dest.PriceTotalWithVatHc, opt => opt.MapFrom(src => src.Prices.TotalWithVatHc))
                    .ForMember(dest => dest.PriceUnitWithVat, opt => opt.MapFrom(src => Math.Round(src.Amount == 0 ? 0 : src.Prices.TotalWithVat / src.Amount, 4)))
                    .ForMember(dest => dest.PriceUnitWithoutVat, opt => opt.MapFrom(src => Math.Round(src.Amount == 0 ? 0 : src.Prices.TotalWithoutVat / src.Amount, 4)));

            });
        }
    }
}
