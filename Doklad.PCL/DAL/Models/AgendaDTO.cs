/*
 * Carries an agenda's id, name, contact as object and as ContactId, and the ints PrefferedPrice
 * and PrefferedVatRate.
 */
namespace Doklad.PCL.DAL.Models
{
    public class AgendaDTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public ContactDTO Contact { get; set; }

        public int ContactId { get; set; }

        public int PrefferedPrice { get; set; }

        public int PrefferedVatRate { get; set; }
    }
}
