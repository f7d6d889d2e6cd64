using System.Xml.Serialization;

// Exchange web-service proxy data class (MultipleOperandBooleanExpressionType: the base of the And/Or search
// expressions), missing from the library's generated proxy; And.cs derives from it. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class FolderBaseType : AbstractItem
{
}
