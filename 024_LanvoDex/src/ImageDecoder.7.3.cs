/*
 * Decodes the bytes returned by arng() by applying each filter name returned by arnf() in order,
 * so that each filter's output becomes the next filter's input. Filter names are mapped to case
 * numbers through a table that is built once and kept in FilterIndex.avdn. Blank or unknown names
 * are skipped. Most cases replace memoryStream with a new stream rewound to position 0. The JBIG2
 * and JPX cases instead re-encode the decoded picture as a PNG or BMP image. InvertPixels and
 * ReadNumericParam are helpers for RGB inversion and for reading a numeric entry from resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;
using LanvoDex.Actions;

internal partial class ImageDecoder
{
	/// <summary>
	/// Returns the stream of the image
	/// </summary>
	/// <returns></returns>
	public Stream DecodeImage()
	{
		string filter = "";
		// array keeps a copy of the current data because the DCT branch passes array, not
		// memoryStream, to ConvertRawImage.
		byte[] array = new byte[arng().Length];
		array = arng().ToArray();
		MemoryStream memoryStream = new MemoryStream(array);
		if (arnf() != null && arnf().Length > 0)
		{
			for (int i = 0; i < arnf().Length; i++)
			{
				// Each filter starts reading at offset 0, since the previous step may have left
				// the position at the end; the JPX case reads from the current position and
				// depends on this.
				memoryStream.Position = 0L;
				filter = arnf()[i];
				if (string.IsNullOrEmpty(filter))
				{
					continue;
				}
				// The table is built on first use and shared through a static field. Each full PDF
				// filter name and its abbreviation get adjacent numbers, and both numbers fall
				// into the same case below.
				if (FilterIndex.avdn == null)
				{
					Dictionary<string, int> filters = new Dictionary<string, int>(16);
					filters.Add("DCTDecode", 0);
					filters.Add("DCT", 1);
					filters.Add("CCITTFaxDecode", 2);
					filters.Add("CCF", 3);
					filters.Add("ASCII85Decode", 4);
					filters.Add("A85", 5);
					filters.Add("RunLengthDecode", 6);
					filters.Add("RL", 7);
					filters.Add("ASCIIHexDecode", 8);
					filters.Add("AHx", 9);
					filters.Add("FlateDecode", 10);
					filters.Add("Fl", 11);
					filters.Add("LZWDecode", 12);
					filters.Add("LZW", 13);
					filters.Add("JBIG2Decode", 14);
					filters.Add("JPXDecode", 15);
					FilterIndex.avdn = filters;
				}
				int index;
				// An unrecognised name leaves memoryStream untouched and moves on to the next
				// filter.
				if (!FilterIndex.avdn.TryGetValue(filter, out index))
				{
					continue;
				}
				switch (index)
				{
				case 0:
				case 1:
				{
					// The JPEG data is rewritten through ImageStreamWriter only when both
					// dimensions are below 10000.
					if ((armz() == PdfNamedAction.b("", 3) || armz() == PdfNamedAction.b("", 3) || armz() == PdfNamedAction.b("", 3)) && arnh() < 10000f && army() < 10000f)
					{
						ImageStreamWriter writer = new ImageStreamWriter(memoryStream);
						MemoryStream memoryStream2 = new MemoryStream();
						if (resources.jqw(PdfNamedAction.b("", 3)))
						{
							PdfArray decode = resources.jql(PdfNamedAction.b("", 3)) as PdfArray;
							if (decode != null)
							{
								int[] values = decode.aovv();
								int count = decode.aovw();
								int[] mapping = new int[count];
								bool custom = false;
								// Example: with arna() equal to 8, maxValue is 255. A Decode pair
								// of 0 and 1 yields 256 and 0, the identity, so custom stays
								// false. A pair of 1 and 0 yields -256 and 255, so custom becomes
								// true and the mapping is passed to vdh.
								int maxValue = (1 << arna()) - 1;
								for (int j = 0; j < count; j += 2)
								{
									mapping[j] = (values[j + 1] - values[j]) * 256;
									mapping[j + 1] = values[j] * maxValue;
									if (mapping[j] != 256 || mapping[j + 1] != 0)
									{
										custom = true;
									}
								}
								if (custom)
								{
									writer.vdh(mapping);
								}
							}
						}
						// The writer's output goes to memoryStream2, which is rewound and then
						// becomes the current stream.
						writer.vdp(memoryStream2);
						memoryStream2.Position = 0L;
						memoryStream = memoryStream2;
					}
					else if (armz() == PdfNamedAction.b("", 3) || (armz() == PdfNamedAction.b("", 3) && arnh() < 10000f && army() < 10000f))
					{
						// This branch converts the raw bytes held in array, not the current
						// stream.
						memoryStream = ConvertRawImage(GetColorSpace(armz()), (int)arnh(), (int)army(), array);
					}
					continue;
				}
				case 2:
				case 3:
				{
					// memoryStream is reassigned only after the fax decode finishes, so any
					// exception swallowed by the empty catch leaves the previous data in place for
					// the next filter.
					try
					{
						armk = true;
						// These defaults of 1, 1, 1 and 8 reach the FaxDecoder constructor unless
						// entries in the parameter dictionary override them.
						int num = 1;
						int num2 = 1;
						int num3 = 1;
						int num4 = 8;
						memoryStream.Position = 0L;
						if (resources.jqw(PdfNamedAction.b("", 3)))
						{
							num4 = (resources.jql(PdfNamedAction.b("", 3)) as PdfNumber).IntValue;
						}
						if (resources.jqw(PdfNamedAction.b("", 3)))
						{
							// Whenever this entry is present, num4 is reset to 8, so the value
							// read just above survives only when the entry is absent.
							num4 = 8;
							PdfObject parms = resources.jql(PdfNamedAction.b("", 3));
							if (parms is PdfReference && (parms as PdfReference).alhf() is PdfDictionary)
							{
								parms = (parms as PdfReference).alhf() as PdfDictionary;
							}
							PdfDictionary editor = null;
							if (parms is PdfString)
							{
								editor = CCITTFaxDecode.axee(parms as PdfString);
							}
							else if (parms is PdfArray)
							{
								PdfArray parmsArray = parms as PdfArray;
								// For an array of parameters, the last element that is a
								// dictionary, or a reference to one, is the one used.
								for (int j = 0; j < parmsArray.aovw(); j++)
								{
									if (parmsArray.aovv(j) is PdfDictionary)
									{
										editor = parmsArray.aovv(j) as PdfDictionary;
									}
									else if (parmsArray.aovv(j) is PdfReference)
									{
										editor = (parmsArray.aovv(j) as PdfReference).alhf() as PdfDictionary;
									}
								}
							}
							else
							{
								editor = parms as PdfDictionary;
							}
							if (editor != null)
							{
								if (editor.jqw(PdfNamedAction.b("", 3)))
								{
									num = (editor.jql(PdfNamedAction.b("", 3)) as PdfNumber).IntValue;
								}
								if (editor.jqw(PdfNamedAction.b("", 3)))
								{
									num2 = (editor.jql(PdfNamedAction.b("", 3)) as PdfNumber).IntValue;
								}
								if (editor.jqw(PdfNamedAction.b("", 3)))
								{
									num3 = (editor.jql(PdfNamedAction.b("", 3)) as PdfNumber).IntValue;
								}
								if (editor.jqw(PdfNamedAction.b("", 3)))
								{
									num4 = (editor.jql(PdfNamedAction.b("", 3)) as PdfNumber).IntValue;
								}
							}
						}
						FaxDecoder faxDecoder = new FaxDecoder(memoryStream, num, num2, num3, num4);
						faxDecoder.alsb();
						faxDecoder.alsa(FaxDecoder.ErrorBehaviorEnum.ReturnSuccessBytes);
						MemoryStream memoryStream3 = new MemoryStream();
						byte[] bytes = new byte[4096];
						int consumedByteCount = 0;
						// The output is copied in 4096-byte chunks until Read returns 0.
						while ((consumedByteCount = faxDecoder.Read(bytes, 0, 4096)) > 0)
						{
							memoryStream3.Write(bytes, 0, consumedByteCount);
						}
						memoryStream3.Position = 0L;
						memoryStream = memoryStream3;
					}
					catch
					{
					}
					continue;
				}
				case 4:
				case 5:
				{
					arml = true;
					memoryStream.Position = 0L;
					// ToArray copies the whole buffer regardless of Position, and the result is
					// passed to CCITTFaxDecode.axee together with resources.
					byte[] img3 = memoryStream.ToArray();
					byte[] inter = CCITTFaxDecode.axee(resources, img3);
					MemoryStream stream = new MemoryStream(inter);
					stream.Position = 0L;
					memoryStream = stream;
					continue;
				}
				case 6:
				case 7:
				{
					memoryStream.Position = 0L;
					byte[] inputByte = RunLengthDecode.axel(memoryStream.ToArray(), null);
					MemoryStream stream4 = new MemoryStream(inputByte);
					stream4.Position = 0L;
					memoryStream = stream4;
					continue;
				}
				case 8:
				case 9:
				{
					ASCIIHexDecode hexDecode = new ASCIIHexDecode();
					// No rewind is needed here, because ToArray ignores the stream position.
					byte[] decoded = hexDecode.axga(memoryStream.ToArray(), null);
					MemoryStream stream5 = new MemoryStream(decoded);
					stream5.Position = 0L;
					memoryStream = stream5;
					continue;
				}
				case 10:
				case 11:
				{
					// The cast requires the decompressor to return a MemoryStream; any other
					// stream type throws InvalidCastException.
					memoryStream = (MemoryStream)new FlateDecompressor().__n4e07408562bedb8b60ce05c1(memoryStream);
					// Refreshing array keeps the inflated bytes available to a later DCT step that
					// reads array.
					array = memoryStream.ToArray();
					continue;
				}
				case 12:
				case 13:
				{
					memoryStream = (MemoryStream)new LzwDecompressor().__n4e07408562bedb8b60ce05c1(memoryStream);
					continue;
				}
				case 14:
				{
					MemoryStream source = memoryStream;
					Document document = new Document();
					MemoryStream globals = new MemoryStream();
					if (resources.jqw(PdfNamedAction.b("", 3)))
					{
						PdfDictionary decodeParams = resources.jql(PdfNamedAction.b("", 3)) as PdfDictionary;
						if (decodeParams == null)
						{
							PdfArray paramsArray = resources.jql(PdfNamedAction.b("", 3)) as PdfArray;
							// When the entry is an array instead of a dictionary, its first
							// element supplies the parameters.
							decodeParams = paramsArray.aovv(0) as PdfDictionary;
						}
						if (decodeParams.jqw(PdfNamedAction.b("", 3)))
						{
							globals = armv(decodeParams);
						}
						if (globals.Length > 0L)
						{
							// Trimming Capacity to Length makes GetBuffer return exactly the
							// global data bytes, with no unused tail.
							globals.Capacity = (int)globals.Length;
							document.apbb(globals.GetBuffer());
						}
					}
					document.apbe(source.ToArray());
					Bitmap2 page = document.apbc(0);
					byte[] pixels = page.anhw(true);
					Bitmap bitmap = new Bitmap((int)arnh(), (int)army(), PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)arnh(), (int)army()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					// With Format1bppIndexed, bitsPerPixel is 1 and bytesPerPixel is 0, so only
					// the rounding-up branch runs. For example, a width of 10 gives 10/8 = 1 with
					// a remainder of 2, so rowLength is 2 bytes.
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					int bytesPerPixel = bitsPerPixel / 8;
					int rowLength = bytesPerPixel * (int)arnh();
					if (bytesPerPixel == 3)
					{
						rowLength = bytesPerPixel * (int)arnh();
					}
					else if (bytesPerPixel == 0)
					{
						rowLength = (int)arnh() * bitsPerPixel / 8;
						if ((int)arnh() * bitsPerPixel % 8 != 0)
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
					// Rows are copied one at a time because Stride can be wider than rowLength.
					// With a width of 10, for instance, 2 bytes of packed pixels land in each row
					// of a 4-byte stride, and offset advances by rowLength through the packed
					// source.
					for (int row = 0; row < army(); row++)
					{
						Marshal.Copy(pixels, offset, new IntPtr(address), rowLength);
						offset += rowLength;
						address += bitmapData.Stride;
					}
					bitmap.UnlockBits(bitmapData);
					Image image = bitmap;
					MemoryStream pngStream = new MemoryStream();
					// The bitmap is encoded as PNG and then disposed; only the PNG bytes continue
					// through the filter loop.
					image.Save(pngStream, ImageFormat.Png);
					image.Dispose();
					pngStream.Position = 0L;
					memoryStream = pngStream;
					continue;
				}
				case 15:
				{
					bool flag = false;
					if (armz() == PdfNamedAction.b("", 3))
					{
						flag = true;
					}
					byte[] data = new byte[memoryStream.Length];
					memoryStream.Read(data, 0, data.Length);
					MemoryStream result = null;
					// flag is true only when armz() matched the colour space tested above, and it
					// is passed to the JPEG 2000 decoder.
					Bitmap j2kBitmap = (Bitmap)J2kImage.FromStream(new MemoryStream(data), flag);
					if (armz() == PdfNamedAction.b("", 3) || filterName == PdfNamedAction.b("", 3))
					{
						result = ConvertBitmap(GetColorSpace(armz()), j2kBitmap.Width, j2kBitmap.Height, j2kBitmap);
					}
					// If no conversion ran, or ConvertBitmap returned null, the bitmap is stored
					// as BMP instead.
					if (result == null)
					{
						result = new MemoryStream();
						j2kBitmap.Save(result, ImageFormat.Bmp);
					}
					j2kBitmap.Dispose();
					result.Position = 0L;
					memoryStream = result;
					continue;
				}
				}
			}
		}
		// When there are no filters, the raw bytes from arng() are returned unchanged, rewound to
		// the start.
		memoryStream.Position = 0L;
		return memoryStream;
	}

	/// <summary>
	/// Inverts each complete 3-byte group as 255 minus each byte, so 10, 200, 255 becomes 245, 55,
	/// 0. Trailing bytes that do not form a full group stay 0 in the output.
	/// </summary>
	private byte[] InvertPixels(byte[] A_0)
	{
		byte[] array = new byte[A_0.Length];
		arnh();
		army();
		int num2 = 0;
		int num3 = 0;
		while (num3 + 2 < A_0.Length)
		{
			double num4 = A_0[num3] & 255;
			double num5 = A_0[num3 + 1] & 255;
			double num6 = A_0[num3 + 2] & 255;
			double num7 = 255d - num4;
			double num8 = 255d - num5;
			double num9 = 255d - num6;
			array[num2++] = (byte)num7;
			array[num2++] = (byte)num8;
			array[num2++] = (byte)num9;
			num3 += 3;
		}
		return array;
	}

	/// <summary>
	/// Returns 0 when resources is null or lacks the entry. Otherwise it reads the entry as a
	/// PdfNumber float, resolving one level of PdfReference first.
	/// </summary>
	private float ReadNumericParam()
	{
		float result = 0f;
		if (resources != null && resources.jqw(PdfNamedAction.b("", 9)))
		{
			PdfObject value = resources.jql(PdfNamedAction.b("", 9));
			PdfReference reference = value as PdfReference;
			if (reference != null)
			{
				PdfObject resolved = reference.alhf();
				result = (resolved as PdfNumber).FloatValue;
			}
			else
			{
				result = (resources.jql(PdfNamedAction.b("", 9)) as PdfNumber).FloatValue;
			}
		}
		return result;
	}
}
