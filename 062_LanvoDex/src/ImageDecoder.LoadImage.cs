/*
 * Converts a stream of image data into a System.Drawing Image by comparing ResourceName against
 * decoded strings to pick a decoding path. Depending on the branch, it builds a bitmap pixel by
 * pixel, rewraps the bytes as a PNG, or applies a mask produced by a second ImageDecoder. Input
 * that no branch handles goes to DecodeImage2. When HasTransparency is set, NormalizeTransparency
 * then edits the result's palette or pixel bytes in place. Gamma and Scale act as pixel width and
 * height throughout.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;

internal partial class ImageDecoder
{
	private Image LoadImage(Stream stream, bool asMask)
	{
		Image image = null;
		string resourceName = ResourceName;
		if (resourceName != null)
		{
			if (resourceName == PdfNamedAction.DecryptString("", 15))
			{
				// This branch applies only when there is exactly one byte per pixel; any other
				// length falls through to DecodeImage2.
				if (stream.Length == (int)Gamma * (int)Scale)
				{
					byte[] buffer = new byte[stream.Length];
					stream.Read(buffer, 0, buffer.Length);
					BitmapCanvas builder = new BitmapCanvas((int)Gamma, (int)Scale);
					int index = 0;
					for (int y = 0; y < Scale; y++)
					{
						for (int x = 0; x < Gamma; x++)
						{
							// The first three DecodeRanges entries scale each byte into R, G and
							// B, with alpha fixed at 255. For example, a byte of 100 with ranges
							// 1, 0.5 and 0 gives (100, 50, 0).
							builder.SetPixel(x, y, (byte)(DecodeRanges[0] * buffer[index]), (byte)(DecodeRanges[1] * buffer[index]), (byte)(DecodeRanges[2] * buffer[index]), 255);
							index++;
						}
					}
					image = Image.FromStream(builder.ToStream());
					// The canvas is released only after FromStream has consumed its stream.
					builder.Release();
					return image;
				}
			}
			else if (resourceName == PdfNamedAction.DecryptString("", 15))
			{
				if ((IsMask && DecodedData != null) || Gamma * Scale == stream.Length || (DecodedData != null && ComponentCount == 1))
				{
					byte[] pixels = new byte[stream.Length];
					// The stream is rewound before reading, because it may already have been read.
					stream.Position = 0L;
					stream.Read(pixels, 0, pixels.Length);
					return CreateRgbBitmap((int)Gamma, (int)Scale, ComponentCount, pixels, DecodedData, Width);
				}
				image = Image.FromStream(stream, true);
			}
			else if (resourceName == PdfNamedAction.DecryptString("", 15))
			{
				// Mask data is rewrapped as a PNG only when its length is a multiple of
				// BitsPerComponent.
				if (IsMask && stream.Length % BitsPerComponent == 0L)
				{
					byte[] data = new byte[stream.Length];
					stream.Position = 0L;
					stream.Read(data, 0, data.Length);
					MemoryStream pngStream = new MemoryStream();
					PngWriter writer = new PngWriter(pngStream);
					// The PNG is written in this order: header, optional ICC profile, optional
					// palette, compressed data, then end.
					writer.WriteHeader((int)Gamma, (int)Scale, ComponentCount, Width);
					if (RawData != null)
					{
						writer.WriteIccProfile(RawData);
					}
					if (DecodedData != null)
					{
						writer.WritePalette(DecodedData);
					}
					writer.WriteCompressData(data, BitsPerComponent);
					writer.WriteEnd();
					pngStream.Position = 0L;
					image = Image.FromStream(pngStream);
				}
				else
				{
					image = Image.FromStream(stream, true);
				}
				// When the color space is a ContentStream, a second decoder built from it supplies
				// the mask. Returning here skips transparency normalization.
				if (get_ColorSpace() is ContentStream)
				{
					ImageDecoder maskDecoder = new ImageDecoder(baseColor, get_ColorSpace());
					string[] filters = maskDecoder.Filters;
					// A single filter whose name contains the decoded string selects monochrome
					// decoding of the mask.
					if (filters.Length == 1 && filters[0].IndexOf(PdfNamedAction.DecryptString("", 15)) >= 0)
					{
						return ImageHelper.ApplyMask(image as Bitmap, maskDecoder.DecodeMonochromeImage(maskDecoder.GetDataStream(), true));
					}
					return ImageHelper.ApplyMask(image as Bitmap, maskDecoder.ReadPixels(maskDecoder.GetDataStream(), true));
				}
			}
			else if (resourceName == PdfNamedAction.DecryptString("", 15))
			{
				if (stream.Length == Gamma * Scale)
				{
					return DecodeRawPixels(stream);
				}
			}
		}
		if (image == null)
		{
			image = DecodeImage2(stream);
		}
		if (HasTransparency)
		{
			NormalizeTransparency(image);
		}
		return image;
	}

	private void NormalizeTransparency(Image image)
	{
		Bitmap bitmap = image as Bitmap;
		if (bitmap == null)
		{
			return;
		}
		if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
		{
			// Bitmap.Palette returns a copy, so the edited palette must be assigned back to take
			// effect.
			ColorPalette palette = bitmap.Palette;
			if (palette.Entries.Length > 1)
			{
				if (palette.Entries[0].R == 0)
				{
					palette.Entries[0] = ResolveColor(1d);
					if (palette.Entries[1].R == 0)
					{
						palette.Entries[1] = ResolveColor(1d);
					}
					else if (HasTransparency && Filter == PdfNamedAction.DecryptString("", 11))
					{
						if (palette.Entries[0].R != 0 || pageDictionary.ContainsKey(PdfNamedAction.DecryptString("", 11)))
						{
							palette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
						}
						else
						{
							palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
						}
					}
				}
				bitmap.Palette = palette;
			}
		}
		// The locked rectangle is Gamma by Scale, so the bitmap must be at least that large.
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
		{
			Rectangle bounds = new Rectangle(0, 0, (int)Gamma, (int)Scale);
			BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte[] pixels = new byte[data.Stride * (int)Scale];
			Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
			Color fill = ResolveColor(1d);
			for (int y = 0; y < Scale; y++)
			{
				for (int x = 0; x < Gamma; x++)
				{
					int offset = y * data.Stride + 4 * x;
					// Byte order in memory is BGRA, so this tests blue. A nonzero blue value makes
					// the pixel fully transparent, while zero blue becomes the opaque fill color.
					if (pixels[offset] != 0)
					{
						pixels[offset + 3] = 0;
					}
					else
					{
						pixels[offset] = fill.B;
						pixels[offset + 1] = fill.G;
						pixels[offset + 2] = fill.R;
						pixels[offset + 3] = 255;
					}
				}
			}
			// The edited bytes must be copied back before UnlockBits, or the changes are lost.
			Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
			bitmap.UnlockBits(data);
			return;
		}
		if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
		{
			// For 24bpp images, pure white becomes transparent.
			bitmap.MakeTransparent(Color.White);
		}
	}
}
