/*
 * Runs an image's encoded bytes through each filter named by FilterNames() in order, and returns
 * the final result as a stream rewound to the start. Each filter name is looked up in a cached
 * name-to-index table, and the index picks a decoder; the output of one step becomes the input of
 * the next. Names that are empty or not in the table are skipped, so with no usable filters the
 * original bytes come back unchanged. The steps read the object's dictionary ancz and the values
 * from ImageDpi(), Scale() and ResolveResourceKey(). Three small helpers invert RGB bytes and read
 * one number each from ancz.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;

internal partial class ImageDecoder
{
	public Stream DecodeImage()
	{
		string filterName = "";
		byte[] data = new byte[ImageStream().Length];
		data = ImageStream().ToArray();
		// The working stream starts as a copy of the image bytes; data keeps those bytes for the
		// pixel conversion in cases 0 and 1.
		MemoryStream stream = new MemoryStream(data);
		if (FilterNames() != null && FilterNames().Length > 0)
		{
			for (int index = 0; index < FilterNames().Length; index++)
			{
				// Rewinds before every filter, because the previous step may have left the
				// position at the end.
				stream.Position = 0L;
				filterName = FilterNames()[index];
				if (string.IsNullOrEmpty(filterName))
				{
					continue;
				}
				// Builds the name-to-index table once and caches it in
				// ActionNameTable.FilterIndices, so later calls reuse it.
				if (ActionNameTable.FilterIndices == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(16);
					table.Add(PdfNamedAction.GetString(null, 17), 0);
					table.Add(PdfNamedAction.GetString(null, 17), 1);
					table.Add(PdfNamedAction.GetString(null, 17), 2);
					table.Add(PdfNamedAction.GetString(null, 17), 3);
					table.Add(PdfNamedAction.GetString(null, 17), 4);
					table.Add(PdfNamedAction.GetString(null, 17), 5);
					table.Add(PdfNamedAction.GetString(null, 17), 6);
					table.Add(PdfNamedAction.GetString(null, 17), 7);
					table.Add(PdfNamedAction.GetString(null, 17), 8);
					table.Add(PdfNamedAction.GetString(null, 17), 9);
					table.Add(PdfNamedAction.GetString(null, 17), 10);
					table.Add(PdfNamedAction.GetString(null, 17), 11);
					table.Add(PdfNamedAction.GetString(null, 17), 12);
					table.Add(PdfNamedAction.GetString(null, 17), 13);
					table.Add(PdfNamedAction.GetString(null, 17), 14);
					table.Add(PdfNamedAction.GetString(null, 17), 15);
					ActionNameTable.FilterIndices = table;
				}
				int filterIndex;
				if (!ActionNameTable.FilterIndices.TryGetValue(filterName, out filterIndex))
				{
					continue;
				}
				switch (filterIndex)
				{
				case 0:
				case 1:
					// Two size limits apply to both branches: ImageDpi() and Scale() must each be
					// below 10000, otherwise the stream passes through unchanged.
					if ((ResolveResourceKey() == PdfNamedAction.GetString(null, 17) || ResolveResourceKey() == PdfNamedAction.GetString(null, 17) || ResolveResourceKey() == PdfNamedAction.GetString(null, 17)) && ImageDpi() < 10000f && Scale() < 10000f)
					{
						JpegDecoder jpegDecoder = new JpegDecoder(stream);
						MemoryStream jpegOutput = new MemoryStream();
						jpegDecoder.WriteTo(jpegOutput);
						jpegOutput.Position = 0L;
						stream = jpegOutput;
					}
					else if (ResolveResourceKey() == PdfNamedAction.GetString(null, 17) && ImageDpi() < 10000f && Scale() < 10000f)
					{
						// Converts the bytes in data, not the working stream, using a colour space
						// built from the resource key, with ImageDpi() as width and Scale() as
						// height.
						stream = ConvertBytesToStream(CreateColorSpace(ResolveResourceKey()), (int)ImageDpi(), (int)Scale(), data);
					}
					break;
				case 2:
				case 3:
					try
					{
						andk = true;
						// These defaults apply when there are no decode parameters; setting the
						// parameters entry resets bits per component to 8 before the parameters
						// are read.
						int predictor = 1;
						int colors = 1;
						int columns = 1;
						int bitsPerComponent = 8;
						stream.Position = 0L;
						PdfObject parms = null;
						if (ancz.ContainsKey(PdfNamedAction.GetString(null, 17)))
						{
							bitsPerComponent = (ancz.Get(PdfNamedAction.GetString(null, 17)) as PdfNumber).ToInt();
						}
						if (ancz.ContainsKey(PdfNamedAction.GetString(null, 17)))
						{
							bitsPerComponent = 8;
							parms = ancz.Get(PdfNamedAction.GetString(null, 17));
							if (parms is PdfReference && (parms as PdfReference).Resolve() is PdfDictionary)
							{
								parms = (parms as PdfReference).Resolve() as PdfDictionary;
							}
							PdfDictionary decodeParms = null;
							if (parms is PdfString)
							{
								decodeParms = CCITTFaxDecode.ParseParameters(parms as PdfString);
							}
							else if (parms is PdfArray)
							{
								// For an array, each dictionary entry or resolved reference
								// replaces the previous one, so the last one in the array wins.
								PdfArray parmsArray = parms as PdfArray;
								for (int position = 0; position < parmsArray.GetCount(); position++)
								{
									if (parmsArray.GetItem(position) is PdfDictionary)
									{
										decodeParms = parmsArray.GetItem(position) as PdfDictionary;
									}
									else if (parmsArray.GetItem(position) is PdfReference)
									{
										decodeParms = (parmsArray.GetItem(position) as PdfReference).Resolve() as PdfDictionary;
									}
								}
							}
							else
							{
								decodeParms = parms as PdfDictionary;
							}
							if (decodeParms != null)
							{
								if (decodeParms.ContainsKey(PdfNamedAction.GetString(null, 17)))
								{
									predictor = (decodeParms.Get(PdfNamedAction.GetString(null, 17)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.GetString(null, 17)))
								{
									colors = (decodeParms.Get(PdfNamedAction.GetString(null, 17)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.GetString(null, 17)))
								{
									columns = (decodeParms.Get(PdfNamedAction.GetString(null, 17)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.GetString(null, 17)))
								{
									bitsPerComponent = (decodeParms.Get(PdfNamedAction.GetString(null, 17)) as PdfNumber).ToInt();
								}
							}
						}
						FlateDecodeStream decoder = new FlateDecodeStream(stream, predictor, colors, columns, bitsPerComponent);
						decoder.Initialize();
						// With ReturnSuccessBytes, the bytes decoded before an error are still
						// returned.
						decoder.SetErrorBehavior(FlateDecodeStream.ErrorBehaviorEnum.ReturnSuccessBytes);
						MemoryStream output = new MemoryStream();
						byte[] buffer = new byte[4096];
						int read = 0;
						while ((read = decoder.Read(buffer, 0, 4096)) > 0)
						{
							output.Write(buffer, 0, read);
						}
						output.Position = 0L;
						stream = output;
					}
					catch
					{
					}
					break;
				case 4:
				case 5:
				{
					andl = true;
					stream.Position = 0L;
					byte[] compData = stream.ToArray();
					// Hands the whole dictionary ancz to the fax decoder together with all the
					// compressed bytes.
					byte[] faxBytes = CCITTFaxDecode.Decode((PdfObject)ancz, compData);
					MemoryStream faxStream = new MemoryStream(faxBytes);
					faxStream.Position = 0L;
					stream = faxStream;
					break;
				}
				case 6:
				case 7:
				{
					stream.Position = 0L;
					byte[] runLengthBytes = RunLengthDecode.Decode(stream.ToArray(), (PdfObject)null);
					MemoryStream runLengthStream = new MemoryStream(runLengthBytes);
					runLengthStream.Position = 0L;
					stream = runLengthStream;
					break;
				}
				case 8:
				case 9:
				{
					ASCIIHexDecode hexDecode = new ASCIIHexDecode();
					byte[] hexBytes = hexDecode.Decode(stream.ToArray(), null);
					MemoryStream hexStream = new MemoryStream(hexBytes);
					hexStream.Position = 0L;
					stream = hexStream;
					break;
				}
				case 10:
				case 11:
					// Besides replacing the stream, this step overwrites data, so a later case 0
					// or 1 conversion uses the decoded bytes.
					stream = (MemoryStream)new Ascii85Decoder().Decode(stream);
					data = stream.ToArray();
					break;
				case 12:
				case 13:
					stream = (MemoryStream)new LzwDecoder().Decode(stream);
					break;
				case 14:
				{
					MemoryStream source = stream;
					ExecutionContext context = new ExecutionContext();
					MemoryStream globals = new MemoryStream();
					byte[] pixels = null;
					// Reads optional global segment data from the decode parameters, which may be
					// a dictionary or an array whose first item is used.
					if (ancz.ContainsKey(PdfNamedAction.GetString(null, 17)))
					{
						PdfDictionary jbigParms = ancz.Get(PdfNamedAction.GetString(null, 17)) as PdfDictionary;
						if (jbigParms == null)
						{
							PdfArray jbigParmsArray = ancz.Get(PdfNamedAction.GetString(null, 17)) as PdfArray;
							jbigParms = jbigParmsArray.GetItem(0) as PdfDictionary;
						}
						if (jbigParms.ContainsKey(PdfNamedAction.GetString(null, 17)))
						{
							globals = GetGlobalsStream(jbigParms);
						}
						if (globals.Length > 0L)
						{
							// Trimming Capacity to Length makes GetBuffer return exactly the
							// global bytes, with no unused tail.
							globals.Capacity = (int)globals.Length;
							context.SetGlobalData(globals.GetBuffer());
						}
					}
					context.Decode(source.ToArray());
					// Only the first page of the decoded result is used.
					CodecFrame page = context.GetPage(0);
					pixels = page.GetData(true);
					// Builds a 1-bit indexed bitmap with ImageDpi() as width and Scale() as
					// height, and copies the decoded pixels into it one row at a time.
					Bitmap bitmap = new Bitmap((int)ImageDpi(), (int)Scale(), PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)ImageDpi(), (int)Scale()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					// For 1 bit per pixel this integer division gives 0, so the branch below
					// rounds the row length up to whole bytes.
					int bytesPerPixel = bitsPerPixel / 8;
					int rowLength = bytesPerPixel * (int)ImageDpi();
					if (bytesPerPixel == 3)
					{
						rowLength = bytesPerPixel * (int)ImageDpi();
					}
					else if (bytesPerPixel == 0)
					{
						rowLength = (int)ImageDpi() * bitsPerPixel / 8;
						// Example: width 100 gives 100 / 8 = 12 with remainder 4, so each row is
						// 13 bytes.
						if ((int)ImageDpi() * bitsPerPixel % 8 != 0)
						{
							rowLength++;
						}
					}
					else if (bytesPerPixel == 1)
					{
						rowLength = bitmap.Width;
					}
					int offset = 0;
					IntPtr scan = bitmapData.Scan0;
					long address = scan.ToInt64();
					// Each row in the bitmap is padded to Stride bytes, so only the packed row
					// length is copied and the destination pointer steps by Stride.
					int copyLength = Math.Min(rowLength, Math.Abs(bitmapData.Stride));
					for (int row = 0; row < bitmapData.Height; row++)
					{
						// Throws instead of reading past the end when the decoded pixels are
						// shorter than height times row length.
						if (offset < 0 || offset > pixels.Length - copyLength)
						{
							throw new ArgumentOutOfRangeException("pixels");
						}
						Marshal.Copy(pixels, offset, new IntPtr(address), copyLength);
						offset += rowLength;
						address += bitmapData.Stride;
					}
					bitmap.UnlockBits(bitmapData);
					Image image = bitmap;
					MemoryStream pngStream = new MemoryStream();
					// The rebuilt bitmap is returned as PNG data.
					image.Save(pngStream, ImageFormat.Png);
					pngStream.Position = 0L;
					stream = pngStream;
					break;
				}
				case 15:
				{
					// The flag is set only for one resource key and is passed to
					// J2kImage.FromStream.
					bool flag = false;
					if (ResolveResourceKey() == PdfNamedAction.GetString(null, 17))
					{
						flag = true;
					}
					byte[] raw = new byte[stream.Length];
					// Reads from position 0, which was set at the top of the loop, through to the
					// end of the stream.
					stream.Read(raw, 0, raw.Length);
					Bitmap decoded = (Bitmap)J2kImage.FromStream(new MemoryStream(raw), flag);
					MemoryStream result = null;
					if (ResolveResourceKey() == PdfNamedAction.GetString(null, 17) || ancx == PdfNamedAction.GetString(null, 17))
					{
						result = ConvertBitmapToStream(CreateColorSpace(ResolveResourceKey()), decoded.Width, decoded.Height, decoded);
					}
					// When no colour-space conversion ran, the decoded bitmap is saved as BMP
					// instead.
					if (result == null)
					{
						result = new MemoryStream();
						decoded.Save(result, ImageFormat.Bmp);
					}
					result.Position = 0L;
					stream = result;
					break;
				}
				}
			}
		}
		stream.Position = 0L;
		return stream;
	}

	/// <summary>
	/// Returns a new array with each whole RGB triple replaced by 255 minus each byte, so 10, 200,
	/// 255 becomes 245, 55, 0. Any trailing one or two bytes are not copied and stay 0; for
	/// example, with 7 input bytes the first 6 are inverted and the last output byte is 0.
	/// </summary>
	private byte[] InvertPixels(byte[] A_0)
	{
		byte[] array = new byte[A_0.Length];
		int j = 0;
		int i = 0;
		while (i + 2 < A_0.Length)
		{
			double red = A_0[i] & 0xFF;
			double green = A_0[i + 1] & 0xFF;
			double blue = A_0[i + 2] & 0xFF;
			double invertedRed = 255.0 - red;
			double invertedGreen = 255.0 - green;
			double invertedBlue = 255.0 - blue;
			array[j++] = (byte)invertedRed;
			array[j++] = (byte)invertedGreen;
			array[j++] = (byte)invertedBlue;
			i += 3;
		}
		return array;
	}

	/// <summary>
	/// Reads one number from ancz as a float and follows an indirect reference if there is one; it
	/// returns 0 when ancz is null or the entry is absent.
	/// </summary>
	private float GetFloatEntry()
	{
		float result = 0f;
		if (ancz != null && ancz.ContainsKey(PdfNamedAction.GetString(null, 15)))
		{
			PdfObject value = ancz.Get(PdfNamedAction.GetString(null, 15));
			PdfReference reference = value as PdfReference;
			if (reference != null)
			{
				PdfObject target = reference.Resolve();
				result = (target as PdfNumber).ToFloat();
			}
			else
			{
				result = (ancz.Get(PdfNamedAction.GetString(null, 15)) as PdfNumber).ToFloat();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads one number from ancz as an int, without following references; it returns 0 when ancz
	/// is null or the entry is absent.
	/// </summary>
	private int GetIntEntry()
	{
		int result = 0;
		if (ancz != null && ancz.ContainsKey(PdfNamedAction.GetString(null, 16)))
		{
			result = (ancz.Get(PdfNamedAction.GetString(null, 16)) as PdfNumber).ToInt();
		}
		return result;
	}
}
