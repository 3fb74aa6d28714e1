/*
 * Carries the outcome of one import run: the document numbers that were imported, error messages
 * grouped by document number, and an overall status.
 */
using System;
using System.Collections.Generic;

namespace Velsara.Pohoda
{
    public enum ImportResultStatus
    {
        NoSetted = 0,
        Sucess,
        Fail
    }

    public class ImportCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Both collections start empty, so handlers can add to them without null checks.
        /// </summary>
        public ImportCompletedEventArgs()
        {
            this.ExportedInvoiceDocumentNumbers = new List<string>();
            this.ImportErrorMessages = new Dictionary<string, HashSet<string>>();
        }

        public IList<string> ExportedInvoiceDocumentNumbers { get; set; }

        public IDictionary<string, HashSet<string>> ImportErrorMessages { get; set; }
        
        public ImportResultStatus Status { get; set; }
    }
}
