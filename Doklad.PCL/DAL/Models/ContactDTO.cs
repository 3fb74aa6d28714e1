/*
 * Holds a contact's company and personal name, postal address, country, identification numbers and
 * two VAT number fields, ways to reach it, default bank account, discount, reminder flag,
 * CreditCheck value and time of last change; AgendaDTO and IssuedInvoiceDTO both use it.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class ContactDTO
    {
        public string CompanyName { get; set; }

        public string Title { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        /// <summary>
        /// CountryId and Country are separate properties that nothing here keeps in step, so code
        /// that sets one must set the other.
        /// </summary>
        public int CountryId { get; set; }

        public CountryDTO Country { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Mobile { get; set; }

        public string Fax { get; set; }

        public string Www { get; set; }

        public BankAccountDTO DefaultBankAccount { get; set; }

        public decimal DiscountPercentage { get; set; }

        public bool IsSendReminder { get; set; }

        public int CreditCheck { get; set; }

        public DateTime DateLastChange { get; set; }
    }
}
