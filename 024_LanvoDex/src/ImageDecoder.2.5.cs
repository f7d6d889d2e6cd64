/*
 * Turns an encoded image stream into a System.Drawing Image. DecodeImage compares the string from
 * ResolveResourceKey with keyed strings and picks one path. It can paint one-byte samples onto a
 * PixelCanvas, hand raw samples to DecodeSamples, or rewrap the data as PNG and optionally merge a
 * mask from a second ImageDecoder. It can also call ReadImage. Any case left without an image goes
 * to LoadImage, and when HasTransparency is true PrepareImage then edits the palette or pixels in
 * place.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;


internal partial class ImageDecoder
{

	private Image DecodeImage (Stream stream, bool flag)
	{
		Image image = null;
		int key = 4;
		string filter = ResolveResourceKey();
		if (filter != null)
		{
			if (filter == PdfNamedAction.b("", key))
			{
				// This path is taken only when the stream holds exactly one byte per pixel, with
				// width ImageDpi and height Scale; for example, 100 by 50 needs 5000 bytes.
				if (stream.Length == (int)ImageDpi() * (int)Scale())
				{
					byte[] data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);
					PixelCanvas canvas = new PixelCanvas((int)ImageDpi(), (int)Scale());
					int index = 0;
					for (int y = 0; y < Scale(); y++)
					{
						for (int x = 0; x < ImageDpi(); x++)
						{
							// Each byte is multiplied by the three ando factors to give R, G and
							// B, and alpha is fixed at 255; the byte cast keeps only the low eight
							// bits of each product.
							canvas.hcm(x, y, (byte)(ando[0] * data[index]), (byte)(ando[1] * data[index]), (byte)(ando[2] * data[index]), (byte)255);
							index++;
						}
					}
					data = null;
					image = Image.FromStream(canvas.hcn());
					canvas.hcr();
					return image;
				}
			}
			else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
			{
				// Three separate conditions lead to the same DecodeSamples call; only when none
				// holds is the stream handed to Image.FromStream.
				if (andk && andg != null)
				{
					byte[] samples = new byte[stream.Length];
					// Position is reset to 0 so the whole stream is read, whatever was read from
					// it before.
					stream.Position = 0L;
					stream.Read(samples, 0, samples.Length);
					return DecodeSamples((int)ImageDpi(), (int)Scale(), ColorComponents(), samples, andg, andi);
				}
				if (ImageDpi() * Scale() == stream.Length)
				{
					byte[] samples = new byte[stream.Length];
					stream.Position = 0L;
					stream.Read(samples, 0, samples.Length);
					return DecodeSamples((int)ImageDpi(), (int)Scale(), ColorComponents(), samples, andg, andi);
				}
				if (andg != null && ColorComponents() == 1)
				{
					byte[] samples = new byte[stream.Length];
					stream.Position = 0L;
					stream.Read(samples, 0, samples.Length);
					return DecodeSamples((int)ImageDpi(), (int)Scale(), ColorComponents(), samples, andg, andi);
				}
				image = Image.FromStream(stream, true);
			}
			else if (filter == PdfNamedAction.b("", key))
			{
				// The data is rewrapped as PNG only when the stream length is a whole multiple of
				// andh, which is also passed to WriteCompressData.
				if ((andk || andl) && stream.Length % andh == 0L)
				{
					byte[] data = new byte[stream.Length];
					stream.Position = 0L;
					stream.Read(data, 0, data.Length);
					MemoryStream output = new MemoryStream();
					PngWriter writer = new PngWriter(output);
					writer.WriteHeader((int)ImageDpi(), (int)Scale(), ColorComponents(), andi);
					if (andf != null)
					{
						writer.WriteIccProfile(andf);
					}
					if (andg != null)
					{
						writer.WritePalette(andg);
					}
					writer.WriteCompressData(data, andh);
					writer.WriteEnd();
					// Rewinds the output so Image.FromStream reads the PNG from its start.
					output.Position = 0L;
					image = Image.FromStream(output);
				}
				else
				{
					image = Image.FromStream(stream, true);
				}
				// When GetImageObject returns a PdfStream, a second decoder built on it yields a
				// mask, and BitmapFactory.mku's result is returned instead of image.
				if (GetImageObject() != null && GetImageObject() is PdfStream)
				{
					ImageDecoder maskDecoder = new ImageDecoder(ancv, GetImageObject());
					byte[] maskData = BitmapFactory.mku((GetImageObject() as PdfStream).jfm(PdfNamedAction.b("", key)));
					string[] maskFilters = maskDecoder.FilterNames();
					// The mask goes through DecodeGrayImage only when it has exactly one filter
					// whose name contains the keyed string; otherwise it goes through ReadImage.
					if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.b("", key)) >= 0)
					{
						return BitmapFactory.mku(image as Bitmap, maskDecoder.DecodeGrayImage(maskDecoder.DecodeImage(), true), maskData);
					}
					return BitmapFactory.mku(image as Bitmap, maskDecoder.ReadImage(maskDecoder.DecodeImage(), true), maskData);
				}
			}
			else if (filter == PdfNamedAction.b("", key))
			{
				if (stream.Length == ImageDpi() * Scale())
				{
					return ReadImage(stream);
				}
			}
		}
		// Reached on a null filter, a length mismatch, or any branch that built no image.
		if (image == null)
		{
			image = LoadImage(stream);
		}
		if (HasTransparency())
		{
			PrepareImage(image);
		}
		return image;
	}

	/// <summary>
	/// Edits Bitmaps in place; any other Image is left unchanged.
	/// </summary>
	private void PrepareImage (Image source)
	{
		int key = 0;
		Bitmap bitmap = source as Bitmap;
		if (bitmap == null)
		{
			return;
		}
		if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
		{
			ColorPalette palette = bitmap.Palette;
			if (palette.Entries.Length > 1)
			{
				// For indexed bitmaps with two or more entries, a black first entry becomes the
				// fill colour, and the second entry is then either filled as well or, under the
				// keyed conditions, one of the two is made fully transparent.
				if (palette.Entries[0].R == 0)
				{
					palette.Entries[0] = GetFillColor(1.0);
					if (palette.Entries[1].R == 0)
					{
						palette.Entries[1] = GetFillColor(1.0);
					}
					else if (HasTransparency() && FilterName() == PdfNamedAction.b("", key) && !andt)
					{
						if (palette.Entries[0].R != 0 || ancz.jfx(PdfNamedAction.b("", key)))
						{
							palette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
						}
						else
						{
							palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
						}
					}
				}
				// Bitmap.Palette hands back a copy, so the edited palette must be assigned back
				// for the change to take effect.
				bitmap.Palette = palette;
			}
		}
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
		{
			Rectangle rect = new Rectangle(0, 0, (int)ImageDpi(), (int)Scale());
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte[] pixels = new byte[bitmapData.Stride * (int)Scale()];
			Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
			Color color = GetFillColor(1.0);
			for (int row = 0; row < Scale(); row++)
			{
				for (int column = 0; column < ImageDpi(); column++)
				{
					int offset = row * bitmapData.Stride + 4 * column;
					// Pixel bytes are in B, G, R, A order: a nonzero blue byte makes the pixel
					// fully transparent, and zero blue makes it the opaque fill colour; for
					// example, (0,0,0,255) becomes the fill colour at alpha 255.
					if (pixels[offset] != 0)
					{
						pixels[offset + 3] = 0;
					}
					else
					{
						pixels[offset] = color.B;
						pixels[offset + 1] = color.G;
						pixels[offset + 2] = color.R;
						pixels[offset + 3] = 255;
					}
				}
			}
			// The buffer is copied back before UnlockBits; without this the edits never reach the
			// bitmap.
			Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
			bitmap.UnlockBits(bitmapData);
		}
		else if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
		{
			// For 24-bit images, only pure white is made transparent.
			bitmap.MakeTransparent(Color.White);
		}
	}
}
