internal partial class FontDataView : sprᮧ
{
    internal FontDataView(FontBase font)
    {
        this.thy = font;
    }

    public bool IsFlagSet
    {
        get
        {
            return this.thy.DefaultGlyph
                .ᜂ()
                .ᜀ;
        }
    }

    bool sprᮧ.ᜀ()
    {
        return this.IsFlagSet;
    }

    public long GetLength()
    {
        return this.thy.Tables
            .ᜇ()
            .ᜅ();
    }
}
