using LanvoDex.General.Paper.Font.Common;

internal partial class DeferredFont : DocumentFont, sprᬉ, sprᵪ, sprᲭ, sprṘ
{
    /// <summary>
    /// Gets the base name of the font (the real font name without dash-separated 
    /// stylistic variation and embedding-subset tags).
    /// </summary>
    public override string FamilyName
    {
        get { return this.lgi.FamilyName; }
    }

    /// <summary>
    /// Gets the style name of font.
    /// </summary>
    public override string StyleName
    {
        get { return this.lgi.StyleName; }
    }

    /// <summary>
    /// Gets <see cref="LanvoDex.General.Paper.Font.Common.FontStyle">FontStyle</see> of 
    /// current font.
    /// </summary>
    public override FontStyle Style
    {
        get { return this.lgi.Style; }
    }

    /// <summary>
    /// Gets the name of font.
    /// </summary>
    public override string FontName
    {
        get { return this.lgi.FontName; }
    }

    /// <summary>
    /// Gets the entry derived from the font name.
    /// </summary>
    public override sprἯ PrimaryNameEntry
    {
        get { return this.lgi.PrimaryNameEntry; }
    }

    public override sprᤩ CharMap
    {
        get { return this.lgi.CharMap; }
    }

    /// <summary>
    /// Gets glyph information for using font.
    /// </summary>
    public sprỔ ᜍ
    {
        get { return this.lgj; }
    }

    internal sprᱳ GlyphWriter
    {
        get { return this.lgk; }
    }

    public virtual IFont ᜎ
    {
        get { return this.ᜆ(); }
    }

    public override sprឿ GetGlyph(sprᤘ glyphId)
    {
        if (!this.ᜍ.ᜂ(glyphId))
        {
            return null;
        }
        return base.GetGlyph(glyphId);
    }

    #region Non-public members

    /// <summary>
    /// Sets font implementation.
    /// </summary>
    /// <param name="font">The font instance.</param>
    protected void SetFont(DocumentFont font)
    {
        this.lgi = font;
        this.lgm = true;
    }

    #endregion

    public void ᜀ(object sender)
    {
        try
        {
            this.lgk.ᜁ();
            this.lgk.ᜃ();
        }
        finally
        {
            this.lgk.ᜂ();
        }
    }

    public void ᜀ(object sender, sprᷗ args)
    {
        try
        {
            this.lgk.ᜁ();
            this.lgk.ᜁ(GetGlyphName(args.ᜀ));
        }
        finally
        {
            this.lgk.ᜂ();
        }
    }

    public void ᜁ(object sender, sprᷗ args)
    {
        try
        {
            this.lgk.ᜁ();
            this.lgk.ᜂ(GetGlyphName(args.ᜀ));
        }
        finally
        {
            this.lgk.ᜂ();
        }
    }

    void sprᵪ.ᜀ(object sender, sprᷗ args)
    {
        this.ᜁ(sender, args);
    }

    internal string GetGlyphName(sprᤘ glyphId)
    {
        spr᳛ glyphIndex = glyphId as spr᳛;
        if (spr᳛.ᜀ(glyphIndex, (object)null))
        {
            sprᲯ mapped = this.CharMap.ᜁ((char)glyphIndex.ᜂ()) as sprᲯ;
            if (sprᤘ.ᜀ(mapped, (object)null))
            {
                return mapped.ᜂ();
            }
            return null;
        }

        sprᲯ glyphName = glyphId as sprᲯ;
        if (sprᤘ.ᜀ(glyphName, (object)null))
        {
            return glyphName.ᜂ();
        }
        return sprᲯ.fpn.ᜂ();
    }
}
