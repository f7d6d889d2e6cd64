internal partial class ImageDecoder
{
	/// <summary>
	/// Runs the raw bytes of DataStream through each entry of Filters in order, so every filter
	/// reads the output of the one before it. It returns a MemoryStream positioned at 0. When
	/// Filters is null or empty, the result is a fresh stream over a copy of DataStream's bytes.
	/// Filters that are null, empty or not found in the lookup table are skipped, and the stream
	/// passes on unchanged.
	/// </summary>
	public System.IO.Stream DecodeImageStream()
	{
		string filter = "";
		// Cases 0/1 still read this original byte array, unless cases 10/11 have replaced it
		// earlier in the chain.
		byte[] data = DataStream.ToArray();
		System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
		if (Filters == null || Filters.Length <= 0)
		{
			stream.Position = 0L;
			return stream;
		}
		for (int index = 0; index < Filters.Length; index++)
		{
			// Every decoder below reads from position 0, so the position is reset before each
			// filter, whatever the previous filter left behind.
			stream.Position = 0L;
			filter = Filters[index];
			if (string.IsNullOrEmpty(filter))
			{
				continue;
			}
			// The name-to-case table is built lazily on first use and kept on OperatorTable, so
			// later calls reuse it. Most cases are reached by two names: 0/1, 2/3 and so on up to
			// 12/13. Cases 14 and 15 each have one.
			if (OperatorTable.FilterIndexes == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(16);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1), 15);
				OperatorTable.FilterIndexes = dictionary;
			}
			int filterIndex;
			if (!OperatorTable.FilterIndexes.TryGetValue(filter, out filterIndex))
			{
				continue;
			}
			switch (filterIndex)
			{
			// The stream is compressed only when the resolved image name matches one of three
			// values and both dimensions are under 10000. Otherwise, for two other names, the
			// bytes are converted using the colour space. Any other name leaves the stream
			// unchanged.
			case 0:
			case 1:
				if ((ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)
					|| ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)
					|| ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1))
					&& Resolution < 10000f && Scale < 10000f)
				{
					StreamCompressor compressor = new StreamCompressor(stream);
					System.IO.MemoryStream compressed = new System.IO.MemoryStream();
					compressor.WriteTo(compressed);
					compressed.Position = 0L;
					stream = compressed;
				}
				else if (ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)
					|| (ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1) && Resolution < 10000f && Scale < 10000f))
				{
					// This reads the byte array 'data', not the current stream. So the output of
					// an earlier filter in the chain reaches this call only if cases 10/11 ran
					// before it.
					stream = ConvertImageBytes(GetColorSpace(ResolveImageName()), (int)Resolution, (int)Scale, data);
				}
				break;
			case 2:
			case 3:
				try
				{
					isInline = true;
					// These defaults apply when neither the resources nor the decode parameters
					// give a value. For example, with no parameters the predictor is 1, with 1
					// colour, 1 column and 8 bits.
					int predictor = 1;
					int colors = 1;
					int columns = 1;
					int bitsPerComponent = 8;
					stream.Position = 0L;
					PdfObject decodeParms = null;
					if (resources.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
					{
						bitsPerComponent = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfNumber).IntValue();
					}
					if (resources.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
					{
						// When decode parameters exist, the resource-level bit depth is discarded
						// and reset to 8, and only the parameters can then change it.
						bitsPerComponent = 8;
						decodeParms = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1));
						if (decodeParms is PdfReference && (decodeParms as PdfReference).Dereference() is PdfDictionary)
						{
							decodeParms = (decodeParms as PdfReference).Dereference() as PdfDictionary;
						}
						PdfDictionary parms = null;
						if (decodeParms is PdfString)
						{
							parms = LanvoDex.General.Render.Decode.CCITTFaxDecode.Decode(decodeParms as PdfString);
						}
						else if (decodeParms is PdfArray)
						{
							PdfArray parmsArray = decodeParms as PdfArray;
							// In an array, every element that is a dictionary or dereferences to
							// one overwrites parms, so the last such element wins.
							for (int i = 0; i < parmsArray.Count(); i++)
							{
								if (parmsArray.Get(i) is PdfDictionary)
								{
									parms = parmsArray.Get(i) as PdfDictionary;
								}
								else if (parmsArray.Get(i) is PdfReference)
								{
									parms = (parmsArray.Get(i) as PdfReference).Dereference() as PdfDictionary;
								}
							}
						}
						else
						{
							parms = decodeParms as PdfDictionary;
						}
						if (parms != null)
						{
							if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
							{
								predictor = (parms.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfNumber).IntValue();
							}
							if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
							{
								colors = (parms.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfNumber).IntValue();
							}
							if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
							{
								columns = (parms.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfNumber).IntValue();
							}
							if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
							{
								bitsPerComponent = (parms.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfNumber).IntValue();
							}
						}
					}
					PredictorDecodeStream predictorStream = new PredictorDecodeStream(stream, predictor, colors, columns, bitsPerComponent);
					predictorStream.Initialize();
					// ReturnSuccessBytes is set before reading, so a decode error should still
					// yield the bytes produced up to that point.
					predictorStream.SetErrorBehavior(PredictorDecodeStream.ErrorBehaviorEnum.ReturnSuccessBytes);
					System.IO.MemoryStream decoded = new System.IO.MemoryStream();
					byte[] buffer = new byte[4096];
					int read = 0;
					// The stream is copied in 4096-byte chunks until Read returns 0. If anything
					// in this block throws, the catch discards the error and the stream stays as
					// this filter received it, although isInline has already been set.
					while ((read = predictorStream.Read(buffer, 0, 4096)) > 0)
					{
						decoded.Write(buffer, 0, read);
					}
					decoded.Position = 0L;
					stream = decoded;
				}
				catch
				{
				}
				break;
			case 4:
			case 5:
			{
				// This flag records on the instance that a fax-style filter was applied. The
				// decode parameters come from the whole resources dictionary, not from a
				// per-filter entry.
				ccittFilterUsed = true;
				stream.Position = 0L;
				byte[] faxData = stream.ToArray();
				byte[] faxDecoded = LanvoDex.General.Render.Decode.CCITTFaxDecode.Decode(resources, faxData);
				System.IO.MemoryStream faxStream = new System.IO.MemoryStream(faxDecoded);
				faxStream.Position = 0L;
				stream = faxStream;
				break;
			}
			case 6:
			case 7:
			{
				stream.Position = 0L;
				byte[] runLengthDecoded = LanvoDex.General.Render.Decode.RunLengthDecode.Decode(stream.ToArray(), null);
				System.IO.MemoryStream runLengthStream = new System.IO.MemoryStream(runLengthDecoded);
				runLengthStream.Position = 0L;
				stream = runLengthStream;
				break;
			}
			case 8:
			case 9:
			{
				LanvoDex.General.Render.Decode.ASCIIHexDecode hexDecoder = new LanvoDex.General.Render.Decode.ASCIIHexDecode();
				byte[] hexDecoded = hexDecoder.Decode(stream.ToArray(), null);
				System.IO.MemoryStream hexStream = new System.IO.MemoryStream(hexDecoded);
				hexStream.Position = 0L;
				stream = hexStream;
				break;
			}
			case 10:
			case 11:
				// The decoded bytes are also copied back into 'data', so a later case 0/1
				// conversion works on the decoded content.
				stream = (System.IO.MemoryStream)new StreamEncoder().Decode(stream);
				data = stream.ToArray();
				break;
			case 12:
			case 13:
				stream = (System.IO.MemoryStream)new StreamDeflater().Decode(stream);
				break;
			case 14:
			{
				System.IO.MemoryStream encodedStream = stream;
				DecodeContext decodeContext = new DecodeContext();
				System.IO.MemoryStream globalsStream = new System.IO.MemoryStream();
				byte[] pixels = null;
				// Global data comes from the decode parameters, which are either a dictionary or
				// an array whose first element is used. If neither carries the entry, the block is
				// decoded without globals.
				if (resources.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
				{
					PdfDictionary parms = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfDictionary;
					if (parms == null)
					{
						PdfArray parmsArray = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)) as PdfArray;
						parms = parmsArray.Get(0) as PdfDictionary;
						if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
						{
							globalsStream = ReadEmbeddedStream(parms);
						}
					}
					else if (parms.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1)))
					{
						globalsStream = ReadEmbeddedStream(parms);
					}
					if (globalsStream.Length > 0L)
					{
						// Trimming Capacity to Length makes GetBuffer return exactly the written
						// bytes, with no unused tail.
						globalsStream.Capacity = (int)globalsStream.Length;
						decodeContext.SetGlobalData(globalsStream.GetBuffer());
					}
				}
				decodeContext.LoadData(encodedStream.ToArray());
				// Only block 0 is decoded. Its pixels are written into a 1-bit indexed bitmap,
				// with Resolution as the width and Scale as the height.
				DecodeBlock block = decodeContext.GetBlock(0);
				pixels = block.GetData(true);
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)Resolution, (int)Scale, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
				System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Resolution, (int)Scale), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
				int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
				int bytesPerPixel = bitsPerPixel / 8;
				int rowLength = bytesPerPixel * (int)Resolution;
				// At 1 bit per pixel, bytesPerPixel is 0, so the row length is the width rounded
				// up to whole bytes. For example, a width of 100 gives 100/8 = 12, with remainder
				// 4, so 13.
				if (bytesPerPixel == 0)
				{
					rowLength = (int)Resolution * bitsPerPixel / 8;
					if ((int)Resolution * bitsPerPixel % 8 != 0)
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
				int rowCount = bitmap.Height;
				// The row length is capped at the bitmap stride so a copy never runs past a scan
				// line.
				if (rowLength > System.Math.Abs(bitmapData.Stride))
				{
					rowLength = System.Math.Abs(bitmapData.Stride);
				}
				for (int row = 0; row < rowCount; row++)
				{
					// Copying stops at the first row the decoded pixels cannot fill completely.
					// The remaining rows keep whatever the new bitmap held.
					if (pixels == null || offset + rowLength > pixels.Length)
					{
						break;
					}
					System.Runtime.InteropServices.Marshal.Copy(pixels, offset, new System.IntPtr(scanLine), rowLength);
					offset += rowLength;
					scanLine += bitmapData.Stride;
				}
				bitmap.UnlockBits(bitmapData);
				System.Drawing.Image image = bitmap;
				System.IO.MemoryStream pngStream = new System.IO.MemoryStream();
				image.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
				image.Dispose();
				pngStream.Position = 0L;
				stream = pngStream;
				break;
			}
			case 15:
			{
				bool useEmbeddedColorTable = false;
				if (ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1))
				{
					useEmbeddedColorTable = true;
				}
				// The whole stream is read in one call. The position was reset to 0 at the top of
				// the loop.
				byte[] jpxData = new byte[stream.Length];
				stream.Read(jpxData, 0, jpxData.Length);
				System.Drawing.Bitmap jpxImage = (System.Drawing.Bitmap)LanvoDex.General.Render.Decode.Jpeg2000.J2kImage.FromStream(new System.IO.MemoryStream(jpxData), useEmbeddedColorTable);
				System.IO.MemoryStream converted = null;
				if (ResolveImageName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1) || filterName == LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 1))
				{
					converted = ConvertBitmapPixels(GetColorSpace(ResolveImageName()), jpxImage.Width, jpxImage.Height, jpxImage);
				}
				// When no colour-space conversion ran, or the conversion returned null, the
				// decoded bitmap is saved as BMP instead.
				if (converted == null)
				{
					converted = new System.IO.MemoryStream();
					jpxImage.Save(converted, System.Drawing.Imaging.ImageFormat.Bmp);
				}
				jpxImage.Dispose();
				converted.Position = 0L;
				stream = converted;
				break;
			}
			}
		}
		stream.Position = 0L;
		return stream;
	}

	/// <summary>
	/// Returns a new array in which each complete 3-byte group is replaced by 255 minus each byte.
	/// For example, 200, 10, 0 becomes 55, 245, 255. If the length is not a multiple of 3, the
	/// trailing one or two bytes come out as 0, because the result array starts zeroed.
	/// </summary>
	private byte[] InvertRgbPixels(byte[] pixels)
	{
		byte[] array = new byte[pixels.Length];
		int num = 0;
		for (int i = 0; i + 2 < pixels.Length; i += 3)
		{
			double num2 = pixels[i] & 0xFF;
			double num3 = pixels[i + 1] & 0xFF;
			double num4 = pixels[i + 2] & 0xFF;
			array[num++] = (byte)(255.0 - num2);
			array[num++] = (byte)(255.0 - num3);
			array[num++] = (byte)(255.0 - num4);
		}
		return array;
	}

	/// <summary>
	/// Returns 0 when resources is null or lacks the entry. A reference is followed to its number,
	/// and otherwise the entry itself is read as a number.
	/// </summary>
	private float GetResourceFloat()
	{
		float value = 0f;
		if (resources != null && resources.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 3)))
		{
			PdfReference reference = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 3)) as PdfReference;
			if (reference != null)
			{
				value = (reference.Dereference() as PdfNumber).FloatValue();
			}
			else
			{
				value = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 3)) as PdfNumber).FloatValue();
			}
		}
		return value;
	}

	/// <summary>
	/// Returns 0 when resources is null or lacks the entry. Unlike GetResourceFloat, it does not
	/// follow references; the entry is read directly as a number.
	/// </summary>
	private int GetResourceInt()
	{
		int value = 0;
		if (resources != null && resources.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 6)))
		{
			value = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("\0", 6)) as PdfNumber).IntValue();
		}
		return value;
	}
}
