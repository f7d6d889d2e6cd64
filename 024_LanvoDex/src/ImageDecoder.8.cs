/*
 * Decodes a PDF-style image stream by applying each named filter in turn and returns the result as
 * a stream positioned at 0. GetDecodedStream copies the raw bytes into a memory stream. It then
 * maps each filter name through a lazily built shared table to a case number and replaces the
 * working stream with that decoder's output, so each filter consumes the previous one's result.
 * The image dictionary held in asep supplies decode parameters and other entries. InvertSamples,
 * ReadFloatEntry and ReadIntEntry are small helpers over the same sample and dictionary data.
 */
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

internal partial class ImageDecoder
{
	public Stream GetDecodedStream()
	{
		byte[] rawData = new byte[asfx().Length];
		rawData = asfx().ToArray();
		MemoryStream stream = new MemoryStream(rawData);
		// With no filter list, the raw bytes are returned unchanged. Each entry is looked up by
		// name, and empty or unknown names are skipped without touching the stream.
		if (asfv() != null)
		{
			for (int index = 0; index < asfv().Length; index++)
			{
				// Every decoder reads from the start, so the position left by the previous filter
				// or by ToArray must be reset.
				stream.Position = 0L;
				string filter = asfv()[index];
				if (string.IsNullOrEmpty(filter))
				{
					continue;
				}
				// The name table is static and built once on first use. It maps 16 names to the
				// values 0 to 15, and the switch pairs them so that two names share each decoder
				// except 14 and 15.
				if (KeywordTables.LookupTable148 == null)
				{
					Dictionary<string, int> filters = new Dictionary<string, int>(16);
					filters.Add(PdfNamedAction.b("", 16), 0);
					filters.Add(PdfNamedAction.b("", 16), 1);
					filters.Add(PdfNamedAction.b("", 16), 2);
					filters.Add(PdfNamedAction.b("", 16), 3);
					filters.Add(PdfNamedAction.b("", 16), 4);
					filters.Add(PdfNamedAction.b("", 16), 5);
					filters.Add(PdfNamedAction.b("", 16), 6);
					filters.Add(PdfNamedAction.b("", 16), 7);
					filters.Add(PdfNamedAction.b("", 16), 8);
					filters.Add(PdfNamedAction.b("", 16), 9);
					filters.Add(PdfNamedAction.b("", 16), 10);
					filters.Add(PdfNamedAction.b("", 16), 11);
					filters.Add(PdfNamedAction.b("", 16), 12);
					filters.Add(PdfNamedAction.b("", 16), 13);
					filters.Add(PdfNamedAction.b("", 16), 14);
					filters.Add(PdfNamedAction.b("", 16), 15);
					KeywordTables.LookupTable148 = filters;
				}
				int filterIndex;
				if (!KeywordTables.LookupTable148.TryGetValue(filter, out filterIndex))
				{
					continue;
				}
				switch (filterIndex)
				{
				case 0:
				case 1:
				{
					bool useJpegImage = false;
					// The JPEG decoder is used only for three specific color-space values, and
					// only while the values later passed as width and height are both below 10000.
					// Other sizes or spaces fall through to the ConvertPixels branches or leave
					// the stream as is.
					if (asfp() == PdfNamedAction.b("", 16) || asfp() == PdfNamedAction.b("", 16) || asfp() == PdfNamedAction.b("", 16))
					{
						useJpegImage = asfy() < 10000f && asfo() < 10000f;
					}
					if (useJpegImage)
					{
						JpegImage jpegImage = new JpegImage((Stream)stream);
						MemoryStream jpegOutput = new MemoryStream();
						if (asep.ContainsKey2(PdfNamedAction.b("", 16)))
						{
							PdfArray decodeArray = asep.kiu(PdfNamedAction.b("", 16)) as PdfArray;
							if (decodeArray != null)
							{
								int[] decodeValues = decodeArray.apok();
								int count = decodeArray.apoi();
								int[] palette = new int[count];
								bool isCustomDecode = false;
								// maxValue is the largest sample for asfq() bits, for example 255
								// for 8 bits.
								int maxValue = (1 << asfq()) - 1;
								// Each pair in the decode array becomes a scale of (second minus
								// first) times 256 and an offset of first times maxValue. The pair
								// 0,1 yields 256 and 0, the identity. With 8 bits, the pair 1,0
								// yields -256 and 255, which marks the palette as custom.
								for (int i = 0; i + 1 < count && i + 1 < decodeValues.Length; i += 2)
								{
									palette[i] = (decodeValues[i + 1] - decodeValues[i]) * 256;
									palette[i + 1] = decodeValues[i] * maxValue;
									if (palette[i] != 256 || palette[i + 1] != 0)
									{
										isCustomDecode = true;
									}
								}
								if (isCustomDecode)
								{
									jpegImage.SetPalette(palette);
								}
							}
						}
						jpegImage.WriteRaw(jpegOutput);
						jpegOutput.Position = 0L;
						stream = jpegOutput;
					}
					else if (asfp() == PdfNamedAction.b("", 16))
					{
						// Both conversion branches read rawData rather than the working stream, so
						// they see the original bytes, or the bytes left by the case 10/11
						// decoder.
						stream = ConvertPixels(GetColorSpace(asfp()), (int)asfy(), (int)asfo(), rawData);
					}
					else if (asfp() == PdfNamedAction.b("", 16) && asfy() < 10000f && asfo() < 10000f)
					{
						stream = ConvertPixels(GetColorSpace(asfp()), (int)asfy(), (int)asfo(), rawData);
					}
					break;
				}
				case 2:
				case 3:
					try
					{
						// This flag is set before decoding starts, so it stays set even if
						// inflation throws below.
						asfa = true;
						int predictor = 1;
						int colors = 1;
						int columns = 1;
						int bitsPerComponent = 8;
						stream.Position = 0L;
						PdfObject parameters = null;
						// A top-level entry can set bitsPerComponent, but whenever decode
						// parameters exist it is reset to 8 and taken only from those parameters.
						if (asep.ContainsKey2(PdfNamedAction.b("", 16)))
						{
							bitsPerComponent = (asep.kiu(PdfNamedAction.b("", 16)) as PdfNumber).aeds();
						}
						if (asep.ContainsKey2(PdfNamedAction.b("", 16)))
						{
							bitsPerComponent = 8;
							parameters = asep.kiu(PdfNamedAction.b("", 16));
							// An indirect reference is resolved only when it points to a
							// dictionary. Otherwise the reference object itself reaches the type
							// checks below and matches none of the dictionary cases.
							if (parameters is IndirectReference && (parameters as IndirectReference).GetInnerObject() is PdfDictionary)
							{
								parameters = (parameters as IndirectReference).GetInnerObject() as PdfDictionary;
							}
							PdfDictionary decodeParameters = null;
							if (parameters is PdfString)
							{
								decodeParameters = CCITTFaxDecode.bbp(parameters as PdfString);
							}
							else if (parameters is PdfArray)
							{
								PdfArray parameterArray = parameters as PdfArray;
								// When the parameters are an array, the last element that is or
								// resolves to a dictionary wins. Null elements are ignored.
								for (int i = 0; i < parameterArray.apoi(); i++)
								{
									if (parameterArray.apoh(i) is PdfDictionary)
									{
										decodeParameters = parameterArray.apoh(i) as PdfDictionary;
									}
									else if (parameterArray.apoh(i) is IndirectReference)
									{
										decodeParameters = (parameterArray.apoh(i) as IndirectReference).GetInnerObject() as PdfDictionary;
									}
								}
							}
							else
							{
								decodeParameters = parameters as PdfDictionary;
							}
							if (decodeParameters != null)
							{
								if (decodeParameters.ContainsKey2(PdfNamedAction.b("", 16)))
								{
									predictor = (decodeParameters.kiu(PdfNamedAction.b("", 16)) as PdfNumber).aeds();
								}
								if (decodeParameters.ContainsKey2(PdfNamedAction.b("", 16)))
								{
									colors = (decodeParameters.kiu(PdfNamedAction.b("", 16)) as PdfNumber).aeds();
								}
								if (decodeParameters.ContainsKey2(PdfNamedAction.b("", 16)))
								{
									columns = (decodeParameters.kiu(PdfNamedAction.b("", 16)) as PdfNumber).aeds();
								}
								if (decodeParameters.ContainsKey2(PdfNamedAction.b("", 16)))
								{
									bitsPerComponent = (decodeParameters.kiu(PdfNamedAction.b("", 16)) as PdfNumber).aeds();
								}
							}
						}
						// Defaults of predictor 1, one color, one column and 8 bits apply to any
						// value the parameters omit.
						InflateStream inflateStream = new InflateStream(stream, predictor, colors, columns, bitsPerComponent);
						inflateStream.ReadZlibHeader();
						// ReadZlibHeader runs before the error mode is set. After this call, a
						// read error returns the bytes decoded so far rather than failing the
						// whole stream.
						inflateStream.SetErrorBehavior(InflateStream.ErrorBehaviorEnum.ReturnSuccessBytes);
						MemoryStream inflated = new MemoryStream();
						byte[] buffer = new byte[4096];
						int read = 0;
						while ((read = inflateStream.Read(buffer, 0, 4096)) > 0)
						{
							inflated.Write(buffer, 0, read);
						}
						inflated.Position = 0L;
						stream = inflated;
					}
					catch
					{
					}
					break;
				case 4:
				case 5:
				{
					ccittDecoded = true;
					stream.Position = 0L;
					// The fax decoder takes the whole image dictionary as well as the bytes, so it
					// reads its own parameters.
					byte[] faxData = stream.ToArray();
					byte[] decodedFax = CCITTFaxDecode.bbp(asep, faxData);
					MemoryStream faxStream = new MemoryStream(decodedFax);
					faxStream.Position = 0L;
					stream = faxStream;
					break;
				}
				case 6:
				case 7:
				{
					stream.Position = 0L;
					byte[] runLengthData = RunLengthDecode.bby(stream.ToArray(), (PdfObject)null);
					MemoryStream runLengthStream = new MemoryStream(runLengthData);
					runLengthStream.Position = 0L;
					stream = runLengthStream;
					break;
				}
				case 8:
				case 9:
				{
					ASCIIHexDecode hexDecode = new ASCIIHexDecode();
					byte[] hexData = hexDecode.bdr(stream.ToArray(), null);
					MemoryStream hexStream = new MemoryStream(hexData);
					hexStream.Position = 0L;
					stream = hexStream;
					break;
				}
				case 10:
				case 11:
					stream = (MemoryStream)new CompressedStreamFilter().ajtg(stream);
					// rawData is refreshed so later filters that read rawData see this output
					// instead of the original bytes.
					rawData = stream.ToArray();
					break;
				case 12:
				case 13:
					stream = (MemoryStream)new LzwCompressor().CompressStream(stream);
					break;
				case 14:
				{
					MemoryStream source = stream;
					ByteBuffer2 byteBuffer = new ByteBuffer2();
					MemoryStream globals = new MemoryStream();
					// Global data comes either from a parameters dictionary or from the first
					// element of a parameters array. When neither yields it, globals stays empty
					// and only the page data below is fed in.
					if (asep.ContainsKey2(PdfNamedAction.b("", 16)))
					{
						PdfDictionary parameters = asep.kiu(PdfNamedAction.b("", 16)) as PdfDictionary;
						if (parameters != null)
						{
							if (parameters.ContainsKey2(PdfNamedAction.b("", 16)))
							{
								globals = ExtractStreamData(parameters);
							}
						}
						else
						{
							PdfArray parameterArray = asep.kiu(PdfNamedAction.b("", 16)) as PdfArray;
							parameters = parameterArray.apoh(0) as PdfDictionary;
							if (parameters.ContainsKey2(PdfNamedAction.b("", 16)))
							{
								globals = ExtractStreamData(parameters);
							}
						}
						if (globals.Length > 0L)
						{
							// Trimming Capacity to Length makes GetBuffer return exactly the
							// written bytes rather than spare capacity.
							globals.Capacity = (int)globals.Length;
							byteBuffer.aptu(globals.GetBuffer());
						}
					}
					byteBuffer.apto(source.ToArray());
					BlockDescriptor block = byteBuffer.apts(0);
					byte[] pixels = block.aoak(true);
					Bitmap bitmap = new Bitmap((int)asfy(), (int)asfo(), PixelFormat.Format1bppIndexed);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)asfy(), (int)asfo()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
					int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
					int bytesPerPixel = bitsPerPixel / 8;
					int rowLength = bytesPerPixel * (int)asfy();
					// For the 1-bit format, bytesPerPixel is 0, so the row length is the bit count
					// rounded up to whole bytes. For example, a width of 10 gives 10/8 = 1 plus
					// one byte for the remaining 2 bits, so 2 bytes.
					if (bytesPerPixel == 0)
					{
						rowLength = (int)asfy() * bitsPerPixel / 8;
						if ((int)asfy() * bitsPerPixel % 8 != 0)
						{
							rowLength++;
						}
					}
					else if (bytesPerPixel == 1)
					{
						rowLength = bitmap.Width;
					}
					int sourceOffset = 0;
					long rowAddress = bitmapData.Scan0.ToInt64();
					// Rows are copied one at a time because the bitmap stride can exceed the
					// packed row length. Copying stops early when a row would overrun the stride
					// or the decoded pixel array, which leaves the remaining rows zeroed.
					for (int row = 0; row < bitmapData.Height; row++)
					{
						if (rowLength > bitmapData.Stride || sourceOffset + rowLength > pixels.Length)
						{
							break;
						}
						Marshal.Copy(pixels, sourceOffset, new IntPtr(rowAddress), rowLength);
						sourceOffset += rowLength;
						rowAddress += bitmapData.Stride;
					}
					bitmap.UnlockBits(bitmapData);
					Image image = bitmap;
					MemoryStream pngStream = new MemoryStream();
					// The 1-bit bitmap is re-encoded as PNG, so the caller receives an encoded
					// image rather than raw bits.
					image.Save(pngStream, ImageFormat.Png);
					image.Dispose();
					pngStream.Position = 0L;
					stream = pngStream;
					break;
				}
				case 15:
				{
					bool jpxFlag = false;
					if (asfp() == PdfNamedAction.b("", 16))
					{
						jpxFlag = true;
					}
					byte[] jpxData = new byte[stream.Length];
					// The read starts at 0 because the loop reset the position at the top of this
					// iteration.
					stream.Read(jpxData, 0, jpxData.Length);
					MemoryStream converted = null;
					Bitmap jpxBitmap = (Bitmap)J2kImage.FromStream(new MemoryStream(jpxData), jpxFlag);
					// Pixel conversion is attempted only for one color-space value or one value of
					// asen. When it does not run or returns null, the bitmap is written out as BMP
					// instead.
					if (asfp() == PdfNamedAction.b("", 16) || asen == PdfNamedAction.b("", 16))
					{
						converted = ConvertBitmapPixels(GetColorSpace(asfp()), jpxBitmap.Width, jpxBitmap.Height, jpxBitmap);
					}
					if (converted == null)
					{
						converted = new MemoryStream();
						jpxBitmap.Save(converted, ImageFormat.Bmp);
					}
					jpxBitmap.Dispose();
					converted.Position = 0L;
					stream = converted;
					break;
				}
				}
			}
		}
		// The final reset lets the caller read from the start, including when no filter changed
		// the stream.
		stream.Position = 0L;
		return stream;
	}

	/// <summary>
	/// Inverts each 8-bit sample in complete groups of three into a new array of the same length.
	/// Any trailing one or two bytes are not processed and stay 0. For example, 7 input bytes give
	/// six inverted bytes followed by a 0.
	/// </summary>
	private byte[] InvertSamples(byte[] samples)
	{
		byte[] result = new byte[samples.Length];
		int position = 0;
		for (int i = 0; i + 2 < samples.Length; i += 3)
		{
			result[position++] = (byte)(255 - samples[i]);
			result[position++] = (byte)(255 - samples[i + 1]);
			result[position++] = (byte)(255 - samples[i + 2]);
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when asep is null or lacks the entry. An indirect reference is followed to its
	/// number. A value that is not a number makes the cast yield null, and the following member
	/// call then throws.
	/// </summary>
	private float ReadFloatEntry()
	{
		float result = 0f;
		if (asep != null && asep.ContainsKey2(PdfNamedAction.b("", 8)))
		{
			IndirectReference reference = asep.kiu(PdfNamedAction.b("", 8)) as IndirectReference;
			if (reference != null)
			{
				result = (reference.GetInnerObject() as PdfNumber).aedt();
			}
			else
			{
				result = (asep.kiu(PdfNamedAction.b("", 8)) as PdfNumber).aedt();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when asep is null or lacks the entry. Unlike ReadFloatEntry, it does not follow an
	/// indirect reference, so the entry must be a direct number.
	/// </summary>
	private int ReadIntEntry()
	{
		int result = 0;
		if (asep != null && asep.ContainsKey2(PdfNamedAction.b("", 4)))
		{
			result = (asep.kiu(PdfNamedAction.b("", 4)) as PdfNumber).aeds();
		}
		return result;
	}
}
