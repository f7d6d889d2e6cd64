using System.Xml.Serialization;

// Exchange web-service proxy data class (AndType: the "And" search expression), missing from the library's generated proxy;
// the expression Type.cs's SearchRestriction lists for the "And" element (there under the names of unrelated classes,
// see R1.log session 12). No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class AndExpression : AbstractItem
{
}
