/*
 * Holds a prefix, local name and namespace URI for a name within a DomDocument, and works out the
 * qualified name and URI only when asked. ResolveName caches its result. When both parts are
 * non-empty it joins them with a separator and adds the result to the document's shared name
 * table. TryQualify keeps a prefix only if it is bound and accepted. Otherwise it folds the prefix
 * into the local name and clears it, so later calls treat the name as unprefixed.
 */
using System.Xml;
using LanvoDex.Actions;

internal class UrlNameResolver
{
    #region Variables
    private string localName;
    /// <summary>
    /// Null means not yet computed; ResolveName or TryQualify fills it.
    /// </summary>
    private string qualifiedName;
    private string namespaceUri;
    private string prefix;
    private DomDocument document;
    #endregion

    #region Constructor
    internal UrlNameResolver(string prefix, string localName, string namespaceUri, DomDocument document)
    {
        this.prefix = prefix;
        this.localName = localName;
        this.namespaceUri = namespaceUri;
        this.document = document;
    }
    #endregion

    #region Methods
    public string GetName()
    {
        return localName;
    }

    public string ResolveName()
    {
        if (qualifiedName != null)
            return qualifiedName;

        // With an empty prefix the qualified name is just the local name, so prefix "" and local
        // "a" give "a".
        if (prefix.Length <= 0)
        {
            qualifiedName = localName;
            return qualifiedName;
        }

        if (localName.Length <= 0)
        {
            qualifiedName = prefix;
            return qualifiedName;
        }

        string name = string.Concat(prefix, PdfNamedAction.b("", 1), localName);
        XmlNameTable nameTable = document.GetNameTable();
        // The lock serializes additions to the shared name table. The second null check keeps the
        // first result when two callers both found the cache empty.
        lock (nameTable)
        {
            if (qualifiedName == null)
                qualifiedName = document.GetNameTable().Add(name);
            return qualifiedName;
        }
    }

    public string GetNamespaceUri()
    {
        // The URI is looked up from the prefix on first use and cached; a null lookup leaves it
        // null, so the lookup repeats.
        if (namespaceUri == null)
            namespaceUri = GetScope().LookupNamespaceUri(GetPrefix());
        return namespaceUri;
    }

    public DomDocument GetScope()
    {
        return document;
    }

    public string GetPrefix()
    {
        return prefix;
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public bool TryQualify()
    {
        if (string.IsNullOrEmpty(GetPrefix()))
            return true;

        if (!string.IsNullOrEmpty(GetScope().GetNamespaceManager().LookupNamespace(GetPrefix())))
        {
            // A bound prefix is kept if a document option is set or its URI is a known namespace.
            if (document.GetOptions().HasValue(PdfNamedAction.b("", 14), ""))
                return true;

            if (document.IsKnownNamespace(GetNamespaceUri()))
                return true;
        }

        string name;
        // Otherwise the prefix is merged into a new local name, which also becomes the qualified
        // name. The URI is reset so it is looked up again for the now-empty prefix.
        localName = name = string.Format(PdfNamedAction.b("", 14), prefix, localName);
        qualifiedName = name;
        prefix = "";
        namespaceUri = null;
        return false;
    }
    #endregion
}
