/*
 * Creates scaled fonts for text runs and reuses them. The font name comes from the run's Latin
 * font, and the size and style also come from the run.
 */
using System.Collections;
using System.Drawing;

internal class CachedFontResolver : ResourceCacheBase
{
    private readonly ConversionOptions options;
    private readonly Hashtable fontCache = new Hashtable();

    public CachedFontResolver(ConversionOptions options)
    { this.options = options; }

    public ScaledFont GetMetrics(RunProperties properties)
    {
        // Hashtable lookup uses the key's own Equals and GetHashCode, and a missing key yields
        // null, which leads to building and storing a new font.
        ScaledFont font = (ScaledFont)fontCache[properties];
        if (font == null)
        {
            double size;
            TextAttributeBase latinFont;
            string name;
            FontStyle style;

            latinFont = properties.LatinFont;
            name = latinFont.Description();
            size = properties.FontSize.Fraction;
            style = properties.BuildFontStyle();

            font = options.CreateFont(name, (float)size, style);
            fontCache[properties] = font;
        }

        return font;
    }
}
