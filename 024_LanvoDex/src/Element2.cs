/// <summary>
/// Serves as a factory for documents and document types, and holds a name table, a namespace
/// manager built over that table, an optional stylesheet and a feature string; documents come from
/// the stylesheet when one is set, otherwise they are constructed directly with this instance.
/// </summary>
internal class Element2 : ContextBase
{
    private System.Xml.XmlNameTable nameTable;
    private System.Xml.XmlNamespaceManager namespaceManager;
    private Stylesheet stylesheet;
    private string feature;

    /// <summary>
    /// Creates a new name table for each instance built through this constructor.
    /// </summary>
    public Element2(Stylesheet stylesheet, string feature)
        : this(new System.Xml.NameTable(), stylesheet, feature)
    {
    }

    internal Element2(System.Xml.XmlNameTable nameTable, Stylesheet stylesheet, string feature)
    {
        // The manager is built over the same name table that is stored below.
        this.namespaceManager = new System.Xml.XmlNamespaceManager(nameTable);
        this.nameTable = nameTable;
        this.stylesheet = stylesheet;
        this.feature = feature;
    }

    public bool HasFeature(string feature, string version)
    {
        // Only the feature name is compared, ignoring case, so "XML" matches "xml"; version is not
        // checked.
        return this.feature.Equals(feature, System.StringComparison.OrdinalIgnoreCase);
    }

    public ExpandedName CreateDocumentType(string qualifiedName, string publicId, string systemId)
    {
        return new ExpandedName(qualifiedName, publicId, systemId, null, null);
    }

    public DomDocument CreateDocument(string namespaceUri, string qualifiedName, ExpandedName documentType)
    {
        DomDocument document;
        if (this.stylesheet != null)
        {
            document = stylesheet.CreateDocument(this);
        }
        else
        {
            document = new DomDocument(this);
        }

        // Registers namespaceUri under the default prefix before the document type is appended.
        document.GetNamespaceManager().AddNamespace("", namespaceUri);
        document.AppendChild(documentType);
        return document;
    }

    public object GetSelf(string feature, string version)
    {
        // Returns this instance whatever feature and version are passed.
        return this;
    }

    internal System.Xml.XmlNameTable NameTable
    {
        get { return nameTable; }
    }

    internal System.Xml.XmlNamespaceManager NamespaceManager
    {
        get { return namespaceManager; }
    }

    internal Stylesheet Stylesheet
    {
        get { return stylesheet; }
    }
}
