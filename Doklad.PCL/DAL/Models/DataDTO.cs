/*
 * Declares a generic class with no members; T is unused.
 */
namespace Doklad.PCL.DAL.Models
{
    public class DataDTO<T>
    {
    }
}
