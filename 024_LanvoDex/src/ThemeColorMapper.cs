/*
 * Translates between short theme color names and ThemeColor values in both directions.
 * ParseThemeColor never fails and falls back to Dark1. FormatThemeColor accepts only the sixteen
 * listed enum members and throws for anything else, so the two methods differ in how they treat
 * unexpected input.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// Maps theme color names to and from the theme color enumeration.
/// </summary>
internal class ThemeColorMapper
{
    /// <summary>
    /// Returns the enum based on the string specified.
    /// </summary>
    /// <returns>the enum</returns>
    public static ThemeColor ParseThemeColor(string name)
    {
        // Matching is exact and case-sensitive with no trimming, so "DK1" or " dk1" reaches the
        // default branch, and a null name also matches no case and goes to default.
        switch (name)
        {
            case "dk1":
                return ThemeColor.Dark1;
            case "dk2":
                return ThemeColor.Dark2;
            case "lt1":
                return ThemeColor.Light1;
            case "lt2":
                return ThemeColor.Light2;
            case "accent1":
                return ThemeColor.Accent1;
            case "accent2":
                return ThemeColor.Accent2;
            case "accent3":
                return ThemeColor.Accent3;
            case "accent4":
                return ThemeColor.Accent4;
            case "accent5":
                return ThemeColor.Accent5;
            case "accent6":
                return ThemeColor.Accent6;
            case "hlink":
                return ThemeColor.Hyperlink;
            // This is the only mixed-case name, so "folhlink" in lower case would not match and
            // would yield Dark1.
            case "folHlink":
                return ThemeColor.FollowedHyperlink;
            case "tx1":
                return ThemeColor.Text1;
            case "tx2":
                return ThemeColor.Text2;
            case "bg1":
                return ThemeColor.Background1;
            case "bg2":
                return ThemeColor.Background2;
            // Any unrecognised name returns Dark1, the same value as "dk1", so a caller cannot
            // tell a misspelt name from a real dk1 entry by the result.
            default:
                return ThemeColor.Dark1;
        }
    }


    /// <summary>
    /// Returns the string based on the enum specified.
    /// </summary>
    /// <param name="color">the enum</param>
    /// <returns>the string</returns>
    public static string FormatThemeColor(ThemeColor color)
    {
        // Each of the sixteen members gets its own case, and each case returns the string produced
        // by PdfICCColor.b.
        switch (color)
        {
            case ThemeColor.Dark1:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Light1:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Dark2:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Light2:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent1:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent2:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent3:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent4:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent5:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Accent6:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Hyperlink:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.FollowedHyperlink:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Text1:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Text2:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Background1:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
            case ThemeColor.Background2:
                return LanvoDex.ColorSpace.PdfICCColor.b("", 0);
        }
        // Reached only for a value outside the listed members, such as an integer cast to
        // ThemeColor, since every listed case returns.
        throw new ArgumentOutOfRangeException(LanvoDex.ColorSpace.PdfICCColor.b("", 0));
    }
}
