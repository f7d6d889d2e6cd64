using System.Xml;

// The document's name table and namespace manager under the names the DomNode2-naming nodes call on
// their owner document (DomNode2/DomElement/CommentNode/NodeSequence: GetOwnerDocument().GetNameTable(),
// .GetNamespaceManager()); 015 DomNode.cs, the same document class in that naming, has them as methods.
internal partial class DomDocument
{
    internal XmlNameTable GetNameTable()
    {
        return NameTable;
    }

    public XmlNamespaceManager GetNamespaceManager()
    {
        return NamespaceManager;
    }
}
