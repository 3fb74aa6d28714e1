/*
 * Holds one accounting entry read from the database, with a display form that joins key and name.
 */
using System.Text;

namespace Velsara.Pohoda
{
    public class Accounting
    {
        public enum PokladniAgenda : int
        {
            VydaneFaktury = 3
        }

        public int PokladniAgendaId { get; set; }

        public string Key { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            // Key "311" and Name "Sales" give "311 - Sales"; a null or empty Key drops the dash
            // and leaves only Name.
            StringBuilder sb = new StringBuilder(Key);
            if (sb.Length > 0)
                sb.Append(" - ");

            sb.Append(Name);

            return sb.ToString();
        }
    }
}
