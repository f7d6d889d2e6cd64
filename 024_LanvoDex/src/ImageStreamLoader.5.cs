using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageStreamLoader
{
	/// <summary>Returns the number of bytes a single pixel of the given format occupies.</summary>
	/// <param name="format">The pixel format.</param>
	/// <returns>The bytes per pixel; 4 for formats that are not listed.</returns>
	internal double GetPixelScale(PixelFormat format)
	{
		switch (format)
		{
			case PixelFormat.Format1bppIndexed:
				return 0.125;
			case PixelFormat.Format4bppIndexed:
				return 0.5;
			case PixelFormat.Format8bppIndexed:
				return 1.0;
			case PixelFormat.Format16bppGrayScale:
			case PixelFormat.Format16bppRgb555:
			case PixelFormat.Format16bppRgb565:
			case PixelFormat.Format16bppArgb1555:
				return 2.0;
			case PixelFormat.Format24bppRgb:
				return 3.0;
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
			case PixelFormat.Canonical:
				return 4.0;
			case PixelFormat.Format48bppRgb:
				return 6.0;
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return 8.0;
			default:
				return 4.0;
		}
	}

	/// <summary>Returns the scale that keeps the image within a budget of 50 MB.</summary>
	/// <param name="image">The image to scale.</param>
	/// <param name="bytesPerPixel">The number of bytes per pixel.</param>
	/// <returns>The smaller of the horizontal and vertical scale factors.</returns>
	internal double GetFitScale(Image image, double bytesPerPixel)
	{
		double side = Math.Sqrt(52428800.0 / bytesPerPixel);
		return Math.Min(side / image.Width, side / image.Height);
	}

	private MemoryStream GetDecodedData(PdfDictionary dictionary)
	{
		MemoryStream result = new MemoryStream();
		dictionary = (dictionary.jej(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfReference).Target as PdfDictionary;
		MemoryStream data = (dictionary as PdfStream).rha();
		string filter = string.Empty;
		if (dictionary.jeu(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			filter = (dictionary.jej(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfName).aaxi().ToString();
		}
		if (filter == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			data.Position = 0L;
			StreamCompressor compressor = new StreamCompressor();
			result = compressor.aaxq(data) as MemoryStream;
		}
		else if (filter == string.Empty)
		{
			result = data;
		}
		return result;
	}
}
