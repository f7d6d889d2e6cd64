using System.Xml.Serialization;

// Exchange web-service proxy data class (NotType: the "Not" search expression), missing from the library's generated proxy;
// named NotExpression by Type.cs's SearchRestriction element list. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class NotExpression : AbstractItem
{
}
