/*
 * Maps a style flag value onto WPF font parts and builds formatted text. CreateTypeface splits the
 * style into a slant and a weight through the two converters, always with normal stretch.
 * CreateFormattedText lays out text left to right in the current thread's UI culture.
 */
using System.Threading;
using System.Windows;
using System.Windows.Media;
using WelriTec.Documents.Rendering;

static class WpfFontHelper
{
    internal static Typeface CreateTypeface(FontFamily family, WpfFontStyle style)
    {
        var fontStyle = ToFontStyle(style);
        var fontWeight = ToFontWeight(style);
        return new Typeface(family, fontStyle, fontWeight, FontStretches.Normal);
    }
    internal static FormattedText CreateFormattedText(string text, Typeface typeFace, double size, Brush brush)
    {
        return new FormattedText(text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeFace, size, brush);
    }
    internal static System.Windows.FontStyle ToFontStyle(WpfFontStyle style)
    {
        // Only the bold and italic bits count here: the italic bit alone decides the slant, and
        // bold is left to the weight.
        WpfFontStyle hehe = style & WpfFontStyle.BoldItalic;
        switch (hehe)
        {
            default:
                return FontStyles.Normal;
            case WpfFontStyle.Regular:
                return FontStyles.Normal;
            case WpfFontStyle.Bold:
                return FontStyles.Normal;
            case WpfFontStyle.Italic:
                return FontStyles.Italic;
            case WpfFontStyle.BoldItalic:
                return FontStyles.Italic;
        }
    }

    internal static FontWeight ToFontWeight(WpfFontStyle style)
    {
        
        // The whole value is compared, so only an exact Bold or BoldItalic gives bold; any other
        // value, including one with extra bits set, gives normal.
        switch (style)
        {
            default:
                return FontWeights.Normal;
            case WpfFontStyle.Regular:
                return FontWeights.Normal;
            case WpfFontStyle.Italic:
                return FontWeights.Normal;
            case WpfFontStyle.BoldItalic:
                return FontWeights.Bold;
            case WpfFontStyle.Bold:
                return FontWeights.Bold;
        }
    }
}
