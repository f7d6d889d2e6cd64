/*
 * Copies a seekable stream into memory and converts one CMYK pixel to RGB.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ImageHelpers
{
	public static MemoryStream ReadToMemory(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		// The caller's position is saved and restored around the copy; the stream must support
		// Seek and Length.
		long position = stream.Position;
		stream.Seek(0L, SeekOrigin.Begin);
		// The returned stream is left positioned at its end, so callers must rewind it before
		// reading.
		MemoryStream memoryStream = new MemoryStream((int)stream.Length);
		byte[] buffer = new byte[2048];
		int read;
		do
		{
			read = stream.Read(buffer, 0, 2048);
			memoryStream.Write(buffer, 0, read);
		}
		while (read >= 2048);
		stream.Seek(position, SeekOrigin.Begin);
		return memoryStream;
	}

	public static void ConvertCmykToRgb(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
	{
		float c = (float)(int)cyan / 255f;
		float m = (float)(int)magenta / 255f;
		float y = (float)(int)yellow / 255f;
		float k = (float)(int)black / 255f;
		// Black is blended into each ink, so c=0.5 with k=0.5 gives 0.75, and red becomes
		// 0.25*255+0.5=64.25, truncated to 64.
		float r = c * (1f - k) + k;
		float g = m * (1f - k) + k;
		float b = y * (1f - k) + k;
		r = (1f - r) * 255f + 0.5f;
		g = (1f - g) * 255f + 0.5f;
		b = (1f - b) * 255f + 0.5f;
		red = (byte)r;
		green = (byte)g;
		blue = (byte)b;
	}
}
