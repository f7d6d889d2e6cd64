using System.Xml.Serialization;

// Exchange web-service proxy data class (OrType: the "Or" search expression), missing from the library's generated proxy;
// named OrExpression by Type.cs's SearchRestriction element list. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class OrExpression : AbstractItem
{
}
