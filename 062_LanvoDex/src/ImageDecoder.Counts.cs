/*
 * Derives sizing figures for image work: a count read from the page dictionary, a GDI+ pixel
 * format's byte width, and a scale factor that keeps pixels × bytes per pixel within 52428800
 * bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class ImageDecoder
{
	private int CountPdfImages()
	{
		int result = 0;
		// Yields 0 when there is no page dictionary or it lacks the key.
		if (pageDictionary != null)
		{
			if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)))
			{
				result = (pageDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)) as PdfNumber).GetStatus();
			}
		}
		return result;
	}

	private double GetBytesPerPixel(PixelFormat format)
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
		case PixelFormat.Format16bppArgb1555:
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
			return 2.0;
		case PixelFormat.Format24bppRgb:
			return 3.0;
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Canonical:
			return 4.0;
		case PixelFormat.Format48bppRgb:
			return 6.0;
		case PixelFormat.Format64bppPArgb:
		case PixelFormat.Format64bppArgb:
			return 8.0;
		// Canonical and unlisted formats count as 4 bytes, so the divisor below is never zero.
		default:
			return 4.0;
		}
	}

	private double GetDownscaleFactor(Image image, double bytesPerPixel)
	{
		// Side of a square fitting the budget; at 4 bytes, sqrt(13107200) ≈ 3620, so a 7240×3000
		// image gives min(0.5, 1.21) = 0.5, and values above 1 mean it already fits.
		double num2 = Math.Sqrt(52428800.0 / bytesPerPixel);
		return Math.Min(num2 / image.Width, num2 / image.Height);
	}
}
