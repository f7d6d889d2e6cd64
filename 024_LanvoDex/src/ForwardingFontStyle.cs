internal partial class ForwardingFontStyle : FontMetricsSource, IFontProvider, IStyleHost, IUpdatable, IChangeListener
{
    /// <summary>
    /// The name, style, font-file and encoding getters each return whatever the current source
    /// object reports, so this style exposes the metrics of the source it wraps.
    /// </summary>
    public override string GetFamilyName()
    {
        return source.GetFamilyName();
    }

    public override string GetStyleName()
    {
        return source.GetStyleName();
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle GetFontStyle()
    {
        return source.GetFontStyle();
    }

    public override string GetPostScriptName()
    {
        return source.GetPostScriptName();
    }

    public override CMapTable GetFontFile()
    {
        return source.GetFontFile();
    }

    public override FontEncoding GetFontEncoding()
    {
        return source.GetFontEncoding();
    }

    public CachedFont GetDefaultFont()
    {
        return defaultFont;
    }

    /// <summary>
    /// The explicit interface member routes to the public GetDefaultFont, so both paths return the
    /// same defaultFont field.
    /// </summary>
    CachedFont IFontProvider.GetDefaultFont()
    {
        return GetDefaultFont();
    }

    internal FontRenderer GetRenderer()
    {
        return renderer;
    }

    public virtual FontSettingsHolder GetSettingsHolder()
    {
        // The holder is whatever WaitForSource returns; this class adds no handling of its own on
        // that result.
        return WaitForSource();
    }

    /// <summary>
    /// Going through the virtual GetSettingsHolder means a derived override also answers calls made
    /// through IFontProvider.
    /// </summary>
    FontSettingsHolder IFontProvider.GetSettingsHolder()
    {
        return GetSettingsHolder();
    }

    public override FontSettings ResolveFor(CharacterCode code)
    {
        // Resolution is delegated to the base class only for codes the default font has a glyph
        // for; a null return marks a code that font does not cover.
        if (GetDefaultFont().HasGlyph(code))
        {
            return base.ResolveFor(code);
        }
        return null;
    }

    protected void SetSource(FontMetricsSource value)
    {
        // Source and sourceLoaded are set together, so the flag is true after any call, even one
        // passing null.
        source = value;
        sourceLoaded = true;
    }

    public void Flush(object sender)
    {
        try
        {
            // BeginUpdate and EndUpdate bracket the change, and the finally block makes sure
            // EndUpdate runs even if Clear throws.
            renderer.BeginUpdate();
            renderer.Clear();
        }
        finally
        {
            renderer.EndUpdate();
        }
    }

    public void ApplyUpdate(object sender, ChangeArgs args)
    {
        try
        {
            renderer.BeginUpdate();
            // The name passed to Apply can be null when a FontTable code has no GlyphCode entry in
            // the encoding.
            renderer.Apply(ResolveName(args.Code));
        }
        finally
        {
            renderer.EndUpdate();
        }
    }

    void IChangeListener.OnChanged(object sender, ChangeArgs args)
    {
        // Change notifications received through IChangeListener take the ApplyUpdate path, never
        // ApplyUpdateAfter.
        ApplyUpdate(sender, args);
    }

    public void ApplyUpdateAfter(object sender, ChangeArgs args)
    {
        try
        {
            renderer.BeginUpdate();
            // This is the same bracketed update as ApplyUpdate, except that the renderer's
            // ApplyAfter is called instead of Apply.
            renderer.ApplyAfter(ResolveName(args.Code));
        }
        finally
        {
            renderer.EndUpdate();
        }
    }

    /// <summary>
    /// FontTable codes are mapped through the font encoding to a glyph name, GlyphCode values give
    /// their own name, and any other code, including null, gets the name of GlyphCode.Undefined.
    /// </summary>
    internal string ResolveName(CharacterCode code)
    {
        FontTable table = code as FontTable;
        if (table != null)
        {
            // The numeric code is narrowed to char before lookup, and a lookup result that is not
            // a GlyphCode makes this method return null.
            GlyphCode glyph = GetFontEncoding().Lookup((char)table.GetCode()) as GlyphCode;
            if (glyph != null)
            {
                return glyph.GetName();
            }
            return null;
        }
        GlyphCode named = code as GlyphCode;
        if (named != null)
        {
            return named.GetName();
        }
        return GlyphCode.Undefined.GetName();
    }
}
