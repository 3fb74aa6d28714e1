/*
 * Names a currency by its code, together with a CountryDTO.
 */
namespace Doklad.PCL.DAL.Models
{
    public class CurrencyDTO
    {
        public string Code { get; set; }

        public CountryDTO Country { get; set; }
    }
}
