/// <summary>
/// Holds a prefix, a local name and a resolved URI tied to a DomDocument. It builds the combined
/// name lazily and interns it through the document's name table. Resolved looks up the URI from the
/// prefix on first read. TryResolve accepts an empty or resolvable prefix; otherwise it folds the
/// prefix and local name into one string, clears the prefix and returns false.
/// </summary>
internal class NamespaceBinding
{
    private string localName;
    private string qualifiedName;
    private string resolvedUri;
    private string prefix;
    private readonly DomDocument document;

    internal NamespaceBinding(string prefix, string localName, string resolvedUri, DomDocument document)
    {
        this.prefix = prefix;
        this.localName = localName;
        this.resolvedUri = resolvedUri;
        this.document = document;
    }

    public string NamespaceUri
    {
        get { return localName; }
    }

    public string GetAtomizedUri()
    {
        if (qualifiedName != null)
        {
            return qualifiedName;
        }
        // An empty prefix yields the local name alone, and an empty local name yields the prefix
        // alone, without using the name table.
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
        string name = string.Concat(prefix, LanvoDex.Actions.PdfNamedAction.b("", 18), localName);
        string result;
        lock (document.NameTable)
        {
            // This check repeats under the lock, so threads that passed the first check together
            // still intern and store the name only once.
            if (qualifiedName == null)
            {
                qualifiedName = document.NameTable.Add(name);
            }
            result = qualifiedName;
        }
        return result;
    }

    public string Resolved
    {
        get
        {
            if (resolvedUri == null)
            {
                resolvedUri = Context.ivs(Prefix);
            }
            return resolvedUri;
        }
    }

    public DomDocument Context
    {
        get { return document; }
    }

    public string Prefix
    {
        get { return prefix; }
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public bool TryResolve()
    {
        if (string.IsNullOrEmpty(Prefix))
        {
            return true;
        }
        if (!string.IsNullOrEmpty(Context.NamespaceManager.LookupNamespace(Prefix)))
        {
            if (document.OwnerNode.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1), ""))
            {
                return true;
            }
            if (document.ivr(Resolved))
            {
                return true;
            }
        }
        string folded;
        // All cached fields are reset together, so GetAtomizedUri returns the folded name, and
        // Resolved recomputes with the now-empty prefix on its next read.
        localName = folded = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), prefix, localName);
        qualifiedName = folded;
        prefix = "";
        resolvedUri = null;
        return false;
    }
}
