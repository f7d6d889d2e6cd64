/// <summary>
/// Gives a color space whose color comes from a text string. Text never returns null, an empty Text
/// resolves to ArgbColor.Default, and any other text is parsed through ColorParser.ParseRgb. Clone
/// copies Text and then calls CopyTo to copy the base state.
/// </summary>
class StringColorSpace : SimpleColorSpace
{
    string text;

    public StringColorSpace()
    {
    }

    public StringColorSpace(string text)
    {
        Text = text;
    }

    public string Text
    {
        get
        {
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
        set
        {
            text = value;
        }
    }

    protected override ArgbColor ResolveColor(RenderContext context)
    {
        if (Text.Length == 0)
        {
            return ArgbColor.Default;
        }
        return ParseColor(Text);
    }

    public override ColorSpace Clone()
    {
        StringColorSpace clone = new StringColorSpace();
        clone.Text = Text;
        CopyTo(clone);
        return clone;
    }

    internal static ArgbColor ParseColor(string text)
    {
        // OR with -16777216 (0xFF000000) sets the top byte, so a parsed 0x336699 becomes
        // 0xFF336699.
        int argb = ColorParser.ParseRgb(text) | -16777216;
        return new ArgbColor(argb);
    }
}
