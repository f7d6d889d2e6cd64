using System.Xml.Serialization;

// Exchange web-service proxy data class (RuleType: one inbox rule), missing from the library's generated proxy;
// TypedValueContainer (CreateRuleOperationType) and DerivedValueType (SetRuleOperationType) carry it. Compiled code reads
// no member (the left-out MailRule.cs builds it).
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class InboxRule
{
}
