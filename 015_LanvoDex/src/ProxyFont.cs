/*
 * Wraps another FontBase. Names, style, family and code map come from the inner font, glyph lookup
 * is filtered through cache options, and glyph writes go to a resource scope. SetInner must run
 * before any delegated member is called, because those members use innerFont directly. Flush,
 * WriteEntry and WriteReplace each enter the scope, act, and exit it in a finally block.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class ProxyFont : FontBase, IFontSource, IWritable, IFontHost, IFontExtras
{
    private FontBase innerFont;
    private CacheOptions cacheOptions;
    private ResourceScope resourceScope;
    private object innerSyncRoot;
    private bool innerReady;

    public override string BaseName()
    {
        return innerFont.BaseName();
    }

    public override string FontName()
    {
        return innerFont.FontName();
    }

    public override FontStyle Style()
    {
        return innerFont.Style();
    }

    public override string FamilyName()
    {
        return innerFont.FamilyName();
    }

    public override PdfName ShortName()
    {
        return innerFont.ShortName();
    }

    public override CodeTable CodeMap()
    {
        return innerFont.CodeMap();
    }

    public new CacheOptions Encoding()
    {
        return cacheOptions;
    }

    internal ResourceScope Scope()
    {
        return resourceScope;
    }

    public new virtual IFont GlyphMap()
    {
        return ResolveInner();
    }

    /// <summary>
    /// Encoding here is the hiding CacheOptions version, and glyphs it does not contain give null.
    /// Base code still calls FontBase.Encoding and the base EncodingTable, because new hides the
    /// member rather than overriding it.
    /// </summary>
    public override GlyphInfo GetGlyphByObject(GlyphRef glyph)
    {
        if (Encoding().Contains(glyph))
        {
            return base.GetGlyphByObject(glyph);
        }
        return null;
    }

    protected void SetInner(FontBase font)
    {
        innerFont = font;
        innerReady = true;
    }

    public void Flush(object sender)
    {
        try
        {
            resourceScope.Enter();
            resourceScope.Flush();
        }
        finally
        {
            resourceScope.Exit();
        }
    }

    public void WriteEntry(object sender, GlyphEventArgs args)
    {
        try
        {
            resourceScope.Enter();
            resourceScope.Write(GetGlyphName(args.Glyph));
        }
        finally
        {
            resourceScope.Exit();
        }
    }

    public void WriteReplace(object sender, GlyphEventArgs args)
    {
        try
        {
            resourceScope.Enter();
            resourceScope.Replace(GetGlyphName(args.Glyph));
        }
        finally
        {
            resourceScope.Exit();
        }
    }

    /// <summary>
    /// The interface write does a replace, not an append through WriteEntry.
    /// </summary>
    void IWritable.Write(object sender, GlyphEventArgs args)
    {
        this.WriteReplace(sender, args);
    }

    /// <summary>
    /// An integer id is cast to char and mapped through the inner font's code map, and an unmapped
    /// id gives null. A named reference gives its own name, and any other reference type gives the
    /// empty reference's name.
    /// </summary>
    internal string GetGlyphName(GlyphRef glyph)
    {
        PdfInteger index = glyph as PdfInteger;
        if (index != null)
        {
            PdfReference mapped = CodeMap().Lookup((char)index.Value()) as PdfReference;
            if (mapped != null)
            {
                return mapped.Name();
            }
            return null;
        }
        PdfReference reference = glyph as PdfReference;
        if (reference != null)
        {
            return reference.Name();
        }
        return PdfReference.Empty.Name();
    }
}
