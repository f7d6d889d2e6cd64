using System.Xml.Serialization;

// Exchange web-service proxy data class (SearchExpressionType: the abstract base of a search restriction's expressions),
// missing from the library's generated proxy; named AbstractItem by Type.cs's SearchRestriction. Only the type names of
// the expression classes are used by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class AbstractItem
{
}
