/// <summary>
/// Holds a prefix and suffix name pair with its namespace URI, resolving values lazily through the
/// owner. GetResolvedValue caches a combined name: the suffix alone when the prefix is empty, the
/// prefix alone when the suffix is empty, otherwise both joined and passed to the owner's ᜏ()
/// object. NamespaceUri is looked up from the owner on first read when none was supplied.
/// TryResolve accepts an empty or owner-recognised prefix; otherwise it folds the prefix into the
/// suffix and reports false.
/// </summary>
internal class PrefixBinding
{
    private string suffix;
    private string resolvedValue;
    private string namespaceUri;
    private string prefix;

    internal sprἑ owner;

    internal PrefixBinding(string prefix, string suffix, string namespaceUri, sprἑ owner)
    {
        this.prefix = prefix;
        this.suffix = suffix;
        this.namespaceUri = namespaceUri;
        this.owner = owner;
    }

    public string Suffix
    {
        get { return suffix; }
    }

    public string GetResolvedValue()
    {
        if (resolvedValue != null)
            return resolvedValue;

        if (prefix.Length <= 0)
        {
            resolvedValue = suffix;
            return resolvedValue;
        }

        if (suffix.Length <= 0)
        {
            resolvedValue = prefix;
            return resolvedValue;
        }

        var qualifiedName = prefix + LanvoDex.Actions.PdfNamedAction.DecodeString("", 9) + suffix;
        lock (owner.ᜏ())
        {
            // The second null check inside the lock keeps two threads that both passed the first
            // check from each calling Add.
            if (resolvedValue == null)
                resolvedValue = owner.ᜏ().Add(qualifiedName);
            return resolvedValue;
        }
    }

    public string NamespaceUri
    {
        get
        {
            if (namespaceUri == null)
                namespaceUri = Owner.ᜑ(Prefix);

            return namespaceUri;
        }
    }

    public sprἑ Owner
    {
        get { return owner; }
    }

    public string Prefix
    {
        get { return prefix; }
        set { prefix = value; }
    }

    public bool TryResolve()
    {
        if (string.IsNullOrEmpty(Prefix))
            return true;

        if (!string.IsNullOrEmpty(Owner.rvz().LookupNamespace(Prefix)))
        {
            if (owner.rwa().ᜁ(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), ""))
                return true;

            if (owner.hbo(NamespaceUri))
                return true;
        }

        // After this, suffix and the cache hold the same combined string and the prefix is empty,
        // so a later TryResolve returns true at once and GetResolvedValue returns the cached
        // value.
        suffix = resolvedValue = string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), prefix, suffix);
        prefix = "";
        namespaceUri = null;

        return false;
    }
}
