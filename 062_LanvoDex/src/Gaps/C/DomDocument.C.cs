using System.Xml;

// The document's name table and namespace manager under the property names the property-naming nodes (015 DomNode.2,
// NodeSelection.2, 024 DocumentNode2) read on their owner document; the document class (015 DomNode.cs, compiled as
// DomDocument) has them as GetNameTable()/GetNamespaceManager().
internal partial class DomDocument
{
    internal XmlNameTable NameTable
    {
        get { return GetNameTable(); }
    }

    public XmlNamespaceManager NamespaceManager
    {
        get { return GetNamespaceManager(); }
    }
}
