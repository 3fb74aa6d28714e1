/*
 * Pairs a document number with its messages; both default to empty rather than null.
 */
using System.Collections.Generic;

namespace Velsara.Pohoda
{
    public class LogInfo
    {
        public string DocumentNumber { get; set; } = string.Empty;
        public IList<string> Messages { get; set; } = new List<string>();
    }
}
