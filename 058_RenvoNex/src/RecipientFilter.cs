using System.Xml.Serialization;

// Exchange web-service proxy data class (ProtectionRuleRecipientIsType), missing from the library's generated proxy;
// SearchExpression (the protection-rule condition) lists it for the "RecipientIs" element. No member is read.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class RecipientFilter
{
}
