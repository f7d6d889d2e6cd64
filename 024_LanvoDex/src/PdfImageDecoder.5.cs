/*
 * Runs a byte buffer through a chain of decoding steps and returns the result as a rewound stream.
 * The bytes from ᜐ() are copied into a MemoryStream, then each non-empty string in ᜑ() is compared
 * in order against encoded names, and a match replaces the current stream with the output of the
 * matching decoder, so each step reads what the previous step produced. The branches read the
 * resources dictionary, ᜅ(), vic() and ᜍ(), and some set the vhs or hasTransparency fields. Small
 * helpers below invert colour triples and read single numeric entries from resources.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;

internal partial class PdfImageDecoder
{
	public System.IO.Stream GetDecodedStream()
	{
		// array keeps the original input bytes; DecodeImageData further down receives this array,
		// which only the Ascii85Filter branch refreshes with a later step's output.
		string text = "";
		byte[] array = new byte[ᜐ().Length];
		array = ᜐ().ToArray();
		System.IO.MemoryStream stream = new System.IO.MemoryStream(array);
		int index = 0;

		// When ᜑ() is null or empty, no step runs and the original bytes come back unchanged.
		if (ᜑ() != null && ᜑ().Length > 0)
		{
			while (index < ᜑ().Length)
			{
				// Rewinding here lets every branch read the current stream from its start,
				// whatever the previous step left its position at.
				stream.Position = 0L;
				text = ᜑ()[index];

				// A null or empty entry is skipped, but index still advances so the loop ends.
				if (string.IsNullOrEmpty(text))
				{
					index++;
					continue;
				}

				if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					// This path runs only when both dimensions are below 10000 and ᜍ() matches one
					// of three names.
					if ((ᜍ() == PdfNamedAction.b ("", 18) || ᜍ() == PdfNamedAction.b ("", 18) || ᜍ() == PdfNamedAction.b ("", 18))
						&& ᜅ() < 10000f && vic() < 10000f)
					{
						JpegImage jpeg = new JpegImage(stream);
						MemoryStream memoryStream = new MemoryStream();
						if (resources.ᜆ(PdfNamedAction.b ("", 18)))
						{
							PdfArray decode = resources.ᜈ(PdfNamedAction.b ("", 18)) as PdfArray;
							if (decode != null)
							{
								int[] values = decode.ᜂ();
								int count = decode.ᜊ();
								int[] buffer = new int[count];
								bool custom = false;
								// With vid() = 8, maxValue is 255. A pair [0, 1] gives 256 and 0,
								// the identity case, so custom stays false; a pair [1, 0] gives
								// -256 and 255, which sets custom and hands the buffer to the
								// JpegImage.
								int maxValue = (1 << vid()) - 1;
								for (int o = 0; o < count; o += 2)
								{
									buffer[o] = (values[o + 1] - values[o]) * 256;
									buffer[o + 1] = values[o] * maxValue;
									if (buffer[o] != 256 || buffer[o + 1] != 0)
									{
										custom = true;
									}
								}
								if (custom)
								{
									jpeg.Buffer = buffer;
								}
							}
						}
						// The decoded bytes go into a new stream, which is rewound and becomes the
						// input of the next step.
						jpeg.SaveRawData(memoryStream);
						memoryStream.Position = 0L;
						stream = memoryStream;
					}
					else if (ᜍ() == PdfNamedAction.b ("", 18)
						|| (ᜍ() == PdfNamedAction.b ("", 18) && ᜅ() < 10000f && vic() < 10000f))
					{
						// Width and height are truncated to int before use.
						stream = DecodeImageData(GetColorSpace(ᜍ()), (int)ᜅ(), (int)vic(), array);
					}
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					try
					{
						vhs = true;
						int predictor = 1;
						int colors = 1;
						int columns = 1;
						int bitsPerComponent = 8;
						stream.Position = 0L;
						IStatusHolder value = null;

						if (resources.ᜆ(PdfNamedAction.b ("", 18)))
						{
							// This value is kept only if the parameter entry checked next is
							// absent, because reading that entry resets the bit depth to 8 before
							// the parameters may override it.
							bitsPerComponent = (resources.ᜈ(PdfNamedAction.b ("", 18)) as NumericPrimitive).IntValue;
						}
						if (resources.ᜆ(PdfNamedAction.b ("", 18)))
						{
							bitsPerComponent = 8;
							value = resources.ᜈ(PdfNamedAction.b ("", 18));
							// A reference that resolves to a dictionary is replaced by that
							// dictionary before the type checks below.
							if (value is PdfReference && (value as PdfReference).ᜅ() is PdfDictionary)
							{
								value = (value as PdfReference).ᜅ() as PdfDictionary;
							}

							PdfDictionary parameters = null;
							if (value is PdfString)
							{
								parameters = CCITTFaxDecode.ParseDictionary(value as PdfString);
							}
							else if (value is PdfArray)
							{
								PdfArray parameterArray = value as PdfArray;
								// When the parameters come as an array, the last element that is
								// or resolves to a dictionary wins.
								for (int x = 0; x < parameterArray.ᜊ(); x++)
								{
									if (parameterArray.ᜂ(x) is PdfDictionary)
									{
										parameters = parameterArray.ᜂ(x) as PdfDictionary;
									}
									else if (parameterArray.ᜂ(x) is PdfReference)
									{
										parameters = (parameterArray.ᜂ(x) as PdfReference).ᜅ() as PdfDictionary;
									}
								}
							}
							else
							{
								parameters = value as PdfDictionary;
							}

							if (parameters != null)
							{
								if (parameters.ᜆ(PdfNamedAction.b ("", 18)))
								{
									predictor = (parameters.ᜈ(PdfNamedAction.b ("", 18)) as NumericPrimitive).IntValue;
								}
								if (parameters.ᜆ(PdfNamedAction.b ("", 18)))
								{
									colors = (parameters.ᜈ(PdfNamedAction.b ("", 18)) as NumericPrimitive).IntValue;
								}
								if (parameters.ᜆ(PdfNamedAction.b ("", 18)))
								{
									columns = (parameters.ᜈ(PdfNamedAction.b ("", 18)) as NumericPrimitive).IntValue;
								}
								if (parameters.ᜆ(PdfNamedAction.b ("", 18)))
								{
									bitsPerComponent = (parameters.ᜈ(PdfNamedAction.b ("", 18)) as NumericPrimitive).IntValue;
								}
							}
						}

						// Defaults of predictor 1, one colour, one column and 8 bits apply to any
						// key the parameters lack.
						CcittFaxStream decoder = new CcittFaxStream(stream, predictor, colors, columns, bitsPerComponent);
						decoder.ᜆ();
						// The decoder is set to return the bytes decoded successfully so far, and
						// its output is copied out in 4096-byte chunks until Read returns 0.
						decoder.ᜀ(CcittFaxStream.ErrorBehaviorEnum.ReturnSuccessBytes);
						MemoryStream memoryStream = new MemoryStream();
						byte[] buffer = new byte[4096];
						int length = 0;
						while ((length = decoder.Read(buffer, 0, 4096)) > 0)
						{
							memoryStream.Write(buffer, 0, length);
						}
						memoryStream.Position = 0L;
						// stream is replaced only after the whole copy succeeds, so an exception
						// caught below leaves the previous step's output as the input for the next
						// entry.
						stream = memoryStream;
					}
					catch
					{
					}
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					hasTransparency = true;
					stream.Position = 0L;
					// MemoryStream.ToArray copies the whole content regardless of Position.
					byte[] data = stream.ToArray();
					byte[] decoded = CCITTFaxDecode.DecodeFax(resources, data);
					MemoryStream memoryStream = new MemoryStream(decoded);
					memoryStream.Position = 0L;
					stream = memoryStream;
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					stream.Position = 0L;
					// A null status holder is passed to the decoder.
					byte[] decoded = RunLengthDecode.ᜀ(stream.ToArray(), (IStatusHolder)null);
					MemoryStream memoryStream = new MemoryStream(decoded);
					memoryStream.Position = 0L;
					stream = memoryStream;
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					ASCIIHexDecode hexDecode = new ASCIIHexDecode();
					byte[] decoded = hexDecode.ᜀ(stream.ToArray(), null);
					MemoryStream memoryStream = new MemoryStream(decoded);
					memoryStream.Position = 0L;
					stream = memoryStream;
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					// The cast throws InvalidCastException if the filter returns a stream that is
					// not a MemoryStream. array is refreshed so a later DecodeImageData call sees
					// this step's output.
					stream = (MemoryStream)new Ascii85Filter().ᜁ(stream);
					array = stream.ToArray();
				}
				else if (text == PdfNamedAction.b ("", 18) || text == PdfNamedAction.b ("", 18))
				{
					stream = (MemoryStream)new AsciiHexFilter2().ᜁ(stream);
				}
				else if (text == PdfNamedAction.b ("", 18))
				{
					MemoryStream source = stream;
					sprᩯ decoder = new sprᩯ();
					MemoryStream globalData = new MemoryStream();
					byte[] pixels = null;

					if (resources.ᜆ(PdfNamedAction.b ("", 18)))
					{
						PdfDictionary globals = resources.ᜈ(PdfNamedAction.b ("", 18)) as PdfDictionary;
						if (globals == null)
						{
							// If the entry is not a dictionary, it is read as an array and its
							// first element is taken.
							PdfArray globalsArray = resources.ᜈ(PdfNamedAction.b ("", 18)) as PdfArray;
							globals = globalsArray.ᜂ(0) as PdfDictionary;
						}
						if (globals.ᜆ(PdfNamedAction.b ("", 18)))
						{
							globalData = ReadStreamContent(globals);
						}
						if (globalData.Length > 0L)
						{
							// Trimming Capacity to Length makes GetBuffer return exactly the
							// content bytes, without unused tail space.
							globalData.Capacity = (int)globalData.Length;
							decoder.ᜀ(globalData.GetBuffer());
						}
					}

					decoder.ᜁ(source.ToArray());
					// Only segment 0 is read; its pixels fill the bitmap below.
					BufferSegment segment = decoder.ᜄ(0);
					pixels = segment.ᜀ(true);
					segment = null;
					decoder = null;

					Bitmap bitmap = new Bitmap((int)ᜅ(), (int)vic(), PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)ᜅ(), (int)vic()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					// For a 1bpp format this gives 1 bit and 0 bytes per pixel, so rowLength comes
					// from the bit count.
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					int bytesPerPixel = bitsPerPixel / 8;
					int rowLength = bytesPerPixel * (int)ᜅ();
					if (bytesPerPixel == 3)
					{
						rowLength = bytesPerPixel * (int)ᜅ();
					}
					else if (bytesPerPixel == 0)
					{
						// A width of 100 gives 100 / 8 = 12 with 4 bits left over, so rowLength
						// becomes 13 bytes.
						rowLength = (int)ᜅ() * bitsPerPixel / 8;
						if ((int)ᜅ() * bitsPerPixel % 8 != 0)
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
					for (int row = 0; row < bitmapData.Height; row++)
					{
						// GDI+ pads Stride to a multiple of 4 bytes, e.g. 16 for a 13-byte row, so
						// the source advances by rowLength while the destination advances by
						// Stride, and at most one row is copied each time.
						Marshal.Copy(pixels, offset, new IntPtr(address), Math.Min(rowLength, Math.Abs(bitmapData.Stride)));
						offset += rowLength;
						address += bitmapData.Stride;
					}

					bitmap.UnlockBits(bitmapData);
					Image image = bitmap;
					MemoryStream memoryStream = new MemoryStream();
					// The 1bpp bitmap is encoded as PNG, and that PNG stream becomes the next
					// step's input.
					image.Save(memoryStream, ImageFormat.Png);
					bitmapData = null;
					image.Dispose();
					image = null;
					memoryStream.Position = 0L;
					stream = memoryStream;
				}
				else if (text == PdfNamedAction.b ("", 18))
				{
					bool isTransparent = false;
					if (ᜍ() == PdfNamedAction.b ("", 18))
					{
						isTransparent = true;
					}
					// Position was reset to 0 at the top of the loop, so this reads the whole
					// current stream.
					byte[] array2 = new byte[stream.Length];
					stream.Read(array2, 0, array2.Length);
					MemoryStream converted = null;
					Bitmap image = (Bitmap)J2kImage.FromStream(new MemoryStream(array2), isTransparent);
					// If conversion is not attempted or returns null, the bitmap is saved as BMP
					// instead.
					if (ᜍ() == PdfNamedAction.b ("", 18) || vhf == PdfNamedAction.b ("", 18))
					{
						converted = ConvertBitmapToRaster(GetColorSpace(ᜍ()), image.Width, image.Height, image);
					}
					if (converted == null)
					{
						converted = new MemoryStream();
						image.Save(converted, ImageFormat.Bmp);
					}
					image.Dispose();
					image = null;
					converted.Position = 0L;
					stream = converted;
				}

				index++;
			}
		}
		stream.Position = 0L;
		return stream;
	}

	private byte[] InvertRgb(byte[] A_0)
	{
		byte[] array = new byte[A_0.Length];

		int index = 0;

		int index2 = 0;

		// Only complete triples are processed; bytes after the last full triple stay 0 in the
		// result. The triple 10, 200, 255 becomes 245, 55, 0.
		while (index2 + 2 < A_0.Length)
		{
			double b = A_0[index2] & byte.MaxValue;
			double b2 = A_0[index2 + 1] & byte.MaxValue;
			double b3 = A_0[index2 + 2] & byte.MaxValue;
			double BCoeff = 255.0 - b;
			double GCoeff = 255.0 - b2;
			double RCoeff = 255.0 - b3;
			array[index++] = (byte)BCoeff;
			array[index++] = (byte)GCoeff;
			array[index++] = (byte)RCoeff;
			index2 += 3;
		}

		return array;
	}

	private int ReadIntEntry()
	{
		int num = 0;
		// The result is 0 when resources is null or the entry is absent.
		if (resources != null)
		{
			if (resources.ᜆ(PdfNamedAction.b ("", 13)))
			{
				num = (resources.ᜈ(PdfNamedAction.b ("", 13)) as NumericPrimitive).IntValue;
			}
		}

		return num;
	}

	private float ReadFloatEntry()
	{
		float num = 0f;
		if (resources != null)
		{
			if (resources.ᜆ(PdfNamedAction.b ("", 14)))
			{
				// A reference is followed one level before the numeric value is read; a direct
				// entry is read as it is. The result is 0 when resources is null or the entry is
				// absent.
				PdfReference reference = resources.ᜈ(PdfNamedAction.b ("", 14)) as PdfReference;
				if (reference != null)
				{
					num = (reference.ᜅ() as NumericPrimitive).Priority;
				}
				else
				{
					num = (resources.ᜈ(PdfNamedAction.b ("", 14)) as NumericPrimitive).Priority;
				}
			}
		}

		return num;
	}
}
