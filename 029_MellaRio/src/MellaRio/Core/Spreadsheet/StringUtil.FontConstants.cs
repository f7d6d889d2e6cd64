// Written from its callers: the constants StringUtil.ComputeFontMetrics, MeasureTextWidth and
// MeasureSampleTextWidth read, with the values their twin TextHelpers.cs (the WorkbookContext rendering, out) passes in
// the same places: an empty message for the zero-size font error, "0" as the measured sample, an empty fallback font
// name, and the seven family names of the known-width table.
namespace MellaRio.Core.Spreadsheet
{
    public partial class StringUtil
    {
        internal const string fontSizeErrorMessage = "";
        internal const string constString2 = "0";
        internal const string fallbackFontName = "";
        internal const string fontFamilyName0 = "FontFamily0";
        internal const string fontFamilyName1 = "FontFamily1";
        internal const string fontFamilyName2 = "FontFamily2";
        internal const string fontFamilyName3 = "FontFamily3";
        internal const string fontFamilyName4 = "FontFamily4";
        internal const string fontFamilyName5 = "FontFamily5";
        internal const string fontFamilyName6 = "FontFamily6";
    }
}
