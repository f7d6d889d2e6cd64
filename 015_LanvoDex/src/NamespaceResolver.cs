/*
 * Builds document-type nodes and documents, and answers feature checks against one stored feature
 * string. Each resolver owns a name table and a namespace manager built over that same table.
 * CreateDocument asks the parent scope for the document when one exists, or else constructs one
 * itself. It then registers namespaceUri under the empty prefix and appends the given document
 * type.
 */
using System;
using System.Xml;
internal class NamespaceResolver : ResolverBase2
{
    private readonly XmlNameTable nameTable;

    private readonly XmlNamespaceManager namespaceManager;

    private readonly SelectorBase parentScope;

    private readonly string feature;

    public NamespaceResolver(SelectorBase parentScope, string feature) : this((XmlNameTable) new NameTable(), parentScope, feature)
    {
    }

    internal NamespaceResolver(XmlNameTable nameTable, SelectorBase parentScope, string feature)
    {
        this.namespaceManager = new XmlNamespaceManager(nameTable);
        this.nameTable = nameTable;
        this.parentScope = parentScope;
        this.feature = feature;
    }

    public bool Matches(string ns, string name)
    {
        // The name argument plays no part; only the namespace is compared, ignoring case, so "XML"
        // matches a feature of "xml".
        return this.feature.Equals(ns, StringComparison.OrdinalIgnoreCase);
    }

    public DocumentTypeNode CreateDocumentType(string qualifiedName, string publicId, string systemId)
    {
        return new DocumentTypeNode(qualifiedName, publicId, systemId, null, null);
    }

    public DomDocument CreateDocument(string namespaceUri, string qualifiedName, DocumentTypeNode documentType)
    {
        DomDocument document = (this.parentScope != null) ? this.parentScope.CreateDocument(this) : new DomDocument(this);
        document.GetNamespaceManager().AddNamespace("", namespaceUri);
        document.AppendChild(documentType);
        return document;
    }

    public object GetResolver(string feature, string version)
    {
        // Both arguments are ignored, and this same resolver comes back for any feature and
        // version.
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal XmlNameTable GetNameTable()
    {
        return this.nameTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal XmlNamespaceManager NamespaceManager()
    {
        return this.namespaceManager;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SelectorBase ParentScope()
    {
        return this.parentScope;
    }
}
