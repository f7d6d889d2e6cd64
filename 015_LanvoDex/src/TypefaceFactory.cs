/*
 * Builds WPF text objects from the library's WPFFontStyle. A style value is split into a WPF
 * FontStyle and a FontWeight, which are combined with a family and normal stretch into a Typeface;
 * that Typeface can then be turned into FormattedText.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using LanvoDex.General.Render.Graphics;

internal static class TypefaceFactory
{

    public static Typeface CreateTypeface(FontFamily family, WPFFontStyle style)
    {
        var wpfStyle = ToFontStyle(style);
        var wpfWeight = ToFontWeight(style);
        var stretch = FontStretches.Normal;
        var wpfTypeface = new Typeface(family, wpfStyle, wpfWeight, stretch);
        return wpfTypeface;
    }

    public static FormattedText CreateFormattedText(string text, Typeface tf, double em, Brush fillBrush)
    {
        // Text is laid out left to right and shaped using the current thread's UI culture. em is
        // the font size, passed straight to WPF.
        return new FormattedText(text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            System.Windows.FlowDirection.LeftToRight,
            tf,
            em,
            fillBrush); 
    }

    public static FontStyle ToFontStyle(WPFFontStyle sptStyle)
    {
        // Any bits outside BoldItalic are cleared before the switch, and a masked value matching
        // no listed case falls to Normal.
        var sptBaseStyle = sptStyle & WPFFontStyle.BoldItalic;
        switch (sptBaseStyle)
        {
            case WPFFontStyle.Italic:
            case WPFFontStyle.BoldItalic:
                return FontStyles.Italic;
            case WPFFontStyle.Regular:
            case WPFFontStyle.Bold:
            default:
                return FontStyles.Normal;
        }
    }

    public static FontWeight ToFontWeight(WPFFontStyle style)
    {
        switch (style)
        {
            case WPFFontStyle.Bold:
            case WPFFontStyle.BoldItalic:
                return FontWeights.Bold;

            default:
                return FontWeights.Normal;
        }
    }
}
