using System.Xml.Serialization;

// Exchange web-service proxy data class (SetRuleOperationType: the update-rule operation), missing from the
// library's generated proxy; ServiceObjectBase (the rule operation base) includes it beside TypedValueContainer (create) and
// TextValue (delete). Rule as the left-out MailRule.ToUpdateRequest sets it.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class DerivedValueType : ServiceObjectBase
{
    public InboxRule Rule { get; set; }
}
