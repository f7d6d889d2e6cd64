/*
 * Holds an XmlNamespaceManager over a name table, an optional LayoutRule owner and a single
 * feature name, and builds document-type and document nodes. CreateDocument lets the owner produce
 * the document when one is set, and otherwise constructs a DocumentNode over this context. Either
 * way it binds the empty prefix to the given namespace URI and appends the document type.
 */
using System;
using System.Xml;

class NamespaceContext : NamespaceResolverBase
{
    private XmlNameTable nameTable;
    private XmlNamespaceManager namespaceManager;
    private LayoutRule owner;
    private string feature;
    /// <summary>
    /// Each context built through this constructor gets its own new NameTable.
    /// </summary>
    public NamespaceContext(LayoutRule owner, string feature) : this(new NameTable(), owner, feature)
    {
    }
    internal NamespaceContext(System.Xml.XmlNameTable nameTable, LayoutRule owner, string feature)
    {
        namespaceManager = new XmlNamespaceManager(nameTable);
        this.nameTable = nameTable;
        this.owner = owner;
        this.feature = feature;
    }
    public bool HasFeature(string name, string version)
    {
        // Only the name is compared, ignoring case; version is not used.
        return feature.Equals(name, StringComparison.OrdinalIgnoreCase);
    }
    public DocumentTypeNode CreateDocumentType(string name, string publicId, string systemId)
    {
        return new DocumentTypeNode(name, publicId, systemId);
    }
    public DocumentNode CreateDocument(string namespaceUri, string qualifiedName, DocumentTypeNode documentType)
    {
        DocumentNode document;
        if (owner != null)
            document = owner.__n5feceb66ffc86f38d952786c(this);
        else
            document = new DocumentNode(this);
        // The empty prefix makes namespaceUri the document's default namespace; qualifiedName is
        // not used.
        document.NamespaceManager.AddNamespace("", namespaceUri);
        document.AppendChild(documentType);
        return document;
    }
    public object Self(string name, string version)
    {
        return this;
    }
    internal System.Xml.XmlNameTable NameTable
    {
        get { return nameTable; }
    }
    internal XmlNamespaceManager NamespaceManager
    {
        get { return namespaceManager; }
    }
    internal LayoutRule Owner
    {
        get { return owner; }
    }
}
