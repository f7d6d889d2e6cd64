/*
 * Converts between 8-bit sRGB components and linear light with the standard sRGB transfer curve,
 * and between an ArgbColor and an array of three linear values. UnpackToLinear and PackFromLinear
 * use the same component order, so a color can go to linear values and back.
 */
using System;

internal class SrgbConverter
{
    public static double ByteToLinear(int component)
    {
        double value = component / 255.0;
        if (value < 0.0)
        {
            return 0.0;
        }
        if (value > 1.0)
        {
            return 1.0;
        }
        if (value <= 0.04045)
        {
            return value / 12.92;
        }
        // 128 becomes 0.502 and then ((0.502+0.055)/1.055)^2.4 ≈ 0.216; 10 falls in the linear
        // segment, giving 0.0392/12.92 ≈ 0.0030.
        return Math.Pow((value + 0.055) / 1.055, 2.4);
    }

    public static int LinearToByte(double linear)
    {
        double value = 0.0;
        if (linear < 0.0)
        {
            return 0;
        }
        if (linear >= 1.0)
        {
            value = 1.0;
        }
        else if (linear <= 0.0031308)
        {
            value = linear * 12.92;
        }
        else
        {
            value = 1.055 * Math.Pow(linear, 1.0 / 2.4) - 0.055;
        }
        // 0.216 encodes back to about 0.502, and times 255 that is about 128; inputs at or above 1
        // give 255.
        return MathUtil.RoundToInt(value * 255.0);
    }

    public static double[] UnpackToLinear(ArgbColor color)
    {
        int argb = color.ToArgb();
        double[] components = new double[3];
        for (int index = 2; index >= 0; index--)
        {
            // The lowest byte lands in index 2 and the third byte in index 0; the top byte is
            // never read.
            components[index] = ByteToLinear(argb & 0xFF);
            argb >>= 8;
        }
        return components;
    }

    public static ArgbColor PackFromLinear(double[] components)
    {
        // Starting at 255 leaves 0xFF in the top byte once three components are shifted in: [1, 0,
        // 0] gives 0xFFFF0000.
        int argb = 255;
        double[] values = components;
        foreach (double value in values)
        {
            argb <<= 8;
            argb |= LinearToByte(value);
        }
        return new ArgbColor(argb);
    }
}
