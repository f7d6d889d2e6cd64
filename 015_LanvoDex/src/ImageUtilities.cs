/*
 * Helpers that copy a whole stream into memory and convert one CMYK pixel to RGB.
 */
using System;
using System.IO;

internal class ImageUtilities
{
	public static MemoryStream CopyToMemoryStream(Stream stream)
	{
		// The stream must be seekable and its Length must fit in an int, because the capacity
		// comes from a cast of Length.
		if (stream == null)
		{
			throw new ArgumentNullException("19428");
		}
		// The caller's position is saved here and restored after the copy, which reads from the
		// start.
		long streamPosition = stream.Position;
		stream.Seek(0L, SeekOrigin.Begin);
		MemoryStream memoryStream = new MemoryStream((int)stream.Length);
		byte[] array = new byte[2048];
		int num;
		do
		{
			num = stream.Read(array, 0, 2048);
			memoryStream.Write(array, 0, num);
		}
		while (num >= 2048);
		stream.Seek(streamPosition, SeekOrigin.Begin);
		return memoryStream;
	}

	public static void CmykToRgb(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
	{
		// Each channel is scaled to 0..1 and black is folded into every ink, so c=0, k=0 gives r=0
		// and red 255, while k=255 gives red 0.
		float c = cyan / 255f;
		float m = magenta / 255f;
		float y = yellow / 255f;
		float k = black / 255f;
		float r = c * (1f - k) + k;
		float g = m * (1f - k) + k;
		float b = y * (1f - k) + k;
		// Adding 0.5 rounds to the nearest value before the byte cast truncates.
		r = (1f - r) * 255f + 0.5f;
		g = (1f - g) * 255f + 0.5f;
		b = (1f - b) * 255f + 0.5f;
		red = (byte)r;
		green = (byte)g;
		blue = (byte)b;
	}
}
