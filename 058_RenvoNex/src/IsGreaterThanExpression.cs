using System.Xml.Serialization;

// Exchange web-service proxy data class (IsGreaterThanType: the "IsGreaterThan" search expression), missing from the library's generated proxy;
// the expression Type.cs's SearchRestriction lists for the "IsGreaterThan" element (there under the names of unrelated classes). No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class IsGreaterThanExpression : AbstractItem
{
}
