/*
 * Describes a bank account by number and IBAN, with its currency, a default flag and last change
 * time.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class BankAccountDTO
    {
        public string AccountNumber { get; set; }

        public string Iban { get; set; }

        public bool IsDefault { get; set; }

        public CurrencyDTO Currency { get; set; }

        public DateTime DateLastChange { get; set; }
    }
}
