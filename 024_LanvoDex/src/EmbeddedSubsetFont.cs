internal partial class EmbeddedSubsetFont : EmbeddedFont, ISubsetFont, IGlyphRemovedHandler, IGlyphAddedHandler, IFontResetHandler
{
    /// <summary>
    /// These getters return the base font's values, so the subset reports the same names, style and
    /// encoding as the font it was taken from.
    /// </summary>
    public override string FamilyName
    {
        get { return baseFont.FamilyName; }
    }

    public override string Alias
    {
        get { return baseFont.Alias; }
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style
    {
        get { return baseFont.Style; }
    }

    public override string PostScriptName
    {
        get { return baseFont.PostScriptName; }
    }

    public override NameObject PrimaryName
    {
        get { return baseFont.PrimaryName; }
    }

    public override FontEncoding Encoding
    {
        get { return baseFont.Encoding; }
    }

    public GlyphSubset Subset
    {
        get { return subset; }
    }

    internal GlyphChangeLog ChangeLog
    {
        get { return changeLog; }
    }

    public virtual IFontDescriptor BaseFont
    {
        get { return ResolveBaseFont(); }
    }

    public override GlyphOutline ResolveToken(GlyphToken token)
    {
        // Tokens outside Subset resolve to null, so the inherited MeasureWidth skips them and
        // BuildCharacter is not reached for them.
        if (Subset.Contains(token))
        {
            return base.ResolveToken(token);
        }

        return null;
    }

    protected void SetBaseFont(EmbeddedFont font)
    {
        baseFont = font;
        baseFontResolved = true;
    }

    public void Reset(object sender)
    {
        // Acquire sits inside the try so the finally releases the change log even when Clear
        // throws; AddGlyph and RemoveGlyph follow the same pattern.
        try
        {
            changeLog.Acquire();
            changeLog.Clear();
        }
        finally
        {
            changeLog.Release();
        }
    }

    public void AddGlyph(object sender, GlyphChangedEventArgs e)
    {
        try
        {
            changeLog.Acquire();
            // The log stores glyph names, not tokens; an integer token whose encoding entry is not
            // a glyph key adds null.
            changeLog.Add(GetGlyphName(e.Token));
        }
        finally
        {
            changeLog.Release();
        }
    }

    public void RemoveGlyph(object sender, GlyphChangedEventArgs e)
    {
        try
        {
            changeLog.Acquire();
            changeLog.Remove(GetGlyphName(e.Token));
        }
        finally
        {
            changeLog.Release();
        }
    }

    void IGlyphRemovedHandler.OnGlyphRemoved(object sender, GlyphChangedEventArgs e)
    {
        this.RemoveGlyph(sender, e);
    }

    /// <summary>
    /// Integer tokens are looked up as a character code in the base encoding and named only if that
    /// entry is a GlyphKey, otherwise null; glyph keys give their own name, and any other token
    /// kind gives the NotDef name.
    /// </summary>
    internal string GetGlyphName(GlyphToken token)
    {
        IntegerToken integer = token as IntegerToken;
        if (integer != null)
        {
            GlyphKey mapped = Encoding.GetToken((char)integer.GetValue()) as GlyphKey;
            if (mapped != null)
            {
                return mapped.GetName();
            }

            return null;
        }

        GlyphKey key = token as GlyphKey;
        if (key != null)
        {
            return key.GetName();
        }

        return GlyphKey.NotDef.GetName();
    }
}
