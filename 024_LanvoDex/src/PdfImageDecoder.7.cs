/*
 * Turns a PDF image stream into a System.Drawing Image by trying several decoders in turn and
 * returning the first one that produces a result. A resource-driven decoder is tried first, then a
 * generic loader, then format-specific readers inside a guarded block. That block can also shrink
 * oversized images, apply a soft mask or swap a 1-bit palette. Because each attempt consumes the
 * stream, its position is reset to zero before any later attempt reads it again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

internal partial class PdfImageDecoder
{
	private Image DecodeImage(Stream A_0)
	{
		Image image = null;
		// The resource-driven decoder is tried only for 1-bit images without a soft mask, or for
		// images that report being encoded.
		if ((GetBitsPerComponent() == 1 && GetSoftMask() == null) || IsEncoded())
		{
			byte[] data = new byte[A_0.Length];
			A_0.Read(data, 0, data.Length);
			// A null result is not final: control falls through to the generic loader below.
			Image decoded = DecodeFromResources(resources, (int)GetWidth(), (int)GetHeight(), data);
			if (decoded != null)
			{
				return decoded;
			}
		}

		// The read above left the stream at its end, so it is rewound before LoadImage reads it
		// again.
		A_0.Position = 0L;
		image = LoadImage(A_0);
		if (image != null)
		{
			return image;
		}

		// An exception anywhere in this block is swallowed, and image keeps whatever was assigned
		// before the throw, so the fallbacks below can still run.
		try
		{
			if (GetBitsPerComponent() == 4 && GetColorSpaceName().IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13)) >= 0)
			{
				// The tile reader takes the stream together with the component count and a numeric
				// entry read from the image dictionary.
				ImageTileReader tileReader = new ImageTileReader(A_0, (int)GetColorComponents(), (int)ReadNumberEntry());
				image = tileReader.ReadImage();
			}
			else if (GetFilters().Length > 0)
			{
				// Only the last filter in the chain decides whether GDI+ may parse the stream
				// directly; names starting with either of the two prefixes skip that path.
				string lastFilter = GetFilters()[GetFilters().Length - 1];
				if (!lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("..ॻ㜷ᤋ", 13)) && !lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("..ॻ㜷ᤌ", 13)))
				{
					image = Image.FromStream(A_0, true);
				}
			}

			// Images are downscaled unless the quality mode is HighQuality.
			if (GetQualityMode() != LanvoDex.General.Render.ImageQualityMode.HighQuality && image != null)
			{
				double bytesPerPixel = GetBytesPerPixel(image.PixelFormat);
				// The limit is 50 × 1024 × 1024 bytes. For example, 5000 × 4000 pixels at 3 bytes
				// each is 60,000,000 bytes, which exceeds it, so the image is scaled.
				if (image.Width * image.Height * bytesPerPixel > 52428800.0)
				{
					double scale = GetFitScale(image, bytesPerPixel);
					// The scaled sizes are truncated to int, so they can be a pixel smaller than
					// the exact product.
					image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
				}
			}

			if (GetSoftMask() is PdfStream)
			{
				// The mask gets its own decoder on the mask stream, while the matte bytes come
				// from an entry in the mask dictionary.
				PdfImageDecoder maskDecoder = new PdfImageDecoder(colorSource, GetSoftMask());
				byte[] matte = BitmapFactory.ReadBytes((GetSoftMask() as PdfStream).GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("...ࠗ徚", 13)));
				string[] maskFilters = maskDecoder.GetFilters();
				if (maskFilters.Length == 1 && maskFilters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13)) >= 0)
				{
					// When the mask's size differs from the image's, the mask pixels are read at
					// the image's width and height so the two can be combined pixel for pixel.
					if (image.Width != maskDecoder.GetWidth() || image.Height != maskDecoder.GetHeight())
					{
						return BitmapFactory.ApplyMask(image as Bitmap, maskDecoder.ReadBitmapPixels(LoadColorSpace(GetColorSpaceName()), maskDecoder.GetStream(), image.Width, image.Height, true), matte);
					}
					return BitmapFactory.ApplyMask(image as Bitmap, maskDecoder.DecodeGrayscaleBitmap(maskDecoder.GetStream(), true), matte);
				}
				return BitmapFactory.ApplyMask(image as Bitmap, maskDecoder.DecodeImageData(maskDecoder.GetStream(), true), matte);
			}

			// This applies only to non-mask 1-bit bitmaps whose resources contain the decode
			// entry.
			if (GetBitsPerComponent() == 1 && resources.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("^^\udad8", 13)) && image is Bitmap && !isMask)
			{
				PdfArray decode = resources.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("^^\udad8", 13)) as PdfArray;
				// When the first decode value is 1, palette entry 0 becomes white and entry 1
				// black, inverting how bit values are drawn.
				if (decode != null && decode.GetCount() > 0 && (decode.GetItem(0) as PdfNumber).GetIntValue() == 1)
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

		// This stage runs only when nothing has been decoded yet.
		if (GetColorSpaceName() == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13) && image == null)
		{
			string filterName = GetFilterName();
			if (filterName != null)
			{
				if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13))
				{
					A_0.Position = 0L;
					image = BitmapFactory.CreateBitmap((Stream)DecodePredictedImage(A_0).ToStream());
				}
				else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13) || filterName == "")
				{
					A_0.Position = 0L;
					image = BitmapFactory.CreateBitmap((Stream)DecodeImageData(A_0, false).ToStream());
				}
				else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13))
				{
					// This branch never assigns image. It decodes the JBIG2 data into a 1-bit
					// bitmap and stores that bitmap as JPEG in the data stream.
					MemoryStream dataStream = GetDataStream();
					Jbig2Decoder decoder = new Jbig2Decoder();
					MemoryStream globals = new MemoryStream();
					if (resources.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("```\udada", 13)))
					{
						// The decode parameters may be a single dictionary or an array whose first
						// element is a dictionary holding the globals reference.
						PdfDictionary decodeParams = resources.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("```\udada", 13)) as PdfDictionary;
						if (decodeParams != null)
						{
							if (decodeParams.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("..⏈孢", 13)))
							{
								globals = ((decodeParams.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("..⏈孢", 13)) as PdfReference).GetObject() as PdfStream).GetContentStream();
							}
						}
						else
						{
							string globalsFilter = "";
							PdfArray decodeParamsArray = resources.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("^\udad9", 13)) as PdfArray;
							decodeParams = decodeParamsArray.GetItem(0) as PdfDictionary;
							if (decodeParams.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("..⏈孢", 13)))
							{
								PdfDictionary globalsDictionary = (decodeParams.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("..⏈孢", 13)) as PdfReference).GetObject() as PdfDictionary;
								if (globalsDictionary != null && globalsDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("^^\udadc", 13)))
								{
									globalsFilter = (globalsDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("^^\udadc", 13)) as PdfName).GetValue().ToString();
								}
								globals = ((decodeParams.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("..⏈孢", 13)) as PdfReference).GetObject() as PdfStream).GetContentStream();
								if (globalsFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13))
								{
									// The two skipped bytes are the zlib header, which
									// DeflateStream does not accept because it reads only raw
									// deflate data.
									globals.Position = 0L;
									globals.ReadByte();
									globals.ReadByte();
									DeflateStream inflater = new DeflateStream(globals, CompressionMode.Decompress, true);
									byte[] buffer = new byte[4096];
									MemoryStream inflated = new MemoryStream();
									int count;
									while ((count = inflater.Read(buffer, 0, 4096)) > 0)
									{
										inflated.Write(buffer, 0, count);
									}
									globals = inflated;
								}
							}
						}
						if (globals.Length > 0L)
						{
							// Capacity is trimmed to Length so that GetBuffer returns exactly the
							// data bytes with no unused tail.
							globals.Capacity = (int)globals.Length;
							decoder.SetGlobalData(globals.GetBuffer());
						}
					}

					decoder.Decode(dataStream.GetBuffer());
					BufferFrame page = decoder.GetPage(0);
					byte[] pixels = page.GetData(true);
					Bitmap bitmap = new Bitmap((int)GetWidth(), (int)GetHeight(), PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					// For Format1bppIndexed this is 1 bit, so bytesPerPixel is 0 and the
					// packed-row branch runs. For example, a width of 100 gives 12 bytes plus 1
					// for the 4 leftover bits, so 13 bytes per row.
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					int bytesPerPixel = bitsPerPixel / 8;
					int rowLength = bytesPerPixel * (int)GetWidth();
					if (bytesPerPixel == 3)
					{
						rowLength = bytesPerPixel * (int)GetWidth();
					}
					else if (bytesPerPixel == 0)
					{
						rowLength = (int)GetWidth() * bitsPerPixel / 8;
						if ((int)GetWidth() * bitsPerPixel % 8 != 0)
						{
							rowLength++;
						}
					}
					else if (bytesPerPixel == 1)
					{
						rowLength = bitmap.Width;
					}

					int offset = 0;
					long scanLine = bitmapData.Scan0.ToInt64();
					// Rows are copied one at a time because Stride is padded to a multiple of 4
					// bytes, for example 16 for 13-byte rows, while the source rows are tightly
					// packed.
					for (int row = 0; row < GetHeight(); row++)
					{
						Marshal.Copy(pixels, offset, new IntPtr(scanLine), rowLength);
						offset += rowLength;
						scanLine += bitmapData.Stride;
					}
					bitmap.UnlockBits(bitmapData);
					MemoryStream jpegStream = new MemoryStream();
					bitmap.Save(jpegStream, ImageFormat.Jpeg);
					jpegStream.Position = 0L;
					SetDataStream(jpegStream);
					GetDataStream().Position = 0L;
				}
			}

			// When more than one filter is present and the last one matches, the stream is decoded
			// generically.
			if (image == null && filterNames.Length > 1 && filterNames[filterNames.Length - 1] == LanvoDex.Actions.PdfNamedAction.DecryptString("..ࠇᤆ", 13))
			{
				A_0.Position = 0L;
				image = BitmapFactory.CreateBitmap((Stream)DecodeImageData(A_0, false).ToStream());
			}

			// 2-bit images are passed to the resource-driven decoder again, this time with freshly
			// read data.
			if (GetBitsPerComponent() == 2 && GetColorSpaceName() == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13))
			{
				string nextFilter = GetFilterName();
				if (nextFilter != null && (nextFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13) || nextFilter == ""))
				{
					A_0.Position = 0L;
					byte[] data = new byte[A_0.Length];
					A_0.Read(data, 0, data.Length);
					image = DecodeFromResources(resources, (int)GetWidth(), (int)GetHeight(), data);
				}
			}

			if (image != null)
			{
				return image;
			}
		}

		// As a last resort, the raw stream is decoded.
		if (GetColorSpaceName() == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13) && image == null)
		{
			string fallbackFilter = GetFilterName();
			if (fallbackFilter != null && (fallbackFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("’\uedda", 13) || fallbackFilter == ""))
			{
				image = DecodeRawImage(A_0);
			}
		}
		// The result can still be null if every attempt failed.
		return image;
	}
}
