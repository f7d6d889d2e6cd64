/*
 * Converts colors between gamma-encoded sRGB bytes and linear-light doubles, using the sRGB
 * transfer curve, which has a linear segment near black. UnpackChannels splits a packed color into
 * three linearized channels, and PackChannels reverses this.
 */
using System;

internal class SrgbConverter
{
    public static double ToLinearChannel(int channel) {
        double normalized = channel / 255.0;
        if (normalized < 0.0) {
            return 0.0;
        }
        // Up to this threshold the curve is linear. For example, 128 normalizes to about 0.502,
        // which is above it, so the power branch returns about 0.216.
        if (normalized <= 0.04045) {
            return normalized / 12.92;
        }
        if (normalized <= 1.0) {
            return Math.Pow((normalized + 0.055) / 1.055, 2.4);
        }
        return 1.0;
    }
    
    public static int ToGammaByte(double linear) {
        double encoded;
        if (linear < 0.0) {
            encoded = 0.0;
        }
        else if (linear <= 0.0031308) {
            encoded = linear * 12.92;
        }
        else if (linear < 1.0) {
            // 0.41666 is 1/2.4, the inverse of the exponent used in ToLinearChannel.
            encoded = 1.055 * Math.Pow(linear, 0.4166666666666667) - 0.055;
        }
        else {
            encoded = 1.0;
        }
        return MathUtil.ᜂ(encoded * 255.0);
    }
    
    public static double[] UnpackChannels(ColorValue2 color) {
        int packed = color.ᜊ();
        double[] channels = new double[3];
        // The lowest byte goes into index 2, so the highest of the three bytes ends up in index 0.
        // Bits above the low 24 are ignored.
        for (int i = 2; i >= 0; --i) {
            channels[i] = ToLinearChannel(packed & 0xFF);
            packed >>= 8;
        }
        return channels;
    }
    
    public static ColorValue2 PackChannels(double[] channels) {
        // Seeded with 255 so that, after three channels are shifted in, the top byte of the result
        // is 0xFF.
        int packed = 255;
        for (int i = 0; i < channels.Length; ++i) {
            double channel = channels[i];
            packed <<= 8;
            packed |= ToGammaByte(channel);
        }
        return new ColorValue2(packed);
    }
}
