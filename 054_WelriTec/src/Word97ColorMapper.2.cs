/*
 * Maps System.Drawing colors to and from a palette of Word97Color entries. Colors are packed into
 * an int with red in the low byte, then green, then blue, and inverted alpha in the top byte. An
 * opaque color therefore has top byte 0, and transparent black packs to AutoColor. ToWord97Color
 * packs a color and picks the nearest palette entry by saturation, luminance and hue differences.
 * ToColor looks up the palette value and unpacks it, undoing the alpha inversion.
 */
using System;
using WelriTec.Fields.Shape;

internal class Word97ColorMapper
{
    #region Color index

    /// <summary>
    /// Top byte set with zero RGB, the packed form of alpha 0 black.
    /// </summary>
    private const int AutoColor = unchecked((int)0xff000000);

    /// <summary>
    /// Each entry's index equals the Word97Color value as an int; both lookups rely on this. Values
    /// are in packed order, so 0x0000ff is red.
    /// </summary>
    private static readonly int[] ColorTable =
    {
        unchecked((int)0xff000000),    // Auto
        (int)0x000000,      // Black
        (int)0xff0000,      // Blue
        (int)0xffff00,      // Cyan
        (int)0x00ff00,      // Green
        (int)0xff00ff,      // Magenta
        (int)0x0000ff,      // Red
        (int)0x00ffff,      // Yellow
        (int)0xffffff,      // White
        (int)0x800000,      // DarkBlue
        (int)0x808000,      // DarkCyan
        (int)0x008000,      // DarkGreen
        (int)0x800080,      // DarkMagenta
        (int)0x000080,      // DarkRed
        (int)0x008080,      // DarkYellow
        (int)0x808080,      // DarkGray
        (int)0xc0c0c0,      // LightGray
    };

    #endregion

    private Word97ColorMapper()
    {
    }

    #region Methods
    internal static Word97Color ToWord97Color(System.Drawing.Color color)
    {

        return FindNearestWord97Color(PackColor(color));
    }

    internal static System.Drawing.Color ToColor(Word97Color color)
    {

        return UnpackColor(ToPaletteValue(color));
    }

    /// <summary>
    /// Gets a <see cref="Word97Color"/> emulating a specified color.
    /// </summary>
    internal static Word97Color FindNearestWord97Color(int color)
    {
        // Only an exact AutoColor returns Auto early.
        if ((int)color == AutoColor)
            return Word97Color.Auto;

        double closestDistance = double.MaxValue;
        Word97Color closestMatch = Word97Color.Black;

        // Because of <=, a later entry wins a tie. Pure black scores 0 against both Auto (index 0,
        // whose RGB is black) and Black (index 1), so Black is returned.
        for (int i = 0; i < ColorTable.Length; i++)
        {
            double distance = GetDistance(ColorTable[i], (int)color);
            if (distance <= closestDistance)
            {
                closestMatch = (Word97Color)i;
                closestDistance = distance;
            }
        }

        return closestMatch;
    }

    /// <summary>
    /// Only the low 24 bits are compared, so alpha plays no part. Hue is added only when neither
    /// color is a pure gray.
    /// </summary>
    private static double GetDistance(int color1, int color2)
    {
        int r0 = (color1 & 0xff);
        int g0 = (color1 & 0xff00) >> 8;
        int b0 = (color1 & 0xff0000) >> 16;
        int r1 = (color2 & 0xff);
        int g1 = (color2 & 0xff00) >> 8;
        int b1 = (color2 & 0xff0000) >> 16;

        ColorMetrics hsl0 = new ColorMetrics(System.Drawing.Color.FromArgb(r0, g0, b0));
        ColorMetrics hsl1 = new ColorMetrics(System.Drawing.Color.FromArgb(r1, g1, b1));

        double count = Math.Abs(hsl0.GetSaturation() - hsl1.GetSaturation()) + Math.Abs(hsl0.GetLuminance() - hsl1.GetLuminance());

        if (!IsGray(r0, g0, b0) && !IsGray(r1, g1, b1))
        {
            count += Math.Abs(hsl0.GetHue() - hsl1.GetHue());
        }

        return count;
    }

    private static bool IsGray(int r, int g, int b)
    {
        return r == g && g == b;
    }

    /// <summary>
    /// Opaque red (A 255, R 255) packs to 0x000000ff; alpha 0 puts 0xff in the top byte.
    /// </summary>
    internal static int PackColor(System.Drawing.Color color)
    {
        int ret = 0;
        ret |= color.R;
        ret |= color.G << 8;
        ret |= color.B << 16;
        ret |= (~(int)color.A & 0xff) << 24;

        return ret;
    }

    /// <summary>
    /// Values past the end of the table fall back to AutoColor.
    /// </summary>
    internal static int ToPaletteValue(Word97Color color)
    {
        if ((int)color < ColorTable.Length)
            return ColorTable[(int)color];
        else
            return AutoColor;
    }

    /// <summary>
    /// AutoColor unpacks to alpha 0 black. Palette entries with top byte 0 unpack as opaque.
    /// </summary>
    internal static System.Drawing.Color UnpackColor(int color)
    {
        int r = (color) & 0xff;
        int g = (color >> 8) & 0xff;
        int b = (color >> 16) & 0xff;
        int a = (color >> 24) & 0xff;
        // ~ does a bitwise _negation_ so the bits are inverted.  However we want an exact 8-bit value so 
        // we & with 0xff because ~ uses more than 8 bits due to the sign bit
        a = (~a) & 0xff;
        return System.Drawing.Color.FromArgb(a, r, g, b);
    }
    #endregion
}
