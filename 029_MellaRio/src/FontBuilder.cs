/*
 * Produces StyledText by asking a FormatContext, made for one cell kind, for the TextSpec matching
 * a format and flag, then applying that spec to a source with shared ParseSettings whose Parent is
 * the current FontSelector. SetFont replaces the selector and relinks it.
 */
using System.Drawing;

internal class FontBuilder
{
    private FormatContext context;

    private FontSelector selector;

    private ParseSettings settings = new ParseSettings();

    public FontBuilder(CellKind kind, string fontName, int size, FontStyle style)
    {
        context = new FormatContext(kind);
        SetFont(fontName, size, style);
    }

    public void SetFont(string fontName, int size, FontStyle style)
    {
        selector = new FontSelector(fontName, size, style);
        settings.Parent = selector;
    }

    public StyledText CreateText(object source, string format, bool flag)
    {
        TextSpec spec = context.FindSpec(format, flag);
        spec.Apply(settings, source);
        return spec;
    }

    public StyledText CreateStyledText(object source, string format, string fontName, int size, FontStyle style, double scale, bool flag)
    {
        // Changes the existing selector in place, so this font and scale stay in effect for later
        // CreateText calls.
        selector.SetFont(fontName, size, style);
        selector.Scale(scale);
        TextSpec spec = context.FindSpec(format, flag);
        spec.Apply(settings, source);
        return spec;
    }
}
