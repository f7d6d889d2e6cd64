/*
 * Sizes and reads image data: maps a pixel format to bytes per pixel, turns that into a scale that
 * keeps an image within a fixed byte budget, and pulls raw image bytes from a PDF stream object,
 * inflating them when the filter matches.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageDecoder
{
		/// <summary>
		/// Sub-byte indexed formats give fractions (1bpp gives 0.125), and any unlisted format
		/// falls back to 4.
		/// </summary>
		internal double GetPixelFormatFactor(PixelFormat pixelFormat)
		{
			switch (pixelFormat)
			{
			case PixelFormat.Format1bppIndexed:
				return 0.125;
			case PixelFormat.Format4bppIndexed:
				return 0.5;
			case PixelFormat.Format8bppIndexed:
				return 1.0;
			case PixelFormat.Format16bppRgb555:
			case PixelFormat.Format16bppRgb565:
			case PixelFormat.Format16bppArgb1555:
			case PixelFormat.Format16bppGrayScale:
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

		internal double GetFitScale(Image image, double bytesPerPixel)
		{
			// num2 is the side of a square holding 5.24288E+07 bytes; at 4 bytes per pixel it is
			// about 3620, so an 8000x4000 image gets min(0.453, 0.905) = 0.453.
			double num2 = Math.Sqrt(5.24288E+07 / bytesPerPixel);
			return Math.Min(num2 / (double)image.Width, num2 / (double)image.Height);
		}

		private MemoryStream ReadStreamContent(PdfDictionary dictionary)
		{
			int keyIndex = 18;
			MemoryStream result = new MemoryStream();
			// If this entry is not a PdfReference, the as cast yields null and the amal call
			// throws.
			dictionary = (dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b(string.Empty, keyIndex)) as PdfReference).amal() as PdfDictionary;
			MemoryStream data = (dictionary as PdfStream).GetDataStream();
			string filter = string.Empty;
			if (dictionary.HasKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, keyIndex)))
			{
				filter = (dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b(string.Empty, keyIndex)) as PdfName2).aeem().ToString();
			}
			// Any other filter name leaves result as the new empty stream.
			if (filter == LanvoDex.Actions.PdfNamedAction.b(string.Empty, keyIndex))
			{
				data.Position = 0L;
				FlateFilter flateFilter = new FlateFilter();
				result = (flateFilter.aees(data) as MemoryStream);
			}
			else if (filter == string.Empty)
			{
				result = data;
			}
			return result;
		}
}
