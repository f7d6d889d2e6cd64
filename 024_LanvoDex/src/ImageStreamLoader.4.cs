using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;

internal partial class ImageStreamLoader
{
	/// <summary>
	/// Runs the raw image stream through its filters
	/// and returns the decoded stream
	/// </summary>
	public Stream GetImage()
	{
		int key = 18;
		string filter = "";
		byte[] bits = new byte[DataStream().Length];
		bits = DataStream().ToArray();
		// bits keeps a byte copy of the undecoded stream and is passed to CreateImageStream in the
		// first branch; only the DeflateDecoder branch refreshes it, so a later branch sees
		// deflated bytes only if that branch ran earlier.
		MemoryStream ms = new MemoryStream(bits);
		if (Filters() != null && Filters().Length > 0)
		{
			// Filters are applied in array order, and each branch replaces ms with its own output,
			// so every filter reads the result of the one before it; a null or empty entry is
			// skipped and ms is left as it is.
			for (int i = 0; i < Filters().Length; i++)
			{
				// The previous decoder may have left ms positioned at its end, so each pass
				// rewinds it before reading.
				ms.Position = 0;
				filter = Filters()[i];
				if (string.IsNullOrEmpty(filter))
				{
					continue;
				}

				if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					// StreamTransformer is used only when both Ratio() and Scale() are under
					// 10000; otherwise the second test may build the image from the raw bits with
					// Ratio() and Scale() as width and height, and if neither test matches, ms
					// passes through unchanged.
					if ((ResolveName() == PdfNamedAction.b("", key) || ResolveName() == PdfNamedAction.b("", key) || ResolveName() == PdfNamedAction.b("", key))
						&& Ratio() < 10000f && Scale() < 10000f)
					{
						StreamTransformer transformer = new StreamTransformer(ms);
						MemoryStream stream = new MemoryStream();
						transformer.Transform(stream);
						stream.Position = 0;
						ms = stream;
					}
					else if (ResolveName() == PdfNamedAction.b("", key)
						|| (ResolveName() == PdfNamedAction.b("", key) && Ratio() < 10000f && Scale() < 10000f))
					{
						ms = CreateImageStream(GetColorSpace(ResolveName()), (int)Ratio(), (int)Scale(), bits);
					}
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					// Any exception thrown while inflating is caught and ignored, so ms keeps the
					// data it had before this filter and the loop continues with the next filter.
					try
					{
						// andg is set before decoding starts, so it stays true even when the
						// inflate step throws.
						andg = true;
						// These defaults (predictor 1, one colour, one column, 8 bits) are what
						// InflaterStream receives when ancv has no decode-parameter entry.
						int predictor = 1;
						int colors = 1;
						int columns = 1;
						int bitsPerComponent = 8;
						ms.Position = 0;
						PdfObject parms = null;
						if (ancv.ContainsKey(PdfNamedAction.b("", key)))
						{
							bitsPerComponent = (ancv.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
						}
						if (ancv.ContainsKey(PdfNamedAction.b("", key)))
						{
							// Finding the parameter entry resets bitsPerComponent to 8, which
							// overrides the value read just above unless decodeParms supplies its
							// own.
							bitsPerComponent = 8;
							parms = ancv.GetItem(PdfNamedAction.b("", key));
							if (parms is PdfReference && (parms as PdfReference).Target() is PdfDictionary)
							{
								parms = (parms as PdfReference).Target() as PdfDictionary;
							}
							PdfDictionary decodeParms = null;
							if (parms is PdfString)
							{
								decodeParms = CCITTFaxDecode.ParseParameters(parms as PdfString);
							}
							else if (parms is PdfArray)
							{
								PdfArray parmsArray = parms as PdfArray;
								// For an array of parameters, every dictionary or referenced
								// dictionary overwrites decodeParms, so the last one in the array
								// is the one used.
								for (int p = 0; p < parmsArray.GetCount(); p++)
								{
									if (parmsArray.GetItem(p) is PdfDictionary)
									{
										decodeParms = parmsArray.GetItem(p) as PdfDictionary;
									}
									else if (parmsArray.GetItem(p) is PdfReference)
									{
										decodeParms = (parmsArray.GetItem(p) as PdfReference).Target() as PdfDictionary;
									}
								}
							}
							else
							{
								decodeParms = parms as PdfDictionary;
							}
							if (decodeParms != null)
							{
								if (decodeParms.ContainsKey(PdfNamedAction.b("", key)))
								{
									predictor = (decodeParms.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.b("", key)))
								{
									colors = (decodeParms.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.b("", key)))
								{
									columns = (decodeParms.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
								}
								if (decodeParms.ContainsKey(PdfNamedAction.b("", key)))
								{
									bitsPerComponent = (decodeParms.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
								}
							}
						}
						// ReadHeader must run before Read, and ReturnSuccessBytes is set so the
						// loop below can collect the bytes produced up to an error.
						InflaterStream inflater = new InflaterStream(ms, predictor, colors, columns, bitsPerComponent);
						inflater.ReadHeader();
						inflater.SetErrorBehavior(InflaterStream.ErrorBehaviorEnum.ReturnSuccessBytes);
						MemoryStream output = new MemoryStream();
						byte[] buffer = new byte[4096];
						int count = 0;
						// Output is copied in 4096-byte chunks until Read returns 0.
						while ((count = inflater.Read(buffer, 0, 4096)) > 0)
						{
							output.Write(buffer, 0, count);
						}
						output.Position = 0;
						ms = output;
					}
					catch
					{
					}
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					andh = true;
					ms.Position = 0;
					byte[] byts = ms.ToArray();
					// The CCITT decoder receives the whole ancv dictionary instead of separately
					// parsed parameters.
					byte[] output = CCITTFaxDecode.Decode(ancv, byts);
					MemoryStream stream = new MemoryStream(output);
					stream.Position = 0;
					ms = stream;
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					ms.Position = 0;
					// Run-length decoding is called with no parameters.
					byte[] b = RunLengthDecode.Decode(ms.ToArray(), (PdfObject)null);
					MemoryStream stream = new MemoryStream(b);
					stream.Position = 0;
					ms = stream;
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					ASCIIHexDecode ahx = new ASCIIHexDecode();
					byte[] byts = ahx.Decode(ms.ToArray(), null);
					MemoryStream tmp = new MemoryStream(byts);
					tmp.Position = 0;
					ms = tmp;
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					ms = (MemoryStream)new DeflateDecoder().Decode(ms);
					// bits is refreshed here so a later CreateImageStream call sees the deflated
					// bytes instead of the raw ones.
					bits = ms.ToArray();
				}
				else if (filter == PdfNamedAction.b("", key) || filter == PdfNamedAction.b("", key))
				{
					ms = (MemoryStream)new LzwDecoder().Decode(ms);
				}
				else if (filter == PdfNamedAction.b("", key))
				{
					MemoryStream input = ms;
					BitmapStreamBuilder builder = new BitmapStreamBuilder();
					MemoryStream globals = new MemoryStream();
					byte[] decoded = null;
					// Global data is read only when ancv has the parameter entry and that entry,
					// or the first element of a parameter array, contains the globals key.
					if (ancv.ContainsKey(PdfNamedAction.b("", key)))
					{
						PdfDictionary parms = ancv.GetItem(PdfNamedAction.b("", key)) as PdfDictionary;
						if (parms == null)
						{
							PdfArray parmsArray = ancv.GetItem(PdfNamedAction.b("", key)) as PdfArray;
							parms = parmsArray.GetItem(0) as PdfDictionary;
						}
						if (parms.ContainsKey(PdfNamedAction.b("", key)))
						{
							globals = ReadGlobalsStream(parms);
						}
					}
					if (globals.Length > 0)
					{
						// Trimming Capacity to Length makes GetBuffer return exactly the written
						// bytes, without the unused tail of the internal buffer.
						globals.Capacity = (int)globals.Length;
						builder.SetGlobalData(globals.GetBuffer());
					}
					builder.SetData(input.ToArray());
					// Only page 0 is decoded; the builder and page are released right after their
					// data is taken.
					CodeBlock page = builder.GetPage(0);
					decoded = page.GetData(true);
					page = null;
					builder = null;

					// The target is a 1-bit-per-pixel bitmap, so GetPixelFormatSize gives 1 and
					// bytePerPixelTarget is 0, which selects the rounding branch: a width of 10
					// gives 10 / 8 = 1 plus 1 for the remainder of 2, so each row takes 2 bytes.
					Bitmap bmpTarget = new Bitmap((int)Ratio(), (int)Scale(), PixelFormat.Format1bppIndexed);
					BitmapData bmpDataTarget = bmpTarget.LockBits(new Rectangle(0, 0, (int)Ratio(), (int)Scale()), ImageLockMode.ReadWrite, bmpTarget.PixelFormat);
					int bppTarget = System.Drawing.Image.GetPixelFormatSize(bmpTarget.PixelFormat);
					int bytePerPixelTarget = bppTarget / 8;
					int widthBytesTarget = bytePerPixelTarget * (int)Ratio();
					if (bytePerPixelTarget == 3)
					{
						widthBytesTarget = bytePerPixelTarget * (int)Ratio();
					}
					else if (bytePerPixelTarget == 0)
					{
						widthBytesTarget = (int)Ratio() * bppTarget / 8;
						if ((int)Ratio() * bppTarget % 8 != 0)
						{
							widthBytesTarget++;
						}
					}
					else if (bytePerPixelTarget == 1)
					{
						widthBytesTarget = bmpTarget.Width;
					}
					int destIndex = 0;
					long scanTarget = bmpDataTarget.Scan0.ToInt64();
					for (int z = 0; z < bmpDataTarget.Height; z++)
					{
						// Rows are copied one at a time because Stride can be wider than the
						// packed row in decoded; the source advances by the packed width and the
						// destination by Stride.
						Marshal.Copy(decoded, destIndex, new IntPtr(scanTarget), widthBytesTarget);
						destIndex += widthBytesTarget;
						scanTarget += bmpDataTarget.Stride;
					}
					bmpTarget.UnlockBits(bmpDataTarget);
					Image img = bmpTarget;
					MemoryStream stream = new MemoryStream();
					// The filled bitmap is encoded as PNG, and that PNG stream becomes the
					// filter's output.
					img.Save(stream, ImageFormat.Png);
					bmpDataTarget = null;
					img.Dispose();
					img = null;
					stream.Position = 0;
					ms = stream;
				}
				else if (filter == PdfNamedAction.b("", key))
				{
					bool matchesColorSpace = false;
					if (ResolveName() == PdfNamedAction.b("", key))
					{
						matchesColorSpace = true;
					}
					// The read starts at the position set at the top of the loop, which is 0.
					byte[] data = new byte[ms.Length];
					ms.Read(data, 0, data.Length);
					Bitmap bitmap = (Bitmap)J2kImage.FromStream(new MemoryStream(data), matchesColorSpace);
					MemoryStream result = null;
					// When the colour-space test or anct matches, CreateImageStream builds the
					// output from the decoded bitmap; if that test fails or the call yields null,
					// the bitmap is saved as BMP instead.
					if (ResolveName() == PdfNamedAction.b("", key) || anct == PdfNamedAction.b("", key))
					{
						result = CreateImageStream(GetColorSpace(ResolveName()), bitmap.Width, bitmap.Height, bitmap);
					}
					if (result == null)
					{
						result = new MemoryStream();
						bitmap.Save(result, ImageFormat.Bmp);
					}
					bitmap.Dispose();
					bitmap = null;
					result.Position = 0;
					ms = result;
				}
			}
		}

		// The stream is rewound so the caller reads from the start; with no filters it holds a
		// copy of the raw data.
		ms.Position = 0;
		return ms;
	}

	/// <summary>
	/// Each complete 3-byte triple is replaced by 255 minus each byte, so (10, 200, 255) becomes
	/// (245, 55, 0); one or two trailing bytes that do not fill a triple stay 0 in the result.
	/// </summary>
	private byte[] InvertedImage(byte[] data)
	{
		byte[] newdata = new byte[data.Length];
		int newindex = 0;
		for (int i = 0; i + 2 < data.Length; i += 3)
		{
			int r = (int)data[i] & 0xFF;
			int g = (int)data[i + 1] & 0xFF;
			int b = (int)data[i + 2] & 0xFF;
			// invert
			newdata[newindex++] = (byte)(255 - r);
			newdata[newindex++] = (byte)(255 - g);
			newdata[newindex++] = (byte)(255 - b);
		}
		return newdata;
	}

	/// <summary>
	/// The entry may be an indirect reference, which is resolved through Target(); the method
	/// returns 0 when ancv is null or the key is absent.
	/// </summary>
	private float ReadNumber()
	{
		int key = 14;
		float value = 0f;
		if (ancv != null && ancv.ContainsKey(PdfNamedAction.b("", key)))
		{
			PdfReference reference = ancv.GetItem(PdfNamedAction.b("", key)) as PdfReference;
			if (reference != null)
			{
				value = (reference.Target() as PdfNumber).ToFloat();
			}
			else
			{
				value = (ancv.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToFloat();
			}
		}
		return value;
	}

	/// <summary>
	/// Unlike ReadNumber, this reads only a direct number; it returns 0 when ancv is null or the
	/// key is absent.
	/// </summary>
	private int ReadInteger()
	{
		int key = 12;
		int value = 0;
		if (ancv != null && ancv.ContainsKey(PdfNamedAction.b("", key)))
		{
			value = (ancv.GetItem(PdfNamedAction.b("", key)) as PdfNumber).ToInt();
		}
		return value;
	}
}
