using System.Xml.Serialization;

// Exchange web-service proxy data class (ExistsType: the "Exists" search expression), missing from the library's generated proxy;
// named ExistsExpression by Type.cs's SearchRestriction element list. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ExistsExpression : AbstractItem
{
}
