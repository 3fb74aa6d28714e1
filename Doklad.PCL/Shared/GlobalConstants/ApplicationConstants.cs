/*
 * Gives the Windows-1250 encoding, fetched anew by Encoding.GetEncoding on each read.
 */
using System.Text;

namespace Doklad.PCL.Shared.GlobalConstants
{
    public static class ApplicationConstants
    {
        public static Encoding DefaultEncoding => Encoding.GetEncoding("Windows-1250");
    }
}
