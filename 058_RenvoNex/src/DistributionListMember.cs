using System.Xml.Serialization;

// Exchange web-service proxy data class (MemberType: one member of a distribution list), missing from the
// library's generated proxy; DistributionList lists them as "Member". No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class DistributionListMember
{
}
