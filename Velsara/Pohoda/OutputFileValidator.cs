/*
 * Reads one response XML file and decides whether its import succeeded. Only the first element
 * counts. If its state attribute is "ok", the reader scans forward for importDetails, and the
 * notes of nested items marked as errors become the failures. Any other state gives that element's
 * note attribute as the single error. A file with no element counts as a failure with no messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Doklad.PCL.Shared.GlobalConstants;


namespace Velsara.Pohoda
{
    public class OutputFileValidator
    {
        private const string ImportDetailsNodeName = "rdc:importDetails";
        public async Task<(bool success, IList<string> errorMessages)> ValidateFileAsync(string filePath)
        {
            var readerSettings = new XmlReaderSettings
            {
                Async = true,
                IgnoreWhitespace = true
            };

            using (var streamReader = new StreamReader(filePath, ApplicationConstants.DefaultEncoding))
            using (var reader = XmlReader.Create(streamReader, readerSettings))
            {
                while (await reader.ReadAsync())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    var state = reader.GetAttribute("state");

                    // For example, state="ok" with no error items returns (true, null), while
                    // state="error" returns (false, [note]).
                    return state != null && state == "ok" ? await CheckImportDetailsAsync(reader) : GetError(reader);
                }
            }

            return (false, null);
        }


        private async Task<(bool success, IList<string> notes)> CheckImportDetailsAsync(XmlReader reader)
        {
            IList<string> notes = null;
            // Stops at the first rdc:importDetails node. XNode.ReadFromAsync consumes that whole
            // subtree. If no such node is found, notes stays null and the result is success.
            while (await reader.ReadAsync())
            {
                if (reader.Name != ImportDetailsNodeName)
                    continue;

                var node = await XNode.ReadFromAsync(reader, System.Threading.CancellationToken.None);
                notes = InspectDetailsForErrors(node as XElement);
                break;
            }

            return notes == null || !notes.Any() ? (true, null) : (false, notes);
        }

        private (bool success, IList<string> notes) GetError(XmlReader reader)
        {
            // The note is null when the attribute is missing, and it is still placed in the list.
            var note = reader.GetAttribute("note");
            return (false, new List<string>() { note });
        }

        private IList<string> InspectDetailsForErrors(XElement element)
        {
            if (element == null)
                return null;

            return element.Descendants()
                .Where(x => x.Descendants(responseNamespace + "state").Any(e => e.Value == "error"))
                .Select(x => x.Descendants(responseNamespace + "note").Select(e => e.Value))
                .SelectMany(x => x)
                .ToList();
        }

        private XNamespace responseNamespace = "http://www.velsara.cz/schema/version_2/documentresponse.xsd";
    }
}
