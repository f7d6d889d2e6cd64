/*
 * Describes one character set, whose code page and display name are fixed at construction while
 * culture, web name, codecs, alias, parent and code page list are filled in afterwards through the
 * internal setters. Lookups by code page or web name go to CharsetTable2.Current; the Try methods
 * report a miss with false and the From methods turn it into a CultureException. The code page
 * list is built lazily from the parent chain and cached.
 */
using System;
using System.Globalization;

/// <summary>
/// A character set with its code pages, culture and codecs.
/// </summary>
internal class Charset
{
    #region Fields
    private int[] codePages;
    private CultureInfo culture;
    private string webName;
    private int codePage;
    private CodePageLookup codec;
    private string displayName;
    private string alias;
    private Charset parent;
    private CodePageLookup headerCodec;
    private CodePageLookup bodyCodec;
    #endregion

    internal Charset(int codePage, string displayName)
    {
        this.codePage = codePage;
        this.displayName = displayName;
    }

    /// <summary>
    /// Resolves once and caches: a charset with no parent, or whose parent is itself, builds from
    /// the context's default list; otherwise it builds from its parent's resolved list, which
    /// recurses up the chain and caches each ancestor too. A list set earlier through SetCodePages
    /// is returned as is, and the cache is not keyed by context, so a later call with another
    /// context gets the first result.
    /// </summary>
    internal int[] ResolveCodePages(CharsetTable2.CharsetContext context)
    {
        if (codePages == null)
        {
            codePages = CharsetTable2.BuildCodePages(this, parent == null || parent == this ? context.DefaultCodePages : parent.ResolveCodePages(context));
        }
        return codePages;
    }

    public static Charset FromCodePage(int codePage)
    {
        Charset charset;
        if (!TryFromCodePage(codePage, out charset))
        {
            throw new CultureException(codePage);
        }
        return charset;
    }

    public static Charset FromWebName(string name)
    {
        Charset charset;
        if (!TryFromWebName(name, out charset))
        {
            throw new CultureException(name);
        }
        return charset;
    }

    /// <summary>
    /// A charset with no culture reports the invariant culture rather than null.
    /// </summary>
    public CultureInfo GetCulture()
    {
        if (culture == null)
        {
            return CultureInfo.InvariantCulture;
        }
        return culture;
    }

    /// <summary>
    /// Turns the stored culture into a specific one, so a neutral culture yields one with a region;
    /// if the name cannot be made specific, the ArgumentException is caught and the invariant
    /// culture is used.
    /// </summary>
    internal CultureInfo GetSpecificCulture()
    {
        if (culture != null)
        {
            try
            {
                return CultureInfo.CreateSpecificCulture(culture.Name);
            }
            catch (ArgumentException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
        return CultureInfo.InvariantCulture;
    }

    internal void SetCodePages(int[] value)
    {
        codePages = value;
    }

    internal void SetCulture(CultureInfo value)
    {
        culture = value;
    }

    internal void SetWebName(string value)
    {
        webName = value;
    }

    internal void SetCodec(CodePageLookup value)
    {
        codec = value;
    }

    internal void SetAlias(string value)
    {
        alias = value;
    }

    internal void SetParent(Charset value)
    {
        parent = value;
    }

    internal void SetHeaderCodec(CodePageLookup value)
    {
        headerCodec = value;
    }

    internal void SetBodyCodec(CodePageLookup value)
    {
        bodyCodec = value;
    }

    public static bool TryFromCodePage(int codePage, out Charset charset)
    {
        return CharsetTable2.Current.ByCodePage.TryGetValue(codePage, out charset);
    }

    /// <summary>
    /// A null name is answered with false before the table is consulted, so the lookup never sees a
    /// null key.
    /// </summary>
    public static bool TryFromWebName(string name, out Charset charset)
    {
        if (name == null)
        {
            charset = null;
            return false;
        }
        return CharsetTable2.Current.ByWebName.TryGetValue(name, out charset);
    }

    /// <summary>
    /// Resolved against CharsetTable2.Current, so the first read fixes the cached list.
    /// </summary>
    internal int[] CodePages
    {
        get { return ResolveCodePages(CharsetTable2.Current); }
    }

    public static Charset DefaultCharset
    {
        get { return CharsetTable2.Current.Default; }
    }

    public string WebName
    {
        get { return webName; }
    }

    public static Charset FallbackCharset
    {
        get { return CharsetTable2.Current.Fallback; }
    }

    public int CodePage
    {
        get { return codePage; }
    }

    public CodePageLookup Codec
    {
        get { return codec; }
    }

    public string DisplayName
    {
        get { return displayName; }
    }

    public string Alias
    {
        get { return alias; }
    }

    public Charset Parent
    {
        get { return parent; }
    }

    public CodePageLookup HeaderCodec
    {
        get { return headerCodec; }
    }

    public CodePageLookup BodyCodec
    {
        get { return bodyCodec; }
    }
}
