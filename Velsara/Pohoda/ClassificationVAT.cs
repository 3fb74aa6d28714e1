/*
 * Holds one VAT classification row and displays it as key, a dash, then name.
 */
using System.Text;

namespace Velsara.Pohoda
{
    public class ClassificationVAT
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public int TypeId { get; set; }

        public bool IsExpense { get; set; }

        public bool IsActive { get; set; }

        public override string ToString()
        {
            // A null or empty Key drops the dash, so the placeholder row shows only its name.
            StringBuilder sb = new StringBuilder(Key);
            if (sb.Length > 0)
                sb.Append(" - ");

            sb.Append(Name);

            return sb.ToString();
        }
    }
}
