/*
 * Declares BankDTO with no members, so its instances carry no data.
 */
namespace Doklad.PCL.DAL.Models
{
    public class BankDTO
    {
    }
}
