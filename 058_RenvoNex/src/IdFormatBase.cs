using System.Xml.Serialization;

// Exchange web-service proxy data class (AlternateIdBaseType: the abstract base of the ConvertId alternate ids),
// missing from the library's generated proxy; BaseFolderIdentifier (public folder id) and ItemIdentifier (public
// folder item id) derive from it. No member is read by a caller.
[XmlInclude(typeof(BaseFolderIdentifier))]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class IdFormatBase
{
}
