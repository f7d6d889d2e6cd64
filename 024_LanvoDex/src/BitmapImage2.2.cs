/*
 * Wraps a GDI+ bitmap and unpacks its pixels into flat arrays. The constructor first settles the
 * pixel format, redrawing unsupported formats onto a new bitmap, then sends the bitmap to an RGB
 * or an indexed extractor. Both extractors get top-down rows by saving the bitmap as BMP in memory
 * and reading past the header in GetBmpPixelData. RGB pixels land in lhi as three bytes each, with
 * alpha split into lhj; indexed pixels stay packed in lhi, with the palette in lhk. wag records
 * whether any alpha below 255 was met, and HasTransparency and IsCompressible report it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapImage2 : ImageBase
{
	private BitmapImage2()
	{
	}

	internal BitmapImage2(Bitmap bitmap)
	{
		wae = bitmap;
		// This must run before extraction, because waf is assigned only here and IsIndexed,
		// HasAlphaChannel and BitsPerComponent all read it.
		NormalizePixelFormat();
		ExtractPixelData();
	}

	private void NormalizePixelFormat()
	{
		// Any format other than these three is redrawn onto a new bitmap from BitmapFactory.ivx,
		// and waf then takes that bitmap's format.
		if (wae.PixelFormat != PixelFormat.Format32bppArgb
			&& wae.PixelFormat != PixelFormat.Format24bppRgb
			&& wae.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.ivx(wae.Width, wae.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(wae, 0, 0);
				wae = converted;
			}
		}
		waf = wae.PixelFormat;
	}

	private void ExtractPixelData()
	{
		if (!IsIndexed)
		{
			ExtractRgbData();
			return;
		}
		ExtractIndexedData();
	}

	internal static void GetBmpPixelData(Bitmap bitmap, out byte[] data, out int stride)
	{
		MemoryStream stream = new MemoryStream();
		// A BMP starts with a 14-byte file header that holds the file size at byte 2 and the pixel
		// data offset at byte 10; the info header fields after it are read and thrown away.
		bitmap.Save(stream, ImageFormat.Bmp);
		stream.Position = 0L;

		BinaryReader reader = new BinaryReader(stream);
		reader.ReadBytes(2);
		int fileSize = reader.ReadInt32();
		reader.ReadBytes(4);
		int dataOffset = reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();

		stream.Position = dataOffset;
		data = new byte[fileSize - dataOffset];
		// The stride includes BMP row padding, so a 5-pixel 24-bit row is 15 bytes padded to 16.
		stride = data.Length / bitmap.Height;

		// Bitmap rows are stored bottom-up; store them top-down.
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			stream.Read(data, row * stride, stride);
		}

		stream.Close();
		stream = null;
	}

	private void ExtractRgbData()
	{
		// lhi holds three bytes per pixel with no row padding, and lhj holds one alpha byte per
		// pixel, or nothing without an alpha channel.
		int size = wae.Width * wae.Height * 3;
		lhi = new byte[size];
		int alphaSize = HasAlphaChannel ? wae.Width * wae.Height : 0;
		lhj = new byte[alphaSize];
		lhk = new Color[0];

		byte[] data;
		int stride;
		GetBmpPixelData(wae, out data, out stride);

		int target = stride < 0 ? lhi.Length - wae.Width * 3 : 0;
		int alphaTarget = stride < 0 ? lhj.Length - wae.Width : 0;
		int source = 0;

		for (int row = 0; row < wae.Height; row++)
		{
			for (int column = 0; column < wae.Width; column++)
			{
				// BMP stores each pixel as blue, green, red, so the bytes are written back to
				// front to give RGB order.
				lhi[target + 2] = data[source++];
				lhi[target + 1] = data[source++];
				lhi[target] = data[source++];
				target += 3;

				if (wae.PixelFormat == PixelFormat.Format32bppRgb)
				{
					source++;
				}
				else if (HasAlphaChannel)
				{
					byte alpha = data[source++];
					if (alpha < 255)
						wag = true;
					lhj[alphaTarget++] = alpha;
				}
			}

			// Jumping to the next row start skips the padding, so in the 5-pixel 24-bit case the
			// 16th byte is passed over.
			if (stride < 0)
				source -= wae.Width * 3 * 2;
			else
				source = (row + 1) * stride;
		}
	}

	private void ExtractIndexedData()
	{
		// This is packed index bytes per row, rounded up: 10 pixels at 4 bits give ceil(40/8) = 5
		// bytes.
		int rowBytes = (int)Math.Ceiling((double)((float)wae.Width * (float)BitsPerComponent / 8f));
		lhi = new byte[rowBytes * wae.Height];
		int alphaSize = HasAlphaChannel ? wae.Width * wae.Height : 0;
		lhj = new byte[alphaSize];
		lhk = wae.Palette.Entries;

		int target = 0;
		int source = 0;
		byte[] data;
		int stride;
		GetBmpPixelData(wae, out data, out stride);
		// The BMP row slack past the packed bytes is skipped after each row.
		int padding = stride - rowBytes;

		if (HasAlphaChannel)
		{
			int alphaTarget = 0;
			// The mask keeps one index, which is 15 for 4 bits; the indexes picked from each byte
			// are looked up in the palette and their alpha stored in lhj.
			int mask = (1 << BitsPerComponent) - 1;
			for (int row = 0; row < wae.Height; row++)
			{
				for (int i = 0; i < rowBytes; i++)
				{
					lhi[target] = data[source++];
					for (int shift = 8 - BitsPerComponent; shift > 0; shift -= BitsPerComponent)
					{
						Color color = lhk[lhi[target] >> shift & mask];
						lhj[alphaTarget++] = color.A;
						if (color.A < 255)
							wag = true;
					}
					target++;
				}
				source += padding;
			}
			return;
		}

		for (int row = 0; row < wae.Height; row++)
		{
			for (int i = 0; i < rowBytes; i++)
			{
				lhi[target++] = data[source++];
			}
			source += padding;
		}
	}

	internal override System.Drawing.Image Image
	{
		get { return wae; }
	}

	internal override int Width
	{
		get { return wae.Width; }
	}

	internal override int Height
	{
		get { return wae.Height; }
	}

	/// <summary>
	/// An unlisted format throws, so waf must hold one of these formats.
	/// </summary>
	internal override int BitsPerComponent
	{
		get
		{
			switch (waf)
			{
				case PixelFormat.Format1bppIndexed:
					return 1;
				case PixelFormat.Format4bppIndexed:
					return 4;
				case PixelFormat.Format8bppIndexed:
				case PixelFormat.Format24bppRgb:
				case PixelFormat.Format32bppRgb:
				case PixelFormat.Format32bppArgb:
				case PixelFormat.Format32bppPArgb:
					return 8;
				case PixelFormat.Format48bppRgb:
				case PixelFormat.Format64bppArgb:
				case PixelFormat.Format64bppPArgb:
					return 16;
				default:
					throw new Exception(PdfNamedAction.b("", 7));
			}
		}
	}

	internal override ImageCodec Codec
	{
		get
		{
			if (!IsIndexed)
				return ImageCodec.aahk();
			return ImageCodec.aahm();
		}
	}

	internal override bool HasTransparency
	{
		get { return wag; }
	}

	internal override bool IsCompressible
	{
		get
		{
			// Only images under 4096 bytes with no transparency seen qualify; a 32×32 image at 32
			// bits is exactly 4096 bytes and returns false.
			if (ByteSize < 4096)
				return !wag;
			return false;
		}
	}

	internal bool HasAlphaChannel
	{
		get
		{
			if (System.Drawing.Image.IsAlphaPixelFormat(waf))
				return true;
			if (!IsIndexed)
				return false;
			// An indexed bitmap counts as having alpha when palette flag bit 1 is set, which GDI+
			// uses to mark a palette with alpha.
			return (wae.Palette.Flags & 1) == 1;
		}
	}

	internal bool IsIndexed
	{
		get { return (waf & PixelFormat.Indexed) == PixelFormat.Indexed; }
	}

	internal int ByteSize
	{
		// For example, 100×10 at 24 bits gives 100*10*24/8 = 3000 bytes.
		get { return wae.Width * wae.Height * System.Drawing.Image.GetPixelFormatSize(waf) / 8; }
	}
}
