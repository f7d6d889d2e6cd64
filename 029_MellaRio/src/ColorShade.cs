/*
 * Shifts a color's RGB channels toward black or white by a fraction, keeping alpha.
 */
using System;
using System.Drawing;

internal struct ColorShade
{
    public static readonly float SoftAmount = 0.3f;
    public static readonly float StrongAmount = 0.5f;
    public static Color AdjustBrightness(Color color, float amount)
    {
        if (amount == 0f)
        {
            return color;
        }

        Single red = color.R;
        Single green = color.G;
        Single blue = color.B;

        // A negative amount scales each channel by 1 + amount, e.g. -0.3 turns R 200 into 140.
        if (amount < 0f)
        {
            amount = 1f + amount;
            red = red * amount;
            green = green * amount;
            blue = blue * amount;
        }
        else
        {
            // A positive amount moves each channel that fraction of the way to 255, e.g. R 100 at
            // 0.5 gives 177.5.
            red = (255f - red) * amount + red;
            green = (255f - green) * amount + green;
            blue = (255f - blue) * amount + blue;
        }

        // The casts truncate, so 177.5 becomes 177.
        return Color.FromArgb(color.A, (System.Int32) red, (System.Int32) green, (System.Int32) blue);
    }
}
