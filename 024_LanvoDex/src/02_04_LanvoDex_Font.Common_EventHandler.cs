internal partial class SubsetFont : SimpleFont, ISubsetFont, IGlyphRemovedListener, IGlyphAddedListener, IGlyphsClearedListener
{
    /// <summary>
    /// The name, style, primary-handle and cmap overrides all read from baseFont, so they describe
    /// the wrapped font rather than the values stored in this object's own SimpleFont fields.
    /// </summary>
    public override string FontFamily
    {
        get
        {
            return baseFont.FontFamily;
        }
    }

    public override string StyleName
    {
        get
        {
            return baseFont.StyleName;
        }
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style
    {
        get
        {
            return baseFont.Style;
        }
    }

    public override string FontName
    {
        get
        {
            return baseFont.FontName;
        }
    }

    public override FontHandle PrimaryFont
    {
        get
        {
            return baseFont.PrimaryFont;
        }
    }

    public override CharacterMap Cmap
    {
        get
        {
            return baseFont.Cmap;
        }
    }

    public GlyphSubset Subset
    {
        get
        {
            return subset;
        }
    }

    internal GlyphNameSet UsedGlyphs
    {
        get
        {
            return usedGlyphs;
        }
    }

    public virtual IFont BaseFont
    {
        get
        {
            return LoadBaseFont();
        }
    }

    /// <summary>
    /// A glyph outside Subset gives null; only glyphs in the subset are resolved through
    /// SimpleFont.FindFont.
    /// </summary>
    public override GlyphRunResult FindFont(GlyphId glyph)
    {
        if (Subset.Contains(glyph))
        {
            return base.FindFont(glyph);
        }

        return null;
    }

    /// <summary>
    /// Replaces the whole subset of glyphs in use, and records that a base font is loaded through
    /// the baseFontLoaded flag.
    /// </summary>
    protected void SetBaseFont(SimpleFont font)
    {
        baseFont = font;
        baseFontLoaded = true;
    }

    public void OnCleared(object sender)
    {
        try
        {
            // Every listener handler changes usedGlyphs between Lock and Unlock, and the Unlock
            // sits in finally so the set is released even when the update throws.
            usedGlyphs.Lock();
            usedGlyphs.Clear();
        }
        finally
        {
            usedGlyphs.Unlock();
        }
    }

    public void OnGlyphAdded(object sender, GlyphEventArgs e)
    {
        try
        {
            usedGlyphs.Lock();
            // GetGlyphName can return null for an index with no named mapping, and that null is
            // passed to Add unchanged.
            usedGlyphs.Add(GetGlyphName(e.Glyph));
        }
        finally
        {
            usedGlyphs.Unlock();
        }
    }

    public void OnGlyphRemoved(object sender, GlyphEventArgs e)
    {
        try
        {
            usedGlyphs.Lock();
            usedGlyphs.Remove(GetGlyphName(e.Glyph));
        }
        finally
        {
            usedGlyphs.Unlock();
        }
    }

    void IGlyphRemovedListener.OnGlyphRemoved(object sender, GlyphEventArgs e)
    {
        this.OnGlyphRemoved(sender, e);
    }

    /// <summary>
    /// An index is cast to char and looked up in Cmap, which here is the base font's cmap; for
    /// example GlyphIndex 65 queries Cmap.GetGlyph('A'). It returns a name only when that lookup
    /// yields a GlyphName, and null otherwise. A GlyphName gives its own name, and any other
    /// GlyphId kind falls back to GlyphName.Default.
    /// </summary>
    internal string GetGlyphName(GlyphId glyph)
    {
        GlyphIndex index = glyph as GlyphIndex;

        if (index != null)
        {
            GlyphName mapped = Cmap.GetGlyph((char)index.GetIndex()) as GlyphName;

            if (mapped != null)
            {
                return mapped.GetName();
            }

            return null;
        }

        GlyphName name = glyph as GlyphName;

        if (name != null)
        {
            return name.GetName();
        }

        return GlyphName.Default.GetName();
    }
}
