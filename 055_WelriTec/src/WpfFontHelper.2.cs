/*
 * Maps the renderer's own font-style flags onto WPF style and weight values, then builds a
 * Typeface and FormattedText from them. CreateTypeface calls both converters and always uses
 * normal stretch.
 */
using System.Xml.Schema;

internal static class WpfFontHelper
{
    internal static System.Windows.Media.Typeface CreateTypeface(System.Windows.Media.FontFamily fontFamily, WelriTec.Documents.Rendering.WpfFontStyle dwgFontStyle)
    {
        System.Windows.FontStyle fontStyle = ToFontStyle(dwgFontStyle);
        System.Windows.FontWeight fontWeight = ToFontWeight(dwgFontStyle);
        return new System.Windows.Media.Typeface(fontFamily, fontStyle, fontWeight, System.Windows.FontStretches.Normal);
    }

    internal static System.Windows.Media.FormattedText CreateFormattedText(string text, System.Windows.Media.Typeface typeface, double pSizeInPt, System.Windows.Media.Brush brush)
    {
        // Text is laid out left to right with the current thread's UI culture, and the point size
        // is passed unchanged as the em size.
        return new System.Windows.Media.FormattedText(text, System.Threading.Thread.CurrentThread.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, pSizeInPt, brush);
    }

    internal static System.Windows.FontStyle ToFontStyle(WelriTec.Documents.Rendering.WpfFontStyle dwgFontStyle)
    {
        // Masking with BoldItalic ignores any other flag bits, so only the italic bit decides the
        // result: Bold|Italic gives Italic, and Bold alone gives Normal.
        switch (dwgFontStyle & WelriTec.Documents.Rendering.WpfFontStyle.BoldItalic)
        {
            case WelriTec.Documents.Rendering.WpfFontStyle.Regular:
                return System.Windows.FontStyles.Normal;
            case WelriTec.Documents.Rendering.WpfFontStyle.Bold:
                return System.Windows.FontStyles.Normal;
            case WelriTec.Documents.Rendering.WpfFontStyle.Italic:
                return System.Windows.FontStyles.Italic;
            case WelriTec.Documents.Rendering.WpfFontStyle.BoldItalic:
                return System.Windows.FontStyles.Italic;
            default:
                return System.Windows.FontStyles.Normal;
        }
    }

    internal static System.Windows.FontWeight ToFontWeight(WelriTec.Documents.Rendering.WpfFontStyle dwgFontStyle)
    {
        // Unlike ToFontStyle, this value is not masked. Any value that is not exactly one of the
        // four listed cases falls to the default and gets Normal weight, even if its bold bit is
        // set.
        switch (dwgFontStyle)
        {
            case WelriTec.Documents.Rendering.WpfFontStyle.Regular:
                return System.Windows.FontWeights.Normal;
            case WelriTec.Documents.Rendering.WpfFontStyle.Bold:
                return System.Windows.FontWeights.Bold;
            case WelriTec.Documents.Rendering.WpfFontStyle.Italic:
                return System.Windows.FontWeights.Normal;
            case WelriTec.Documents.Rendering.WpfFontStyle.BoldItalic:
                return System.Windows.FontWeights.Bold;
            default:
                return System.Windows.FontWeights.Normal;
        }
    }
}
