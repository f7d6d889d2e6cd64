// Written from its callers (ColorScheme2, SeriesRecord): the theme names a constant holder that no folder holds. The values
// are those of the default DrawingML theme (ECMA-376 Part 1, 20.1.6: the color scheme's colors, srgbClr, the font scheme's
// script codes); the scheme colors are hex texts because ColorScheme2 reads them with ParseHexColor.
internal static class theme
{
    internal const string NOTHEME_NAME = "Office";
    internal const string SCHEMECOLOR_OUT_SRGBCLR_TAGNAME = "srgbClr";
    internal const string SCHEMECOLOR_NAME_WHITE = "FFFFFF";
    internal const string SCHEMECOLOR_NAME_BLACK = "000000";
    internal const string SCHEMECOLOR_NAME_TEXT1 = "000000";
    internal const string SCHEMECOLOR_NAME_TEXT2 = "1F497D";
    internal const string SCHEMECOLOR_NAME_BACKGROUND2 = "EEECE1";
    internal const string SCHEMECOLOR_NAME_ACCENT1 = "4F81BD";
    internal const string SCHEMECOLOR_NAME_ACCENT2 = "C0504D";
    internal const string SCHEMECOLOR_NAME_ACCENT3 = "9BBB59";
    internal const string SCHEMECOLOR_NAME_ACCENT4 = "8064A2";
    internal const string SCHEMECOLOR_NAME_ACCENT5 = "4BACC6";
    internal const string SCHEMECOLOR_NAME_ACCENT6 = "F79646";
    internal const string SCRIPT_JPAN = "Jpan";
    internal const string SCRIPT_HANS = "Hans";
    internal const string SCRIPT_ARAB = "Arab";
    internal const string SCRIPT_HEBR = "Hebr";
}
