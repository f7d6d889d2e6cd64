using System;

/// <summary>
/// Provides color encoding/decoding taking the sRGB gamma into account.
/// </summary>
internal class SrgbGamma
{
    /// <summary>
    /// Decodes a color channel value expressed as a single byte to a gamma adjusted value expressed as a double.
    /// </summary>
    public static double ToLinear(int x)
    {
        double num = (double)x / 255.0;
        if (num < 0.0)
        {
            return 0.0;
        }

        if (num <= 0.04045)
        {
            return num / 12.92;
        }

        if (num > 1.0)
        {
            return 1.0;
        }

        return Math.Pow((num + 0.055) / 1.055, 2.4);
    }

    /// <summary>
    /// Encodes a color channel value expressed as a double to a single byte.  An approriate gamma 
    /// adjustment will be made according to some device-independent standards.
    /// </summary>
    public static int ToSrgbByte(double x)
    {
        double num;
        if (x < 0.0)
        {
            num = 0.0;
        }
        else if (x <= 0.0031308)
        {
            num = x * 12.92;
        }
        else if (x < 1.0)
        {
            num = 1.055 * Math.Pow(x, 1.0 / 2.4) - 0.055;
        }
        else
        {
            num = 1.0;
        }

        return MathHelper.RoundToInt(num * 255.0);
    }

    /// <summary>
    /// Converts the RGB channels of a color into an equivalent array of gamma-decoded doubles.
    /// </summary>
    public static double[] ToLinearChannels(Color2 value)
    {
        int num = value.ᜉ();

        double[] array = new double[3];
        int num2 = 2;

        while (num2 >= 0)
        {
            array[num2] = ToLinear(num & 0xFF);
            num >>= 8;
            num2--;
        }

        return array;
    }

    /// <summary>
    /// Converts an array of gamma-adjusted component values into a gamma-unadjusted color object.
    /// </summary>
    public static Color2 PackChannels(double[] values)
    {
        int num = 255;

        int value;
        for (value = 0; value < values.Length; value++)
        {
            double value2 = values[value];
            num <<= 8;
            num |= ToSrgbByte(value2);
        }

        return new Color2(num);
    }
}
