/*
 * Gives derived document classes the XML namespace URIs shared by the type, data and invoice
 * schema elements.
 */
namespace Velsara.Pohoda.XML.Doklad
{
    public class BaseDoklad
    {
        protected const string TypNameSpace = "http://www.velsara.cz/schema/version_2/type.xsd";
        protected const string DatNameSpace = "http://www.velsara.cz/schema/version_2/data.xsd";
        protected const string InvNameSpace = "http://www.velsara.cz/schema/version_2/invoice.xsd";
    }
}
