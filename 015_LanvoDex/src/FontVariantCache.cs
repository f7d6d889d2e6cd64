/// <summary>
/// Caches the styled variants of one font name, keyed by System.Drawing.FontStyle, together with
/// optional raw font bytes, a symbolic flag and a free-form tag. Variants are added explicitly, and
/// FindVariant resolves a requested style through a fixed chain of fallbacks. Dispose drops the
/// font bytes and empties the variant table, and the finalizer calls Dispose.
/// </summary>
internal class FontVariantCache : System.IDisposable
{
    private readonly string name;

    private bool isSymbolic;

    internal object tag;

    internal byte[] fontData;

    private readonly System.Collections.Hashtable variants;

    public FontVariantCache(string name)
    {
        this.name = name;
        variants = new System.Collections.Hashtable();
    }

    ~FontVariantCache()
    {
        Dispose();
    }

    public void Dispose()
    {
        fontData = null;
        variants.Clear();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int VariantCount()
    {
        return variants.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSymbolic()
    {
        return isSymbolic;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsSymbolic(bool value)
    {
        isSymbolic = value;
    }

    public void SetTag(object value)
    {
        tag = value;
    }

    public void AddVariant(FontDescriptor descriptor)
    {
        // The descriptor's own Style is the key, so adding a second descriptor with the same style
        // replaces the first.
        variants[descriptor.Style()] = descriptor;
    }

    public void SetFontData(byte[] data)
    {
        fontData = data;
    }

    /// <summary>
    /// Files the descriptor under the given style instead of its own Style, so one descriptor can
    /// stand in for several styles.
    /// </summary>
    public void AddVariant(FontDescriptor descriptor, System.Drawing.FontStyle style)
    {
        variants[style] = descriptor;
    }

    /// <summary>
    /// With exactOnly set, only the exact style is tried. Otherwise each fallback removes a single
    /// flag from the requested style, not a growing set: for Bold|Italic|Underline the keys tried
    /// are Bold|Italic, then the same style again because it has no Strikeout, then Bold|Underline,
    /// then Italic|Underline, and then Regular.
    /// </summary>
    public FontDescriptor FindVariant(System.Drawing.FontStyle style, bool exactOnly)
    {
        var fontStyle = System.Drawing.FontStyle.Regular;
        FontDescriptor descriptor = variants[style] as FontDescriptor;
        if (descriptor != null)
        {
            return descriptor;
        }

        if (exactOnly)
        {
            return null;
        }

        fontStyle = (style & ~System.Drawing.FontStyle.Underline);
        descriptor = (variants[fontStyle] as FontDescriptor);
        if (descriptor != null)
        {
            return descriptor;
        }

        fontStyle = (style & ~System.Drawing.FontStyle.Strikeout);
        descriptor = (variants[fontStyle] as FontDescriptor);
        if (descriptor != null)
        {
            return descriptor;
        }

        fontStyle = (style & ~System.Drawing.FontStyle.Italic);
        descriptor = (variants[fontStyle] as FontDescriptor);
        if (descriptor != null)
        {
            return descriptor;
        }

        fontStyle = (style & ~System.Drawing.FontStyle.Bold);
        descriptor = (variants[fontStyle] as FontDescriptor);
        if (descriptor != null)
        {
            return descriptor;
        }

        fontStyle = System.Drawing.FontStyle.Regular;
        descriptor = (variants[fontStyle] as FontDescriptor);
        if (descriptor != null)
        {
            return descriptor;
        }

        // As a last resort, the first value the Hashtable enumerates is returned, and Hashtable
        // order is not defined. Null comes back only when no variant is stored at all.
        System.Collections.IEnumerator enumerator = variants.Values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current;
                descriptor = (FontDescriptor)obj;
                return descriptor;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return null;
    }
}
