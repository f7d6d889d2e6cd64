using System.Xml.Serialization;

// Exchange web-service proxy data class (ProtectionRuleSenderDepartmentsType), missing from the library's generated proxy;
// SearchExpression (the protection-rule condition) lists it for the "SenderDepartments" element. No member is read.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class DepartmentFilter
{
}
