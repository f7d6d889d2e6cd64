/*
 * Turns document-model formatting values into strings: texture shading, border styles, underline
 * styles and colors, plus floats written as rounded whole numbers. Each member is a pure function
 * of its argument and shares no state with the others, so they can be called in any order. The
 * three enum lookups are switch statements with a default branch, so any enum value without a case
 * still yields a string instead of throwing. The color lookup compares only red, green and blue
 * against a fixed, ordered list of System.Drawing colors and falls back to a final string when
 * nothing matches.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Maps a TextureStyle to its string; every input gets a result, because values named in no
    /// case reach the default branch.
    /// </summary>
    private string GetTextureName(TextureStyle style)
    {
        // Each case label is a distinct constant that returns at once, so reordering the cases
        // never changes which string a style gets.
        switch (style)
        {
            case TextureStyle.TextureSolid:
                return "";
            case TextureStyle.Texture5Percent:
                return "";
            case TextureStyle.Texture10Percent:
                return "";
            case TextureStyle.Texture20Percent:
                return "";
            case TextureStyle.Texture25Percent:
                return "";

            // From here the cases cover coarser steps and then line patterns, and from
            // Texture2Pt5Percent on they cover finer densities; a newly added TextureStyle member
            // needs its own case here or it silently takes the default string.
            case TextureStyle.Texture30Percent:
                return "";
            case TextureStyle.Texture40Percent:
                return "";
            case TextureStyle.Texture50Percent:
                return "";
            case TextureStyle.Texture60Percent:
                return "";
            case TextureStyle.Texture70Percent:
                return "";
            case TextureStyle.Texture75Percent:
                return "";
            case TextureStyle.Texture80Percent:
                return "";
            case TextureStyle.Texture90Percent:
                return "";
            case TextureStyle.TextureDarkHorizontal:
                return "";
            case TextureStyle.TextureDarkVertical:
                return "";
            case TextureStyle.TextureDarkDiagonalDown:
                return "";
            case TextureStyle.TextureDarkDiagonalUp:
                return "";
            case TextureStyle.TextureDarkCross:
                return "";
            case TextureStyle.TextureDarkDiagonalCross:
                return "";
            case TextureStyle.TextureHorizontal:
                return "";
            case TextureStyle.TextureVertical:
                return "";
            case TextureStyle.TextureDiagonalDown:
                return "";
            case TextureStyle.TextureDiagonalUp:
                return "";
            case TextureStyle.TextureCross:
                return "";
            case TextureStyle.TextureDiagonalCross:
                return "";
            case TextureStyle.Texture2Pt5Percent:
                return "";
            case TextureStyle.Texture7Pt5Percent:
                return "";
            case TextureStyle.Texture12Pt5Percent:
                return "";
            case TextureStyle.Texture15Percent:
                return "";
            case TextureStyle.Texture17Pt5Percent:
                return "";
            case TextureStyle.Texture22Pt5Percent:
                return "";
            case TextureStyle.Texture27Pt5Percent:
                return "";
            case TextureStyle.Texture32Pt5Percent:
                return "";
            case TextureStyle.Texture35Percent:
                return "";
            case TextureStyle.Texture37Pt5Percent:
                return "";
            case TextureStyle.Texture42Pt5Percent:
                return "";
            case TextureStyle.Texture45Percent:
                return "";
            case TextureStyle.Texture47Pt5Percent:
                return "";
            case TextureStyle.Texture52Pt5Percent:
                return "";
            case TextureStyle.Texture55Percent:
                return "";
            case TextureStyle.Texture57Pt5Percent:
                return "";
            case TextureStyle.Texture62Pt5Percent:
                return "";
            case TextureStyle.Texture65Percent:
                return "";
            case TextureStyle.Texture67Pt5Percent:
                return "";
            case TextureStyle.Texture72Pt5Percent:
                return "";
            case TextureStyle.Texture77Pt5Percent:
                return "";
            case TextureStyle.Texture82Pt5Percent:
                return "";
            case TextureStyle.Texture85Percent:
                return "";
            case TextureStyle.Texture87Pt5Percent:
                return "";
            case TextureStyle.Texture92Pt5Percent:
                return "";
            case TextureStyle.Texture95Percent:
                return "";
            case TextureStyle.Texture97Pt5Percent:
                return "";

            // Reached for any TextureStyle without a case, such as a number cast to the enum that
            // matches no member (for example (TextureStyle)999). Returning a string here rather
            // than throwing means an unknown texture does not stop the caller.
            default:
                return "";
        }
    }

    /// <summary>
    /// Same switch-with-default shape as the texture lookup, applied to BorderStyle, with one case
    /// per listed member.
    /// </summary>
    private string GetBorderName(BorderStyle style)
    {
        switch (style)
        {
            case BorderStyle.None:
                return "";
            case BorderStyle.Cleared:
                return "";

            case BorderStyle.Single:
                return "";
            case BorderStyle.Thick:
                return "";

            case BorderStyle.Double:
                return "";
            case BorderStyle.Triple:
                return "";


            case BorderStyle.ThinThickThinMediumGap:
                return "";
            case BorderStyle.Engrave3D:
                return "";
            case BorderStyle.Outset:
                return "";
            case BorderStyle.Inset:
                return "";
            case BorderStyle.ThinThickMediumGap:
                return "";
            case BorderStyle.ThickThinLargeGap:
                return "";
            case BorderStyle.TwistedLines1:
                return "";

            case BorderStyle.Hairline:
                return "";

            case BorderStyle.Dot:
                return "";

            case BorderStyle.DashLargeGap:
                return "";
            case BorderStyle.DotDash:
                return "";
            case BorderStyle.DotDotDash:
                return "";
            case BorderStyle.ThinThickSmallGap:
                return "";
            case BorderStyle.ThickThinSmallGap:
                return "";
            case BorderStyle.ThinThickThinSmallGap:
                return "";
            case BorderStyle.ThickThinMediumGap:
                return "";
            case BorderStyle.ThinThickLargeGap:
                return "";
            case BorderStyle.ThinThickThinLargeGap:
                return "";
            case BorderStyle.Wave:
                return "";
            case BorderStyle.DoubleWave:
                return "";
            case BorderStyle.DashSmallGap:
                return "";
            case BorderStyle.DashDotStroker:
                return "";
            case BorderStyle.Emboss3D:
                return "";

            // Catches every BorderStyle value that has no case above, including members added to
            // the enum later.
            default:
                return "";
        }
    }

    /// <summary>
    /// Maps UnderlineStyle by the same pattern; any value without a case, such as
    /// (UnderlineStyle)999, goes to the default branch.
    /// </summary>
    private string GetUnderlineName(UnderlineStyle style)
    {
        switch (style)
        {
            case UnderlineStyle.Single:
                return "";
            case UnderlineStyle.Words:
                return "";
            case UnderlineStyle.Double:
                return "";
            case UnderlineStyle.Dotted:
                return "";
            case UnderlineStyle.Thick:
                return "";
            case UnderlineStyle.Dash:
                return "";
            case UnderlineStyle.DotDash:
                return "";
            case UnderlineStyle.DotDotDash:
                return "";
            case UnderlineStyle.Wavy:
                return "";
            case UnderlineStyle.DottedHeavy:
                return "";
            case UnderlineStyle.WavyHeavy:
                return "";
            case UnderlineStyle.DashLongHeavy:
                return "";
            case UnderlineStyle.WavyDouble:
                return "";
            case UnderlineStyle.DashLong:
                return "";
            case UnderlineStyle.DotDashHeavy:
                return "";
            case UnderlineStyle.DotDotDashHeavy:
                return "";
            case UnderlineStyle.DashHeavy:
                return "";

            default:
                return "";
        }
    }

    /// <summary>
    /// Equality here means equal red, green and blue bytes only; alpha and the known-color identity
    /// are ignored.
    /// </summary>
    private bool AreColorsEqual(Color first, Color second)
    {
        // Example: Color.FromArgb(0, 255, 0, 0) is fully transparent, yet it matches Color.Red
        // here, while Color.Equals would report them different because of the alpha and the
        // known-color flag.
        return first.R == second.R && first.G == second.G && first.B == second.B;
    }

    /// <summary>
    /// Tests the color against the entries in order and returns the string of the first RGB match.
    /// No two entries share an RGB triple, so the order does not affect which entry matches.
    /// </summary>
    private string GetColorName(Color color)
    {
        if (AreColorsEqual(color, Color.Black)) return "";
        if (AreColorsEqual(color, Color.Red)) return "";
        if (AreColorsEqual(color, Color.DarkRed)) return "";
        if (AreColorsEqual(color, Color.YellowGreen)) return "";
        if (AreColorsEqual(color, Color.Yellow)) return "";
        if (AreColorsEqual(color, Color.Gold)) return "";
        if (AreColorsEqual(color, Color.Magenta)) return "";
        if (AreColorsEqual(color, Color.Blue)) return "";
        if (AreColorsEqual(color, Color.Cyan)) return "";
        // In System.Drawing, Green is (0,128,0). So pure (0,255,0), which System.Drawing calls
        // Lime, matches nothing here and falls through to the final return.
        if (AreColorsEqual(color, Color.Green)) return "";
        if (AreColorsEqual(color, Color.DarkMagenta)) return "";
        if (AreColorsEqual(color, Color.DarkBlue)) return "";
        if (AreColorsEqual(color, Color.DarkCyan)) return "";
        if (AreColorsEqual(color, Color.DarkGreen)) return "";
        // DarkGray is (169,169,169), lighter than Gray at (128,128,128). Gray is not listed, so a
        // Gray input also reaches the final return.
        if (AreColorsEqual(color, Color.DarkGray)) return "";
        if (AreColorsEqual(color, Color.LightGray)) return "";
        if (AreColorsEqual(color, Color.White)) return "";
        // Fallback for any color whose RGB matches none of the seventeen entries above, e.g.
        // Color.Orange at (255,165,0).
        return "";
    }

    /// <summary>
    /// Writes a float as its nearest whole number with no decimal part, whatever the current thread
    /// culture is.
    /// </summary>
    public string ToRoundedString(float value)
    {
        // Math.Round without a MidpointRounding argument rounds exact halves to the nearest even
        // integer: 2.5 gives 2, 3.5 gives 4 and -2.5 gives -2, while 2.6 gives 3. The float widens
        // to double exactly before it is rounded.
        int rounded = (int)Math.Round((double)value);
        // InvariantCulture fixes the sign text, so -3 is written as "-3" regardless of the
        // machine's regional settings, some of which use a different minus character.
        return rounded.ToString(CultureInfo.InvariantCulture);
    }
}
