/*
 * Converts between theme color names such as "dk1", "accent3" or "folHlink" and ThemeColor values.
 * Parsing is lenient: null and unknown names give Dark1. Formatting is strict and throws for any
 * value outside the sixteen it lists. Names match exactly and are case sensitive.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorConverter
{
    /// <summary>
    /// Each of the sixteen names maps to exactly one ThemeColor, mirroring FormatThemeColor.
    /// </summary>
    public static ThemeColor ParseThemeColor(string val)
    {
        switch (val)
        {
            // A missing attribute value maps to Dark1, the same result as "dk1".
            case null:
                return ThemeColor.Dark1;

            case "dk1":
                return ThemeColor.Dark1;

            case "lt1":
                return ThemeColor.Light1;

            case "dk2":
                return ThemeColor.Dark2;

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
        }
        // Unrecognized names, including other casings such as "DK1" or "Accent1", fall back to
        // Dark1, so this method never throws. Formatting the result of an unknown name therefore
        // produces "dk1".
        return ThemeColor.Dark1;
    }

    /// <summary>
    /// Inverse of ParseThemeColor for all sixteen listed values. Parsing the returned string gives
    /// back the same value.
    /// </summary>
    public static string FormatThemeColor(ThemeColor val)
    {
        switch (val)
        {
            case ThemeColor.Dark1:
                return "dk1";

            case ThemeColor.Light1:
                return "lt1";

            case ThemeColor.Dark2:
                return "dk2";

            case ThemeColor.Light2:
                return "lt2";

            case ThemeColor.Accent1:
                return "accent1";

            case ThemeColor.Accent2:
                return "accent2";

            case ThemeColor.Accent3:
                return "accent3";

            case ThemeColor.Accent4:
                return "accent4";

            case ThemeColor.Accent5:
                return "accent5";

            case ThemeColor.Accent6:
                return "accent6";

            case ThemeColor.Hyperlink:
                return "hlink";

            case ThemeColor.FollowedHyperlink:
                return "folHlink";

            case ThemeColor.Text1:
                return "tx1";

            case ThemeColor.Text2:
                return "tx2";

            case ThemeColor.Background1:
                return "bg1";

            case ThemeColor.Background2:
                return "bg2";
        }
        // Any other value, such as an integer cast to ThemeColor, has no name and is rejected.
        throw new ArgumentOutOfRangeException();
    }
}
