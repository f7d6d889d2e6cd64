/*
 * Maps WpfFontStyle flags onto WPF's separate FontStyle and FontWeight values and builds Typeface
 * and FormattedText objects from them. Only the Bold and Italic bits take part in the mapping, so
 * underline and strikeout have no effect on the results. CreateTypeface combines both conversions
 * with normal stretch, and CreateFormattedText lays text out left to right in the current thread's
 * UI culture.
 */
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Threading;
using System.Windows;
using Spire.DorveLioer.Wpf.Graphics;

static class FontHelper
{
    /// <summary>
    /// Returns the Typeface for the Specified FontFamily and Specified FontStyle
    /// </summary>
    public static Typeface CreateTypeface(FontFamily ff, WpfFontStyle style)
    {
        // Slant and weight are resolved separately, so BoldItalic becomes an Italic style with
        // Bold weight.
        FontStyle fontStyle = ToFontStyle(style);
        FontWeight weight = ToFontWeight(style);
        return new Typeface(ff, fontStyle, weight, FontStretches.Normal);
    }
    /// <summary>
    /// Returns the FormattedText
    /// </summary>
    public static FormattedText CreateFormattedText(string charcters, Typeface typeface, double fontsize, System.Windows.Media.Brush brush)
    {
        return new FormattedText(
            charcters,
            Thread.CurrentThread.CurrentUICulture,
            System.Windows.FlowDirection.LeftToRight,
            typeface,
            fontsize,
            brush);
    }
    /// <summary>
    /// Returns the FontStyle for the specified WpfFontStyle
    /// </summary>
    public static FontStyle ToFontStyle(WpfFontStyle style)
    {
        // Masking drops the other flags; for example, Bold|Underline masks to Bold and maps to
        // Normal here.
        switch (style & WpfFontStyle.BoldItalic)
        {
            //normal
            case WpfFontStyle.Regular:
                return FontStyles.Normal;
            //italic
            case WpfFontStyle.Italic:
                return FontStyles.Italic;

            case WpfFontStyle.Bold:
                return FontStyles.Normal;

            case WpfFontStyle.BoldItalic:
                return FontStyles.Italic;

            default:
                return FontStyles.Normal;

        }
    }
    /// <summary>
    /// Returns the FontWeight form the Specified WpfFontStyle
    /// </summary>
    public static FontWeight ToFontWeight(WpfFontStyle style)
    {
        // Uses the same mask as ToFontStyle, so Bold|Strikeout masks to Bold and yields Bold
        // weight.
        switch (style & WpfFontStyle.BoldItalic)
        {
            case WpfFontStyle.Regular:
                return FontWeights.Normal;

            case WpfFontStyle.Bold:
                return FontWeights.Bold;

            case WpfFontStyle.Italic:
                return FontWeights.Normal;

            case WpfFontStyle.BoldItalic:
                return FontWeights.Bold;

            default:
                return FontWeights.Normal;

        }
    }
}
