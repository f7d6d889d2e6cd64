/*
 * Copies a whole stream into a new MemoryStream and converts CMYK bytes to RGB. The copy reads
 * from the start in 2048-byte chunks and then puts the source back at the position it had before.
 */
using System;
using System.IO;

internal class ImageConversion
{
	public static MemoryStream CopyStreamToMemory(Stream source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(belsarel407.b(8224, 15));
		}
		long position = source.Position;
		source.Seek(0L, SeekOrigin.Begin);
		MemoryStream memoryStream = new MemoryStream((int)source.Length);
		byte[] buffer = new byte[2048];
		int count;
		// The loop goes on only after a full 2048-byte read, so the first shorter read ends the
		// copy.
		do
		{
			count = source.Read(buffer, 0, 2048);
			memoryStream.Write(buffer, 0, count);
		}
		while (count >= 2048);
		source.Seek(position, SeekOrigin.Begin);
		return memoryStream;
	}

	public static void CmykToRgb(byte c, byte m, byte y, byte k, out byte r, out byte g, out byte b)
	{
		float cyan = c / 255f;
		float magenta = m / 255f;
		float yellow = y / 255f;
		float black = k / 255f;
		// Each channel is combined with black as c(1-k)+k; with c=0 and k=255 the result is 1,
		// which makes the output channel 0.
		float red = cyan * (1f - black) + black;
		float green = magenta * (1f - black) + black;
		float blue = yellow * (1f - black) + black;
		// Adding 0.5 rounds to the nearest value on the byte cast: a channel of 0.5 gives
		// 127.5+0.5, which becomes 128.
		red = (1f - red) * 255f + 0.5f;
		green = (1f - green) * 255f + 0.5f;
		blue = (1f - blue) * 255f + 0.5f;
		r = (byte)red;
		g = (byte)green;
		b = (byte)blue;
	}

	public ImageConversion()
	{
	}
}
