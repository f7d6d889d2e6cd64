/*
 * Holds a prefix, local name, namespace URI and owning DocumentNode, computing the combined name
 * and the URI on first read and caching them in fields. TryBind either keeps the binding or folds
 * the prefix into the local name.
 */
using System.Xml;
using LanvoDex.Actions;

internal class NamespaceBinding
{
    private string localName;
    private string qualifiedName;
    private string namespaceUri;
    private string prefix;
    private DocumentNode owner;

    internal NamespaceBinding(string prefix, string localName, string namespaceUri, DocumentNode owner)
    {
        this.prefix = prefix;
        this.localName = localName;
        this.namespaceUri = namespaceUri;
        this.owner = owner;
    }

    public string QualifiedName
    {
        get { return localName; }
    }

    public string ResolveUri
    {
        get
        {
            // An empty prefix or an empty local name returns the other part alone; prefix and
            // local name must be non-null here, since their Length is read.
            if (qualifiedName != null)
            {
                return qualifiedName;
            }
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

            string fullName = string.Concat(prefix, PdfNamedAction.b("", 13), localName);
            XmlNameTable nameTable = owner.NameTable;
            // The null check is repeated under the name table lock so that concurrent callers
            // store one atomized instance; XmlNameTable.Add returns the same string object for
            // equal content.
            lock (nameTable)
            {
                if (qualifiedName == null)
                {
                    qualifiedName = nameTable.Add(fullName);
                }
                return qualifiedName;
            }
        }
    }

    public string NamespaceUri
    {
        get
        {
            if (namespaceUri == null)
            {
                namespaceUri = Scope.LookupNamespaceUri(Prefix);
            }
            return namespaceUri;
        }
    }

    public DocumentNode Scope
    {
        get { return owner; }
    }

    public string Prefix
    {
        get { return prefix; }
    }

    /// <summary>
    /// ResolveUri and NamespaceUri values that are already cached are left as they are.
    /// </summary>
    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public bool TryBind()
    {
        if (string.IsNullOrEmpty(Prefix))
        {
            return true;
        }

        if (!string.IsNullOrEmpty(Scope.NamespaceManager.LookupNamespace(Prefix)))
        {
            if (owner.Context.HasFeature(PdfNamedAction.b("", 16), ""))
            {
                return true;
            }
            if (owner.IsDefaultNamespace(NamespaceUri))
            {
                return true;
            }
        }

        // On failure the name is rewritten as a single prefix-free local name, and the cached URI
        // is cleared so that the next read looks it up with an empty prefix; the method then
        // returns false.
        string name = string.Format(PdfNamedAction.b("", 16), prefix, localName);
        localName = name;
        qualifiedName = name;
        prefix = "";
        namespaceUri = null;
        return false;
    }
}
