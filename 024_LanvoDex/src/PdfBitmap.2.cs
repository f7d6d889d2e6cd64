/*
 * Wraps a picture as ImageData holding encoded bytes, an origin of (0,0) and a size, and hands
 * that object out through Data. It takes ready ImageData as is, decodes a stream and re-encodes it
 * as BMP, or encodes a Bitmap as PNG when it has an alpha channel and as JPEG otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class PdfBitmap : ImageBase, IImage
{
		public PdfBitmap(ImageData sourceImage)
		{
			if (sourceImage == null)
			{
				throw new ArgumentNullException("sourceImage");
			}
			image = sourceImage;
		}

		public PdfBitmap(Stream imageStream)
		{
			if (imageStream == null)
			{
				throw new ArgumentNullException("imageStream");
			}
			// The stream is decoded and at once saved again as BMP, so the stored bytes are BMP
			// whatever format the stream held, and the size comes from the decoded pixel
			// dimensions.
			Bitmap bitmap = LoadBitmap(imageStream);
			byte[] imgData;
			using (MemoryStream bmpStream = new MemoryStream())
			{
				bitmap.Save(bmpStream, ImageFormat.Bmp);
				imgData = bmpStream.ToArray();
			}
			ImageData pdfImage = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), imgData);
			image = pdfImage;
		}

		public PdfBitmap(Bitmap bitMap)
			: this(bitMap, null, isUseSMask: false)
		{
		}

		public PdfBitmap(Bitmap bitMap, IColorSpace textColor, bool isUseSMask)
			: base(bitMap, textColor, isUseSMask)
		{
			byte[] imgData;
			// PNG keeps transparency and JPEG has none, so the result is PNG only when the
			// bitmap's flags report alpha.
			if ((bitMap.Flags & (int)ImageFlags.HasAlpha) > 0)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					bitMap.Save(stream, ImageFormat.Png);
					// ToArray still returns the buffer after a MemoryStream is closed, so closing
					// first loses nothing.
					stream.Close();
					imgData = stream.ToArray();
				}
			}
			else
			{
				using (MemoryStream stream = new MemoryStream())
				{
					bitMap.Save(stream, ImageFormat.Jpeg);
					stream.Close();
					imgData = stream.ToArray();
				}
			}
			ImageData pdfImage = new ImageData(new PointF(0f, 0f), new SizeF(Width, Height), imgData);
			image = pdfImage;
		}

		public static Bitmap LoadBitmap(Stream stream)
		{
			return new Bitmap(stream);
		}

		public override object Data
		{
			get
			{
				return image;
			}
		}
}
