// FontRegistry under the name its measuring callers use: FontRegistry.aoci(fontName, style, false)
// (ImageUtil.GetFont/MeasureString/MeasureChar, TextHelpers.SplitRespectingQuotes, TextMetrics.MeasureTextSize) is the font lookup with the
// default-font fallback. Twin: TextMetrics.MeasureTextSize opens like TextLayout2.MeasureStringWidth (dpi 96, the same
// pixel size) and fetches the font there with XlsWorkbookLoader.LoadSheetByName(fontName, style, false), whose body is
// GetFontOrDefault's (prefix check, ResolveFontName, fallback face); LoadWorksheet is GetFont.
using System.Drawing;

internal partial class FontRegistry
{
    internal static TextMetrics aoci(string name, FontStyle style, bool exact)
    {
        return GetFontOrDefault(name, style, exact);
    }
}
