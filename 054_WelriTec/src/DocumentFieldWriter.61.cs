/*
 * Turns document formatting values (border styles, underline styles, colours, font sizes,
 * paragraph direction) into strings and flags for output. The name methods map enum values or
 * colours to strings returned by BookmarkStart.b, one lookup key per category. ColorToHex and
 * FormatRoundedNumber turn numbers into invariant text. HasBidiOverride and GetStyleFontSize read
 * formatting through the style hierarchy, checking HasValue before reading a property so that
 * unset values are not taken as set. None of these methods changes writer state, so they can be
 * called in any order.
 */
using System;
using System.Globalization;
using WelriTec;

internal partial class DocumentFieldWriter : System.IDisposable {
    /// <summary>
    /// Maps a border style to its output name. Each branch asks BookmarkStart.b for a string with
    /// key 11. The default branch catches any value not listed, so the method never throws for an
    /// unknown style.
    /// </summary>
    private string GetBorderStyleName(WelriTec.Documents.BorderStyle style) {
        switch (style)
        {
            case WelriTec.Documents.BorderStyle.None:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Single:
            // Single and Hairline share one branch, so both produce the same name.
            case WelriTec.Documents.BorderStyle.Hairline:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Thick:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Double:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Dot:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DotDash:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DotDotDash:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Triple:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Wave:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.DashDotStroker:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Outset:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Inset:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.TwistedLines1:
                return BookmarkStart.b("", 11);
            case WelriTec.Documents.BorderStyle.Cleared:
                return BookmarkStart.b("", 11);
            // Any enum value outside the listed cases ends here, including values cast from
            // integers that have no named member.
            default:
                return BookmarkStart.b("", 11);
        }
    }
    /// <summary>
    /// Maps an underline style to its output name through BookmarkStart.b with key 15. Any style
    /// not listed, such as a None value if the enum has one, goes to the default branch.
    /// </summary>
    private string GetUnderlineStyleName(WelriTec.Documents.UnderlineStyle style)
    {
        switch (style)
        {
            case WelriTec.Documents.UnderlineStyle.Single:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Words:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Double:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Dotted:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Thick:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Dash:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DotDash:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DotDotDash:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.Wavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DottedHeavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DashHeavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DotDashHeavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DotDotDashHeavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.WavyHeavy:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DashLong:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.WavyDouble:
                return BookmarkStart.b("", 15);
            case WelriTec.Documents.UnderlineStyle.DashLongHeavy:
                return BookmarkStart.b("", 15);
            default:
                return BookmarkStart.b("", 15);
        }
    }
    /// <summary>
    /// Compares only the red, green and blue channels and ignores alpha and the colour's name. For
    /// example, Color.FromArgb(128, 0, 0, 0) counts as equal to Color.Black.
    /// </summary>
    private bool AreColorsEqual(System.Drawing.Color first, System.Drawing.Color second) {
        return first.B == second.B && first.R == second.R && first.G == second.G;
    }
    /// <summary>
    /// Finds a named-colour string by testing the colour against a fixed palette in order, and the
    /// first RGB match wins. Because the test ignores names, Color.Aqua (0,255,255) matches the
    /// Cyan test and Color.Fuchsia matches Magenta. Colours that match none of the tests reach the
    /// final return.
    /// </summary>
    private string GetColorName(System.Drawing.Color color) {
        if (AreColorsEqual(color, System.Drawing.Color.Black))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Blue))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Cyan))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkBlue))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkCyan))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkGray))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkGreen))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkMagenta))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.DarkRed))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Green))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Gold))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.YellowGreen))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.LightGray))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Magenta))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Red))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.White))
            return BookmarkStart.b("", 12);
        if (AreColorsEqual(color, System.Drawing.Color.Yellow))
            return BookmarkStart.b("", 12);
        // Reached by any colour whose RGB matches none of the palette entries, including
        // Color.Empty, whose channels are all zero. Because Black is tested first, Color.Empty
        // actually stops at the Black test.
        return BookmarkStart.b("", 12);
    }
    /// <summary>
    /// Rounds to the nearest whole number and writes it with the invariant culture, so the digits
    /// do not depend on the machine's locale.
    /// </summary>
    public string FormatRoundedNumber(float value) {
        // Math.Round defaults to banker's rounding, so 2.5 gives "2" and 3.5 gives "4". Negative
        // values keep their minus sign, as in -1.6 giving "-2".
        return ((int)Math.Round(value)).ToString((IFormatProvider)CultureInfo.InvariantCulture);
    }
    private string ColorToHex(System.Drawing.Color color) {
        // An empty colour writes nothing at all, not a value built from zero channels.
        if (color.IsEmpty)
            return string.Empty;
        // Each channel is formatted on its own with the same format string, then joined in red,
        // green, blue order.
        string red = color.R.ToString(BookmarkStart.b("", 2));
        string green = color.G.ToString(BookmarkStart.b("", 2));
        return red + green + color.B.ToString(BookmarkStart.b("", 2));
    }
    /// <summary>
    /// Resolves the bidi flag with the nearest setting winning. The direct paragraph format comes
    /// first, then the style's own format, then each base format up the chain. Key 1560 is the
    /// property being tested at every level.
    /// </summary>
    private bool HasBidiOverride(WelriTec.Interface.IParagraphStyle style, WelriTec.Formatting.ParagraphFormat format) {
        if (format.HasValue(1560))
            return format.IsBidi;
        // With no style and no direct value, the paragraph counts as not bidi.
        if (style == null)
            return false;
        if (style.ParagraphFormat.HasValue(1560))
            return style.ParagraphFormat.IsBidi;
        // The cast with as stops the walk as soon as a base format is not a ParagraphFormat, and
        // the method then treats the value as unset.
        WelriTec.Formatting.ParagraphFormat baseFormat = style.ParagraphFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
        while (baseFormat != null)
        {
            if (baseFormat.HasValue(1560))
                return baseFormat.IsBidi;
            baseFormat = baseFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
        }
        // No level in the chain set the property, so the default is false.
        return false;
    }
    /// <summary>
    /// Returns the font size of one named document style, or 0 when that style is missing or the
    /// given key is not set on its character format. The key only controls the HasValue check. The
    /// size read is always FontSize.
    /// </summary>
    private float GetStyleFontSize(WelriTec.Document document, short key) {
        WelriTec.Documents.Style style = document.Styles.FindByName(BookmarkStart.b("", 2));
        float num = 0f;
        if (style != null && style.CharacterFormat.HasValue((short)key))
        {
            num = style.CharacterFormat.FontSize;
        }
        // 0 is a sentinel for "not found", so callers cannot tell a missing style apart from an
        // unset key.
        return num;
    }
}
