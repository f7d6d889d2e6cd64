// Exchange web-service proxy enumeration (SearchFolderTraversalType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). How deep a folder search goes (FindFolderParameters.Traversal in Type.cs).
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum SearchFolderTraversalType {
        Shallow,
        Deep,
    }
}
