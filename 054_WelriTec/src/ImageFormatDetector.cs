/*
 * Identifies an image format from the first two bytes of a file or buffer. The bytes are read as a
 * little-endian 16-bit value and looked up in a sorted map whose keys equal the enum values.
 * DetectFile reads the bytes and passes them to DetectHeader, and GetFormatName turns the result
 * into text through EnumText.rxu.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class ImageFormatDetector
{

    internal enum ImageFormat2
    {
        Unknown = 0x0000,
        Bmp = 0x4D42,
        Jpeg = 0xD8FF,
        Gif = 0x4947,
        Pcx = 0x050A,
        Png = 0x5089,
        Psd = 0x4238,
        SunRaster = 0xA659,
        Sgi = 0xDA01,
        Tiff = 0x4949,
    }

	private static SortedDictionary<int, ImageFormat2> formatsByHeader = BuildHeaderMap();

	internal static readonly string unknownFormatName = EnumText.rxu(ImageFormat2.Unknown);

	private static SortedDictionary<int, ImageFormat2> BuildHeaderMap()
	{
		SortedDictionary<int, ImageFormat2> d = new SortedDictionary<int, ImageFormat2>();
		d.Add(0x4D42, ImageFormat2.Bmp);
		d.Add(0xD8FF, ImageFormat2.Jpeg);
		d.Add(0x4947, ImageFormat2.Gif);
		d.Add(0x050A, ImageFormat2.Pcx);
		d.Add(0x5089, ImageFormat2.Png);
		d.Add(0x4238, ImageFormat2.Psd);
		d.Add(0xA659, ImageFormat2.SunRaster);
		d.Add(0xDA01, ImageFormat2.Sgi);
		d.Add(0x4949, ImageFormat2.Tiff);
		return d;
	}

	internal static string GetFormatName(string A_0)
	{
		return EnumText.rxu(DetectFile(A_0));
	}

	internal static ImageFormat2 DetectFile(string A_0)
	{
		byte[] b = new byte[2];
		// Any exception while opening or reading the file is swallowed, so the caller gets
		// Unknown.
		try
		{
			int c;
			using (StreamReader f = new StreamReader(A_0))
			{
				c = f.BaseStream.Read(b, 0, b.Length);
			}
			// An empty or one-byte file reads fewer than two bytes and falls through to Unknown.
			if (c == b.Length)
			{
				return DetectHeader(b);
			}
		}
		catch (System.Exception)
		{
		}
		return ImageFormat2.Unknown;
	}

	internal static ImageFormat2 DetectHeader(byte[] A_0)
	{
		if (A_0 != null)
		{
			if (A_0.Length >= 2)
			{
				// Bytes 0x42, 0x4D give (0x4D << 8) + 0x42 = 0x4D42, which maps to Bmp; null,
				// short or unmapped input gives Unknown.
				int d = (A_0[1] << 8) + A_0[0];
        ImageFormat2 g;
				if (formatsByHeader.TryGetValue(d, out g))
				{
					return g;
				}
			}
		}
		return ImageFormat2.Unknown;
	}
}
