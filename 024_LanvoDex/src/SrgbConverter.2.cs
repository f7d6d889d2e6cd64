/*
 * Converts 8-bit sRGB channels to linear light and back using the piecewise sRGB curve, clamping
 * input that is out of range.
 */
using System;

internal class SrgbConverter {

	public static double ToLinear(int channel) {
		double value = channel / (double) byte.MaxValue;
		if(value < 0.0)
			return 0.0;
		if(value <= 0.04045)
			return value / 12.92;
		if(value <= 1.0)
			return Math.Pow((value + 0.055) / 1.055, 2.4);
		return 1.0;
	}

	public static int ToSrgbByte(double linear) {
		double value;
		if(linear < 0.0)
			value = 0.0;
		else if(linear <= 0.0031308)
			value = linear * 12.92;
		else if(linear < 1.0)
			value = 1.055 * Math.Pow(linear, 1.0 / 2.4) - 0.055;
		else
			value = 1.0;
		return MathUtil2.ajqz(value * byte.MaxValue);
	}

	public static double[] UnpackChannels(ArgbColor color) {
		int argb = color.abhm();
		double[] channels = new double[3];
		// Walks from the lowest byte up, so channels[2] takes bits 0–7 and channels[0] takes bits
		// 16–23.
		for (int index = 2; index >= 0; index--) {
			channels[index] = ToLinear(argb & byte.MaxValue);
			argb >>= 8;
		}
		return channels;
	}

	public static ArgbColor PackChannels(double[] channels) {
		// Starting at 255 puts 0xFF in the top byte after three shifts, with the three channel
		// bytes packed below it.
		int argb = 255;
		foreach (double channel in channels) {
			argb <<= 8;
			argb |= ToSrgbByte(channel);
		}
		return new ArgbColor(argb);
	}
}
