/*
 * Holds one address block: id, nickname, person's name, street, city, postal code, country as id
 * and object, and identification and VAT numbers. IssuedInvoiceDTO uses it for both its own
 * company and the purchaser.
 */
namespace Doklad.PCL.DAL.Models
{
    public class DocumentAddressApiModelDTO
    {
        public int Id { get; set; }

        public string NickName { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public int CountryId { get; set; }

        public CountryDTO Country { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }
    }
}
