internal class FontFlagsAdapter : IFontFlags
{
    private FontInstance font;

    internal FontFlagsAdapter(FontInstance A_0)
    {
        font = A_0;
    }

    bool IFontFlags.ᜀ()
    {
        return this.IsFixedPitch;
    }

    public bool IsFixedPitch
    {
        get
        {
            return font.PrimaryGlyph.ᜂ().ᜀ;
        }
    }

    public long CmapValue
    {
        get
        {
            return font.Cmap.ᜇ().ᜅ();
        }
    }
}
