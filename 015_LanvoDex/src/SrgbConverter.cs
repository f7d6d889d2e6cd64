/*
 * Converts 8-bit sRGB channel values to and from linear doubles on the sRGB curve, and unpacks or
 * packs a ColorValue's integer as three channels.
 */
using System;
internal class SrgbConverter
{
    public static double ByteToLinear(int A_0)
    {
        // Results are clamped to the range 0.0 to 1.0. For example, 128 gives 0.502, and the power
        // segment turns that into about 0.216.
        double num = (double)A_0 / 255.0;
        if (num < 0.0)
        {
            return 0.0;
        }
        if (num <= 0.04045)
        {
            return num / 12.92;
        }
        if (!(num <= 1.0))
        {
            return 1.0;
        }
        return Math.Pow((num + 0.055) / 1.055, 2.4);
    }

    public static int LinearToByte(double A_0)
    {
        double num;
        if (A_0 < 0.0)
        {
            num = 0.0;
        }
        else if (A_0 <= 0.0031308)
        {
            num = A_0 * 12.92;
        }
        else if (!(A_0 < 1.0))
        {
            num = 1.0;
        }
        else
        {
            num = 1.055 * Math.Pow(A_0, 0.4166666666666667) - 0.055;
        }
        return MathHelper.afsb(num * 255.0);
    }
    public static double[] UnpackChannels(ColorValue sC)
    {
        int i = sC.xzd();
        double[] arr = new double[3];
        int index = 2;
        // The lowest byte goes to index 2, the next to index 1, and bits 16 to 23 to index 0;
        // higher bits are ignored.
        while (index >= 0)
        {
            arr[index] = ByteToLinear(i & (int)byte.MaxValue);
            i >>= 8;
            index--;
        }
        return arr;
    }
    public static ColorValue PackChannels(double[] ds)
    {
        // Starting at 255 leaves 0xFF in the top byte after three channels, and the first channel
        // lands in bits 16 to 23, matching UnpackChannels.
        int num = 255;
        foreach (double d in ds)
        {
            num <<= 8;
            num |= LinearToByte(d);
        }
        return new ColorValue(num);
    }
}
