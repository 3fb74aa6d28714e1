// Stand-in for Pohoda.exe, the host accounting program: a plain console program for ImportProcess to start.
// Called as `/XML "user" "password" "ini"`, it answers each XML file of input_dir in response_dir under the same name.
// Called without /XML, it just ends.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Pohoda
{
    public static class Program
    {
        private static readonly XNamespace Dat = "http://www.velsara.cz/schema/version_2/data.xsd";
        private static readonly XNamespace Rsp = "http://www.velsara.cz/schema/version_2/response.xsd";
        private static readonly XNamespace Rdc = "http://www.velsara.cz/schema/version_2/documentresponse.xsd";

        public static void Main(string[] args)
        {
            if (args.Length < 4 || args[0] != "/XML")
                return;

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var encoding = Encoding.GetEncoding("Windows-1250");
            var settings = File.ReadAllLines(args[3], encoding)
                .Select(line => line.Split('=', 2))
                .Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());

            foreach (var input in Directory.EnumerateFiles(settings["input_dir"], "*.xml"))
            {
                var answer = new XElement(Rsp + "responsePack",
                    new XAttribute(XNamespace.Xmlns + "rsp", Rsp),
                    new XAttribute(XNamespace.Xmlns + "rdc", Rdc));
                try
                {
                    var root = XDocument.Load(input).Root;
                    if (root.Name != Dat + "dataPack")
                        throw new XmlException($"Kořenový element {root.Name.LocalName} není dat:dataPack.");

                    // Any file whose root is dat:dataPack gets an ok answer without its contents
                    // being read or imported, unlike Pohoda, which imports each document into its
                    // database.
                    answer.Add(new XAttribute("state", "ok"),
                        new XElement(Rdc + "importDetails",
                            new XElement(Rdc + "detail",
                                new XElement(Rdc + "state", "ok"),
                                new XElement(Rdc + "note", $"Doklad {root.Attribute("id")?.Value} byl importován."))));
                }
                catch (XmlException e)
                {
                    answer.Add(new XAttribute("state", "error"), new XAttribute("note", e.Message));
                }

                using (var writer = new StreamWriter(Path.Combine(settings["response_dir"], Path.GetFileName(input)), false, encoding))
                {
                    new XDocument(new XDeclaration("1.0", "Windows-1250", null), answer).Save(writer);
                }
            }
        }
    }
}
