/*
 * Turns an image stream described by pageDictionary and related properties into a System.Drawing
 * Image by trying decoders in turn and returning the first result that is not null. DecodeImage2
 * first tries an indexed bitmap, then DecodeImage, then a raw or GDI+ decode. It then applies any
 * mask held in the colour space and, under some name and filter checks, falls back to
 * Jbig2Image.Decode or to DecodeRawPixels. DecodeRawPixels builds pixels byte by byte, choosing
 * the component count from the stream length.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System;
using System.IO;

internal partial class ImageDecoder
{
	private Image DecodeImage2(Stream stream)
	{
		int key = 3;
		Image image = null;
		// A single component with no colour space, or transparency, goes to CreateIndexedBitmap on
		// the whole stream; a null result falls through to the other decoders.
		if ((ComponentCount == 1 && ColorSpace == null) || HasTransparency)
		{
			byte[] data = new byte[stream.Length];
			stream.Read(data, 0, data.Length);
			Image indexedImage = CreateIndexedBitmap(pageDictionary, (int)ReadEncodeValue(), (int)ReadDecodeValue(), data);
			if (indexedImage != null)
			{
				return indexedImage;
			}
		}
		// Reading the data above moved the stream to its end, so it is rewound before DecodeImage
		// reads it again.
		stream.Position = 0L;
		image = DecodeImage(stream);
		if (image != null)
		{
			return image;
		}
		try
		{
			// A four-component image whose ResourceName contains the decrypted name is decoded by
			// RawImageDecoder; anything else goes to GDI+ with validation.
			if (ComponentCount == 4 && ResourceName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) >= 0)
			{
				RawImageDecoder rawDecoder = new RawImageDecoder(stream, (int)ReadEncodeValue(), (int)ReadDecodeValue());
				image = rawDecoder.DecodeImage();
			}
			else
			{
				image = Image.FromStream(stream, true);
			}
			if (image != null)
			{
				double bytesPerPixel = GetBytesPerPixel(image.PixelFormat);
				// Large images are shrunk: an 8000 by 8000 image at 4 bytes per pixel estimates
				// 256,000,000 bytes, above the 52,428,800 limit, so it is replaced by a thumbnail
				// scaled by GetDownscaleFactor.
				if (image.Width * image.Height * bytesPerPixel > 52428800.0)
				{
					double factor = GetDownscaleFactor(image, bytesPerPixel);
					image = image.GetThumbnailImage((int)(image.Width * factor), (int)(image.Height * factor), null, IntPtr.Zero);
				}
			}
			// A colour space that is a ContentStream is read as a mask through its own
			// ImageDecoder, and the masked image is returned from this block.
			if (get_ColorSpace() != null && get_ColorSpace() is ContentStream)
			{
				ImageDecoder maskDecoder = new ImageDecoder(baseColor, get_ColorSpace());
				string[] filters = maskDecoder.Filters;
				if (filters.Length == 1 && filters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) >= 0)
				{
					// If the mask's Gamma and Scale differ from the image size, the mask is
					// decoded straight to the image's width and height so ApplyMask gets matching
					// sizes.
					if (image.Width != maskDecoder.Gamma || image.Height != maskDecoder.Scale)
					{
						return ImageHelper.ApplyMask(image as Bitmap, maskDecoder.DecodeImage(CreateColorSpace(ResourceName), maskDecoder.GetDecodedStream(), image.Width, image.Height, true));
					}
					return ImageHelper.ApplyMask(image as Bitmap, maskDecoder.DecodeMonochromeImage(maskDecoder.GetDecodedStream(), true));
				}
				if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
				{
					Image maskImage = maskDecoder.RenderImage();
					if (maskImage != null)
					{
						Bitmap bitmap = new Bitmap(image.Width, image.Height);
						Graphics graphics = Graphics.FromImage(bitmap);
						try
						{
							// The image and then the rendered mask are both stretched over the
							// same full rectangle, so the mask is drawn on top at the image's size
							// whatever its own size.
							graphics.DrawImage(image, new Rectangle(new Point(0, 0), image.Size), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
							graphics.DrawImage(maskImage, new Rectangle(new Point(0, 0), image.Size), new Rectangle(0, 0, maskImage.Width, maskImage.Height), GraphicsUnit.Pixel);
						}
						finally
						{
							if (graphics != null)
							{
								graphics.Dispose();
							}
						}
						ColorPalette palette = bitmap.Palette;
						// A new Bitmap created with only a size has an empty palette, so this
						// usually makes white pixels transparent whenever the source is a Bitmap.
						if (palette != null && palette.Entries.Length == 0 && image is Bitmap)
						{
							bitmap.MakeTransparent(Color.White);
						}
						return bitmap;
					}
				}
				return ImageHelper.ApplyMask(image as Bitmap, maskDecoder.ReadPixels(maskDecoder.GetDecodedStream(), true));
			}
			if (ComponentCount == 1 && pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) && image is Bitmap)
			{
				PdfArray decodeArray = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfArray;
				// When the first array entry's status is 1, the two palette entries are set to
				// white then black. Image.Palette returns a copy, so the edited palette must be
				// assigned back.
				if (decodeArray != null && decodeArray.Count > 0 && (decodeArray.GetItem(0) as PdfNumber).GetStatus() == 1)
				{
					ColorPalette palette = image.Palette;
					palette.Entries[0] = Color.White;
					palette.Entries[1] = Color.Black;
					image.Palette = palette;
				}
			}
		}
		catch (Exception)
		{
		}
		if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && image == null)
		{
			string filter = Filter;
			if (filter != null)
			{
				if (filter == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
				{
					stream.Position = 0L;
					image = ImageHelper.LoadImage(ReadPixels(stream, false).ToStream());
				}
				else if (filter == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
				{
					// This branch decodes the raw image bytes with Jbig2Image.Decode, optionally
					// using a globals buffer taken from the decode parameters.
					MemoryStream imageStream = get_ImageStream();
					byte[] jbig2Globals = null;
					MemoryStream globals = new MemoryStream();
					byte[] pixels = null;
					if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
					{
						PdfDictionary decodeParms = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfDictionary;
						if (decodeParms != null)
						{
							if (decodeParms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
							{
								globals = ((decodeParms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Resolve() as ContentStream).GetBuffer();
							}
						}
						else
						{
							// Here the parameters entry is an array, and only its first dictionary
							// is consulted.
							string globalsFilter = "";
							PdfArray decodeParmsArray = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfArray;
							decodeParms = decodeParmsArray.GetItem(0) as PdfDictionary;
							if (decodeParms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
							{
								PdfDictionary globalsDictionary = (decodeParms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Resolve() as PdfDictionary;
								if (globalsDictionary != null && globalsDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
								{
									globalsFilter = (globalsDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfName).GetValue().ToString();
								}
								globals = ((decodeParms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Resolve() as ContentStream).GetBuffer();
								if (globalsFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
								{
									// The two bytes skipped are the zlib header, which
									// DeflateStream does not accept; the rest is inflated in
									// 4096-byte chunks.
									globals.Position = 0L;
									globals.ReadByte();
									globals.ReadByte();
									DeflateStream deflateStream = new DeflateStream(globals, CompressionMode.Decompress, true);
									byte[] buffer = new byte[4096];
									MemoryStream inflated = new MemoryStream();
									int read;
									while ((read = deflateStream.Read(buffer, 0, 4096)) > 0)
									{
										inflated.Write(buffer, 0, read);
									}
									globals = inflated;
								}
							}
						}
						if (globals.Length > 0L)
						{
							// Setting Capacity to Length makes GetBuffer return exactly the data
							// bytes, with no unused tail.
							globals.Capacity = (int)globals.Length;
							jbig2Globals = globals.GetBuffer();
						}
					}
					pixels = LanvoDex.General.Render.Decode.Jbig2Image.Decode(imageStream.ToArray(), jbig2Globals);
					Bitmap bitmap = new Bitmap((int)Gamma, (int)Scale, PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Gamma, (int)Scale), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					int bytesPerPixel = bitsPerPixel / 8;
					// For a 1-bit format bytesPerPixel is 0, so each row takes Gamma/8 bytes
					// rounded up. For Gamma = 100 this gives 12 bytes with 4 bits left over, so 13
					// bytes.
					int rowLength = bytesPerPixel * (int)Gamma;
					if (bytesPerPixel == 0)
					{
						rowLength = (int)Gamma * bitsPerPixel / 8;
						if ((int)Gamma * bitsPerPixel % 8 != 0)
						{
							rowLength++;
						}
					}
					else if (bytesPerPixel == 1)
					{
						rowLength = bitmap.Width;
					}
					int offset = 0;
					long address = bitmapData.Scan0.ToInt64();
					// Source rows advance by rowLength while bitmap rows advance by the padded
					// stride. For example, 13 source bytes go into a 16-byte stride, copying at
					// most the smaller of the two.
					int rowCopyLength = Math.Min(rowLength, bitmapData.Stride);
					for (int row = 0; row < Scale; row++)
					{
						// Copying stops early once pixels is null or too short for another full
						// row, leaving the remaining rows as they were.
						if (pixels == null || rowCopyLength < 0 || offset < 0 || offset > pixels.Length - rowCopyLength)
						{
							break;
						}
						Marshal.Copy(pixels, offset, new IntPtr(address), rowCopyLength);
						offset += rowLength;
						address += bitmapData.Stride;
					}
					bitmap.UnlockBits(bitmapData);
					MemoryStream jpegStream = new MemoryStream();
					// The decoded bitmap is saved as JPEG into ImageStream, not into image, so
					// image is still null after this branch.
					bitmap.Save(jpegStream, ImageFormat.Jpeg);
					jpegStream.Position = 0L;
					ImageStream = jpegStream;
					ImageStream.Position = 0L;
				}
			}
			if (image != null)
			{
				return image;
			}
		}
		if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && image == null)
		{
			string filter = Filter;
			if (filter != null && (filter == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) || filter == ""))
			{
				image = DecodeRawPixels(stream);
			}
		}
		return image;
	}

	/// <summary>
	/// Gamma and Scale are used as width and height. The byte count picks 1 component when it
	/// equals width times height, 4 when it is four times that, and 3 otherwise. For a 10 by 10
	/// image, 100 bytes gives 1, 400 gives 4 and 300 gives 3. Each pixel is then turned into ARGB,
	/// taking alpha from a mask when the colour space supplies one and from ImageHelper.GetAlpha
	/// otherwise.
	/// </summary>
	private Image DecodeRawPixels(Stream stream)
	{
		int key = 15;
		BitmapCanvas mask = null;
		int width = (int)Gamma;
		int height = (int)Scale;
		byte[] decode = null;
		int components = 3;
		if (stream.Length == width * height)
		{
			components = 1;
		}
		if (stream.Length == width * height * 4)
		{
			components = (int)(stream.Length / (width * height));
		}
		byte[] data = new byte[stream.Length];
		stream.Read(data, 0, data.Length);
		// A six-entry colour space array is copied into decode as bytes, one per entry, for
		// GetAlpha.
		if (get_ColorSpace() != null && get_ColorSpace() is PdfArray && (get_ColorSpace() as PdfArray).Count == 6)
		{
			PdfArray colorSpace = get_ColorSpace() as PdfArray;
			decode = new byte[6];
			for (int i = 0; i < 6; i++)
			{
				decode[i] = (byte)(colorSpace.GetItem(i) as PdfNumber).GetStatus();
			}
		}
		if (get_ColorSpace() != null && get_ColorSpace() is ContentStream)
		{
			ImageDecoder maskDecoder = new ImageDecoder(baseColor, get_ColorSpace());
			string[] filters = maskDecoder.Filters;
			if (filters.Length == 1 && filters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) >= 0)
			{
				mask = maskDecoder.DecodeMonochromeImage(maskDecoder.GetDecodedStream(), true);
			}
			else
			{
				mask = maskDecoder.ReadPixels(maskDecoder.GetDecodedStream(), true);
			}
		}
		BitmapCanvas result = new BitmapCanvas(width, height);
		uint alphaMask = 4278190080u;
		int index = 0;
		byte red = 0;
		byte green = 0;
		byte blue = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				if (components == 1)
				{
					red = data[index];
					green = red;
					blue = red;
				}
				else
				{
					red = data[index];
					green = data[index + 1];
					blue = data[index + 2];
				}
				if (mask != null)
				{
					int color = Color.FromArgb(255, red, green, blue).ToArgb();
					int maskColor = mask.GetPixel(x, y).ToArgb();
					// The mask's top byte is kept as alpha, and the low 24 bits come from the
					// colour. A mask pixel of 0x80FFFFFF with a colour of 0xFF102030 gives
					// 0x80102030.
					long argb = (uint)maskColor & -16777216L | (uint)(color & (int)~alphaMask);
					result.SetPixel(x, y, Color.FromArgb((int)argb));
				}
				else
				{
					byte alpha = ImageHelper.GetAlpha(red, green, blue, decode);
					if (components == 4)
					{
						if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
						{
							byte black = data[index + 3];
							// Each channel is 255 minus its component minus the fourth byte,
							// clamped at 0. For example, 100 and 200 give -45, which becomes 0.
							result.SetPixel(x, y, Color.FromArgb(alpha, Math.Max(255 - red - black, 0), Math.Max(255 - green - black, 0), Math.Max(255 - blue - black, 0)));
						}
						else
						{
							// Other four-component data only inverts the first three bytes; the
							// fourth byte is skipped by the index step.
							result.SetPixel(x, y, Color.FromArgb(alpha, 255 - red, 255 - green, 255 - blue));
						}
					}
					else if (components == 1)
					{
						result.SetPixel(x, y, Color.FromArgb(alpha, 255 - red, 255 - green, 255 - blue));
					}
					else
					{
						result.SetPixel(x, y, Color.FromArgb(alpha, red, green, blue));
					}
				}
				index += components;
			}
		}
		// The Image is built from the canvas stream before the canvas is released.
		Image image = Image.FromStream(result.ToStream());
		result.Release();
		return image;
	}
}
