/*
 * Reads a BMP stream's headers into pixel size, bit depth, colour masks and a palette, then on
 * Save decodes the pixel data and writes it into the PDF image stream. Every constructor ends in
 * ReadHeader. ReadHeader sets Reader, picks ColorType from header size, compression value and bit
 * depth, and reads any palette into PixelBuffer. The pixel readers carry on from wherever
 * ReadHeader left Reader and do not seek to the data offset. Save calls ReadImageData, which
 * dispatches on ColorType to a row reader or RLE decoder; each puts rows in top-down order and
 * passes the bytes to WriteIndexedImage or WriteImage. Save then releases Reader, Metadata and
 * PixelBuffer, so its work happens once.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal sealed partial class BmpImage : PdfImage
{
	#region image width 
	/// <summary>
	/// Ширина изображения, пиксели
	/// </summary>
	public override int Width
	{
		get { return PixelWidth; }
	}
	#endregion
	#region image height 
	/// <summary>
	/// Высота изображения, пиксели
	/// </summary>
	public override int Height
	{
		// ReadHeader stores the absolute value, so this is positive even when the header height
		// was negative for a top-down file.
		get { return PixelHeight; }
	}
	#endregion
	#region horizontal resolution 
	/// <summary>
	/// ДПИ по горизонтали
	/// </summary>
	public override float HorizontalResolution
	{
		// Fixed DPI from PdfUnitConvertor; the pixels-per-meter values read from the header go
		// only into Metadata and do not change this.
		get { return PdfUnitConvertor.HorizontalDpi; }
	}
	#endregion
	#region vertical resolution
	/// <summary>
	/// ДПИ по вертикали
	/// </summary>
	public override float VerticalResolution
	{
		get { return PdfUnitConvertor.VerticalDpi; }
	}
	#endregion
	/// <summary>
	/// недоступен
	/// </summary>
	internal override System.Drawing.Image GetBitmap
	{
		// No System.Drawing image is built for BMP input, so callers always get null.
		get { return null; }
	}
	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="file">Bmp-поток</param>
	/// <param name="skipHeader">поток без заголовка файла BMP</param>
	/// <param name="length">размер данных</param>
	internal BmpImage(System.IO.Stream file, bool skipHeader, int length)
	{
		// Metadata must exist before ReadHeader fills it. EndOffset starts as the given length and
		// CurrentOffset as 0; reading the file header replaces both, and when the header is
		// skipped the 0 offset later becomes the info header size.
		Metadata = new Dictionary<string, object>();
		EndOffset = length;
		CurrentOffset = 0L;
		ReadHeader(file, skipHeader);
	}
	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="stream">Поток с изображением</param>
	public BmpImage(System.IO.Stream stream) : this((System.IO.Stream)StreamHelper.CopyToMemory(stream), false, 0)
	{
	}
	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="file">путь к изображению</param>
	public BmpImage(string file) : this(System.IO.File.ReadAllBytes(file))
	{
	}
	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="bmpFile">Массив байтов с bmp-изображением</param>
	public BmpImage(byte[] bmpFile) : this((System.IO.Stream)new System.IO.MemoryStream(bmpFile))
	{
	}
	/// <summary>
	/// Загрузить bmp-поток
	/// </summary>
	/// <param name="file">bmp-поток</param>
	/// <param name="skipHeader">поток без заголовка файла BMP</param>
	private void ReadHeader(System.IO.Stream file, bool skipHeader)
	{
		int key = 0;
		// A stream passed with skipHeader set, or one already buffered, is used as it is; any
		// other stream is wrapped.
		if (skipHeader || file is BufferedStream)
		{
			Reader = file;
		}
		else
		{
			Reader = new BufferedStream(file);
		}
		if (!skipHeader)
		{
			// The file header is a two-byte signature, a 4-byte value kept in EndOffset, two
			// skipped 16-bit words and a 4-byte offset kept in CurrentOffset: 2+4+2+2+4 = 14
			// bytes, the 14 subtracted in the palette sizes below. A wrong signature byte throws.
			if (ReadUInt8(Reader) != 66)
			{
				throw new Exception(PdfNamedAction.Decode("", key));
			}
			if (ReadUInt8(Reader) != 77)
			{
				throw new Exception(PdfNamedAction.Decode("", key));
			}
			EndOffset = ReadDWord(Reader);
			ReadWord(Reader);
			ReadWord(Reader);
			CurrentOffset = ReadDWord(Reader);
		}
		// A 12-byte header holds width and height as unsigned 16-bit words; every other size holds
		// them as signed 32-bit values, and their sign later gives the row order.
		long headerSize = ReadDWord(Reader);
		if (headerSize == 12L)
		{
			PixelWidth = ReadWord(Reader);
			PixelHeight = ReadWord(Reader);
		}
		else
		{
			PixelWidth = ReadLong(Reader);
			PixelHeight = ReadLong(Reader);
		}
		int planes = ReadWord(Reader);
		BitDepth = ReadWord(Reader);
		// Planes are only recorded in Metadata; nothing else in this class reads them.
		Metadata[PdfNamedAction.Decode("", key)] = planes;
		Metadata[PdfNamedAction.Decode("", key)] = BitDepth;
		ParseState = 3;
		// With no file header there is no data offset, so it becomes headerSize, which sends the
		// palette code below into its default-size branch.
		if (CurrentOffset == 0L)
		{
			CurrentOffset = headerSize;
		}
		int paletteSize;
		if (headerSize == 12L)
		{
			Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
			// Only bit depths 1, 4, 8 and 24 get a ColorType here; any other depth leaves
			// ColorType as it was.
			if (BitDepth == 1)
			{
				ColorType = 0;
			}
			else if (BitDepth == 4)
			{
				ColorType = 1;
			}
			else if (BitDepth == 8)
			{
				ColorType = 2;
			}
			else if (BitDepth == 24)
			{
				ColorType = 3;
			}
			// The palette fills the gap between the end of the info header and the pixel data.
			// Example: offset 14+12+768 = 794 gives (794-14-12)/3 = 256 three-byte entries, 768
			// bytes.
			int entries = (int)((CurrentOffset - 14L - headerSize) / 3L);
			paletteSize = entries * 3;
			// Defaults when no gap is known: 6 bytes is 2 entries of 3, 48 is 16, 768 is 256, and
			// 24-bit has none; CurrentOffset then points just past the palette.
			if (CurrentOffset == headerSize)
			{
				switch (ColorType)
				{
					case 0:
						paletteSize = 6;
						break;
					case 1:
						paletteSize = 48;
						break;
					case 2:
						paletteSize = 768;
						break;
					case 3:
						paletteSize = 0;
						break;
				}
				CurrentOffset = headerSize + paletteSize;
			}
			ReadPalette(paletteSize);
		}
		else
		{
			// Format2 is the compression field: ReadImageData reads plain rows for 0, 8-bit RLE
			// for 1 and 4-bit RLE for 2, and 3 takes the explicit-mask path below.
			Format2 = ReadDWord(Reader);
			ImageSize = ReadDWord(Reader);
			XPixelsPerMeter = ReadLong(Reader);
			YPixelsPerMeter = ReadLong(Reader);
			long colorsUsed = ReadDWord(Reader);
			long colorsImportant = ReadDWord(Reader);
			switch ((int)Format2)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
					break;
			}
			Metadata[PdfNamedAction.Decode("", key)] = XPixelsPerMeter;
			Metadata[PdfNamedAction.Decode("", key)] = YPixelsPerMeter;
			Metadata[PdfNamedAction.Decode("", key)] = colorsUsed;
			Metadata[PdfNamedAction.Decode("", key)] = colorsImportant;
			// Headers of 40, 52 or 56 bytes share this path, 108 bytes takes the next one, and any
			// other size throws.
			if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
			{
				switch ((int)Format2)
				{
					case 0:
					case 1:
					case 2:
					{
						// For 16 bits the default masks 31744, 992 and 31 select bits 10–14, 5–9
						// and 0–4; for 32 bits 16711680, 65280 and 255 select bytes 2, 1 and 0.
						if (BitDepth == 1)
						{
							ColorType = 4;
						}
						else if (BitDepth == 4)
						{
							ColorType = 5;
						}
						else if (BitDepth == 8)
						{
							ColorType = 6;
						}
						else if (BitDepth == 24)
						{
							ColorType = 7;
						}
						else if (BitDepth == 16)
						{
							ColorType = 8;
							RedMask = 31744;
							GreenMask = 992;
							BlueMask = 31;
							Metadata[PdfNamedAction.Decode("", key)] = RedMask;
							Metadata[PdfNamedAction.Decode("", key)] = GreenMask;
							Metadata[PdfNamedAction.Decode("", key)] = BlueMask;
						}
						else if (BitDepth == 32)
						{
							ColorType = 9;
							RedMask = 16711680;
							GreenMask = 65280;
							BlueMask = 255;
							Metadata[PdfNamedAction.Decode("", key)] = RedMask;
							Metadata[PdfNamedAction.Decode("", key)] = GreenMask;
							Metadata[PdfNamedAction.Decode("", key)] = BlueMask;
						}
						// Headers of 52 bytes or more store the masks explicitly, and those
						// replace the defaults just set.
						if (headerSize >= 52L)
						{
							RedMask = (int)ReadDWord(Reader);
							GreenMask = (int)ReadDWord(Reader);
							BlueMask = (int)ReadDWord(Reader);
							Metadata[PdfNamedAction.Decode("", key)] = RedMask;
							Metadata[PdfNamedAction.Decode("", key)] = GreenMask;
							Metadata[PdfNamedAction.Decode("", key)] = BlueMask;
						}
						if (headerSize == 56L)
						{
							Compression = (int)ReadDWord(Reader);
							Metadata[PdfNamedAction.Decode("", key)] = Compression;
						}
						// Example for a 40-byte header with data at offset 1078: (1078-14-40)/4 =
						// 256 four-byte entries, 1024 bytes.
						int entries = (int)((CurrentOffset - 14L - headerSize) / 4L);
						paletteSize = entries * 4;
						// A colorsUsed of 0 means the full palette for the depth: 2, 16 or 256
						// entries of 4 bytes. Other colour types read none.
						if (CurrentOffset == headerSize)
						{
							switch (ColorType)
							{
								case 4:
									paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
									break;
								case 5:
									paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
									break;
								case 6:
									paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
									break;
								default:
									paletteSize = 0;
									break;
							}
							CurrentOffset = headerSize + paletteSize;
						}
						ReadPalette(paletteSize);
						Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
						break;
					}
					case 3:
						// With Format2 3 only 16 and 32 bits get a ColorType. The three masks are
						// always read from the stream, and a palette is read only when colorsUsed
						// is nonzero.
						if (BitDepth == 16)
						{
							ColorType = 8;
						}
						else if (BitDepth == 32)
						{
							ColorType = 9;
						}
						RedMask = (int)ReadDWord(Reader);
						GreenMask = (int)ReadDWord(Reader);
						BlueMask = (int)ReadDWord(Reader);
						if (headerSize == 56L)
						{
							Compression = (int)ReadDWord(Reader);
							Metadata[PdfNamedAction.Decode("", key)] = Compression;
						}
						Metadata[PdfNamedAction.Decode("", key)] = RedMask;
						Metadata[PdfNamedAction.Decode("", key)] = GreenMask;
						Metadata[PdfNamedAction.Decode("", key)] = BlueMask;
						if (colorsUsed != 0L)
						{
							paletteSize = (int)colorsUsed * 4;
							ReadPalette(paletteSize);
						}
						Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
						break;
					// Compression values above 3 are rejected here.
					default:
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			}
			else if (headerSize == 108L)
			{
				Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
				// The 108-byte header fields are read in this order whether or not they are used:
				// masks, Compression, colour space type, nine endpoint values and three gamma
				// values. Reading them all puts the reader past the header.
				RedMask = (int)ReadDWord(Reader);
				GreenMask = (int)ReadDWord(Reader);
				BlueMask = (int)ReadDWord(Reader);
				Compression = (int)ReadDWord(Reader);
				long colorSpaceType = ReadDWord(Reader);
				int redX = ReadLong(Reader);
				int redY = ReadLong(Reader);
				int redZ = ReadLong(Reader);
				int greenX = ReadLong(Reader);
				int greenY = ReadLong(Reader);
				int greenZ = ReadLong(Reader);
				int blueX = ReadLong(Reader);
				int blueY = ReadLong(Reader);
				int blueZ = ReadLong(Reader);
				long gammaRed = ReadDWord(Reader);
				long gammaGreen = ReadDWord(Reader);
				long gammaBlue = ReadDWord(Reader);
				if (BitDepth == 1)
				{
					ColorType = 10;
				}
				else if (BitDepth == 4)
				{
					ColorType = 11;
				}
				else if (BitDepth == 8)
				{
					ColorType = 12;
				}
				else if (BitDepth == 16)
				{
					ColorType = 13;
					// The default masks apply only to uncompressed data; for other Format2 values
					// the masks just read stay.
					if ((int)Format2 == 0)
					{
						RedMask = 31744;
						GreenMask = 992;
						BlueMask = 31;
					}
				}
				else if (BitDepth == 24)
				{
					ColorType = 14;
				}
				else if (BitDepth == 32)
				{
					ColorType = 15;
					if ((int)Format2 == 0)
					{
						RedMask = 16711680;
						GreenMask = 65280;
						BlueMask = 255;
					}
				}
				Metadata[PdfNamedAction.Decode("", key)] = RedMask;
				Metadata[PdfNamedAction.Decode("", key)] = GreenMask;
				Metadata[PdfNamedAction.Decode("", key)] = BlueMask;
				Metadata[PdfNamedAction.Decode("", key)] = Compression;
				int entries = (int)((CurrentOffset - 14L - headerSize) / 4L);
				paletteSize = entries * 4;
				if (CurrentOffset == headerSize)
				{
					switch (ColorType)
					{
						case 10:
							paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
							break;
						case 11:
							paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
							break;
						case 12:
							paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
							break;
						default:
							paletteSize = 0;
							break;
					}
					CurrentOffset = headerSize + paletteSize;
				}
				ReadPalette(paletteSize);
				// Colour space type 0 records its endpoints and gammas and then throws, 2 throws,
				// and 1 or any other value lets loading continue.
				switch ((int)colorSpaceType)
				{
					case 0:
						Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
						Metadata[PdfNamedAction.Decode("", key)] = redX;
						Metadata[PdfNamedAction.Decode("", key)] = redY;
						Metadata[PdfNamedAction.Decode("", key)] = redZ;
						Metadata[PdfNamedAction.Decode("", key)] = greenX;
						Metadata[PdfNamedAction.Decode("", key)] = greenY;
						Metadata[PdfNamedAction.Decode("", key)] = greenZ;
						Metadata[PdfNamedAction.Decode("", key)] = blueX;
						Metadata[PdfNamedAction.Decode("", key)] = blueY;
						Metadata[PdfNamedAction.Decode("", key)] = blueZ;
						Metadata[PdfNamedAction.Decode("", key)] = gammaRed;
						Metadata[PdfNamedAction.Decode("", key)] = gammaGreen;
						Metadata[PdfNamedAction.Decode("", key)] = gammaBlue;
						throw new Exception(PdfNamedAction.Decode("", key));
					case 1:
						Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
						break;
					case 2:
						Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			}
			else
			{
				Metadata[PdfNamedAction.Decode("", key)] = PdfNamedAction.Decode("", key);
				throw new Exception(PdfNamedAction.Decode("", key));
			}
		}
		// A positive height means rows are stored bottom-up. A negative or zero height means
		// top-down and is replaced by its absolute value; for example -100 becomes 100 with
		// IsBottomUp false.
		if (PixelHeight <= 0)
		{
			IsBottomUp = false;
			PixelHeight = Math.Abs(PixelHeight);
		}
		else
		{
			IsBottomUp = true;
		}
		// ParseState is 1 for palette depths and 3 for 16 bits, 24 bits and any other depth; 32
		// bits gets 4 only when Compression is nonzero.
		if (BitDepth == 1 || BitDepth == 4 || BitDepth == 8)
		{
			ParseState = 1;
			return;
		}
		if (BitDepth == 16)
		{
			ParseState = 3;
			return;
		}
		if (BitDepth == 32)
		{
			ParseState = Compression == 0 ? 3 : 4;
			return;
		}
		ParseState = 3;
	}
	/// <summary>
	/// Turns the raw palette in PixelBuffer into 3-byte PDF entries, reversing the first three
	/// bytes of each entry and dropping the fourth when entrySize is 4. Example: 1024 bytes with
	/// entrySize 4 give 256 entries and a 768-byte result. Returns null when no palette was read.
	/// </summary>
	private byte[] GetPalette(int entrySize)
	{
		if (PixelBuffer == null)
		{
			return null;
		}
		byte[] result = new byte[PixelBuffer.Length / entrySize * 3];
		int count = PixelBuffer.Length / entrySize;
		for (int i = 0; i < count; i++)
		{
			int source = i * entrySize;
			int target = i * 3;
			result[target + 2] = PixelBuffer[source++];
			result[target + 1] = PixelBuffer[source++];
			result[target] = PixelBuffer[source];
		}
		return result;
	}
	private void ReadImageData()
	{
		int key = 2;
		byte[] data;
		// Types 0–2 use 3-byte palette entries, and 4–6 and 10–12 use 4-byte ones. 24-bit data
		// becomes 3-byte pixels, and 16- and 32-bit data goes through the mask reader. Types 5 and
		// 11 accept Format2 0 or 2, and 6 and 12 accept 0 or 1; any other value throws. An
		// unlisted ColorType writes nothing.
		switch (ColorType)
		{
			case 0:
				Read1BitImage(3);
				return;
			case 1:
				Read4BitImage(3);
				return;
			case 2:
				Read8BitImage(3);
				return;
			case 3:
				data = new byte[PixelWidth * PixelHeight * 3];
				Read24BitImage(data);
				return;
			case 4:
				Read1BitImage(4);
				return;
			case 5:
				switch ((int)Format2)
				{
					case 0:
						Read4BitImage(4);
						return;
					case 2:
						ReadRle4Image();
						return;
					default:
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			case 6:
				switch ((int)Format2)
				{
					case 0:
						Read8BitImage(4);
						return;
					case 1:
						ReadRle8Image();
						return;
					default:
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			case 7:
				data = new byte[PixelWidth * PixelHeight * 3];
				Read24BitImage(data);
				return;
			case 8:
				ReadBitFieldsImage(false);
				return;
			case 9:
				ReadBitFieldsImage(true);
				return;
			case 10:
				Read1BitImage(4);
				return;
			case 11:
				switch ((int)Format2)
				{
					case 0:
						Read4BitImage(4);
						return;
					case 2:
						ReadRle4Image();
						return;
					default:
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			case 12:
				switch ((int)Format2)
				{
					case 0:
						Read8BitImage(4);
						return;
					case 1:
						ReadRle8Image();
						return;
					default:
						throw new Exception(PdfNamedAction.Decode("", key));
				}
			case 13:
				ReadBitFieldsImage(false);
				return;
			case 14:
				data = new byte[PixelWidth * PixelHeight * 3];
				Read24BitImage(data);
				return;
			case 15:
				ReadBitFieldsImage(true);
				return;
		}
	}
	private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		int key = 16;
		((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(bitsPerComponent));
		// The compressed bytes are kept only when they are strictly shorter; otherwise the raw
		// bytes are stored and no filter entry is set.
		byte[] compressed = DataUtils.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(compressed.Length));
		}
		// The colour space array holds two names, the highest palette index and the palette bytes;
		// 256 entries give a highest index of 255.
		ArrayObject colorSpace = new ArrayObject();
		colorSpace.Add(new NameObject(PdfNamedAction.Decode("", key)));
		colorSpace.Add(new NameObject(PdfNamedAction.Decode("", key)));
		byte[] palette = GetPalette(paletteEntrySize);
		int length = palette.Length;
		colorSpace.Add(new IntegerObject(length / 3 - 1));
		colorSpace.Add(new PdfString(palette));
		((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), colorSpace);
	}
	private void WriteImage(int colorComponents, int bitsPerComponent, byte[] data)
	{
		int key = 13;
		((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(bitsPerComponent));
		byte[] compressed = DataUtils.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(compressed.Length));
		}
		// Only 1 or 3 components set a colour space name; any other count leaves it unset.
		switch (colorComponents)
		{
			case 1:
				((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
				break;
			case 3:
				((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
				break;
		}
	}
	private void ReadPalette(int length)
	{
		int key = 19;
		// With zero length nothing is read and PixelBuffer keeps its earlier value, which is null
		// unless a palette was read before.
		if (length == 0)
		{
			return;
		}
		PixelBuffer = new byte[length];
		int offset = 0;
		// Loops until the buffer is full; an early end of stream throws, whereas the pixel readers
		// stop and leave zeros.
		while (offset < length)
		{
			int read = Reader.Read(PixelBuffer, offset, length - offset);
			if (read <= 0)
			{
				throw new IOException(PdfNamedAction.Decode("", key));
			}
			offset += read;
		}
		Metadata[PdfNamedAction.Decode("", key)] = PixelBuffer;
	}
	private void Read1BitImage(int paletteEntrySize)
	{
		// Each row holds ceil(W/8) bytes padded to a multiple of 4. Example: W=10 gives 2 data
		// bytes plus 2 padding, a 4-byte stride. The output keeps only the data bytes.
		byte[] result = new byte[(PixelWidth + 7) / 8 * PixelHeight];
		int padding = 0;
		int rowLength = (int)Math.Ceiling(PixelWidth / 8d);
		int remainder = rowLength % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (rowLength + padding) * PixelHeight;
		byte[] buffer = new byte[size];
		int offset = 0;
		// If the stream ends early the loop stops, and the unread part of the buffer stays zero.
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (IsBottomUp)
		{
			// Bottom-up input: output row r comes from stored row H-1-r, counted back from the end
			// of the buffer.
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (rowLength + padding), result, row * rowLength, rowLength);
			}
		}
		else
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, row * (rowLength + padding), result, row * rowLength, rowLength);
			}
		}
		WriteIndexedImage(result, 1, paletteEntrySize);
	}
	private void Read4BitImage(int paletteEntrySize)
	{
		// Two pixels per byte. Example: W=5 gives 3 data bytes plus 1 padding, a 4-byte stride.
		byte[] result = new byte[(PixelWidth + 1) / 2 * PixelHeight];
		int padding = 0;
		int rowLength = (int)Math.Ceiling(PixelWidth / 2d);
		int remainder = rowLength % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (rowLength + padding) * PixelHeight;
		byte[] buffer = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (IsBottomUp)
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (rowLength + padding), result, row * rowLength, rowLength);
			}
		}
		else
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, row * (rowLength + padding), result, row * rowLength, rowLength);
			}
		}
		WriteIndexedImage(result, 4, paletteEntrySize);
	}
	private void Read8BitImage(int paletteEntrySize)
	{
		byte[] result = new byte[PixelWidth * PixelHeight];
		int padding = 0;
		// Padding is found in bits. Example: W=5 is 40 bits, the next multiple of 32 is 64, so 24
		// bits or 3 bytes pad each row to 8 bytes.
		int rowBits = PixelWidth * 8;
		if (rowBits % 32 != 0)
		{
			padding = (rowBits / 32 + 1) * 32 - rowBits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (PixelWidth + padding) * PixelHeight;
		byte[] buffer = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (IsBottomUp)
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (PixelWidth + padding), result, row * PixelWidth, PixelWidth);
			}
		}
		else
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(buffer, row * (PixelWidth + padding), result, row * PixelWidth, PixelWidth);
			}
		}
		WriteIndexedImage(result, 8, paletteEntrySize);
	}
	private void Read24BitImage(byte[] result)
	{
		int padding = 0;
		// Example: W=5 is 120 bits, rounded up to 128, so padding is 1 byte; size uses (15+3)/4*4
		// = 16 bytes per row, the same stride.
		int rowBits = PixelWidth * 24;
		if (rowBits % 32 != 0)
		{
			padding = (rowBits / 32 + 1) * 32 - rowBits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (PixelWidth * 3 + 3) / 4 * 4 * PixelHeight;
		byte[] buffer = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		int target = 0;
		int source;
		if (IsBottomUp)
		{
			int last = PixelWidth * PixelHeight * 3 - 1;
			// Starting at -padding makes the first += padding land on 0, and each later row skips
			// the previous row's padding.
			source = -padding;
			for (int row = 0; row < PixelHeight; row++)
			{
				// last+1 is W*H*3, so subtracting (row+1)*W*3 gives the start of output row
				// H-1-row.
				target = last - (row + 1) * PixelWidth * 3 + 1;
				source += padding;
				for (int column = 0; column < PixelWidth; column++)
				{
					// Each pixel's three bytes are written in reverse order.
					result[target + 2] = buffer[source++];
					result[target + 1] = buffer[source++];
					result[target] = buffer[source++];
					target += 3;
				}
			}
		}
		else
		{
			source = -padding;
			for (int row = 0; row < PixelHeight; row++)
			{
				source += padding;
				for (int column = 0; column < PixelWidth; column++)
				{
					result[target + 2] = buffer[source++];
					result[target + 1] = buffer[source++];
					result[target] = buffer[source++];
					target += 3;
				}
			}
		}
		WriteImage(3, 8, result);
	}
	private int GetMaskMaximum(int mask)
	{
		// Shifts the mask right until its lowest bit is set and returns that shifted value, the
		// largest value the field can hold: 31744 gives 31. A zero mask gives 0.
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				return mask;
			}
			mask = DataUtils.UnsignedRightShift(mask, 1);
		}
		return mask;
	}
	private int GetMaskShift(int mask)
	{
		int shift;
		// Counts the trailing zero bits: 31744 gives 10, 65280 gives 8, and a zero mask gives 32.
		for (shift = 0; shift < 32; shift++)
		{
			if ((mask & 1) == 1)
			{
				return shift;
			}
			mask = DataUtils.UnsignedRightShift(mask, 1);
		}
		return shift;
	}
	private void ReadBitFieldsImage(bool is32Bit)
	{
		// Each channel is shifted down, masked and scaled by value*256/levels: a 5-bit 31 becomes
		// 31*256/32 = 248, an 8-bit 255 stays 255.
		int redMax = GetMaskMaximum(RedMask);
		int redShift = GetMaskShift(RedMask);
		int redLevels = redMax + 1;
		int greenMax = GetMaskMaximum(GreenMask);
		int greenShift = GetMaskShift(GreenMask);
		int greenLevels = greenMax + 1;
		int blueMax = GetMaskMaximum(BlueMask);
		int blueShift = GetMaskShift(BlueMask);
		int blueLevels = blueMax + 1;
		byte[] result = new byte[PixelWidth * PixelHeight * 3];
		int padding = 0;
		// Only 16-bit rows can need padding. Example: W=3 is 48 bits, rounded to 64, so 2 bytes
		// are skipped per row; 32-bit rows are always aligned.
		if (!is32Bit)
		{
			int rowBits = PixelWidth * 16;
			if (rowBits % 32 != 0)
			{
				padding = (rowBits / 32 + 1) * 32 - rowBits;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int target = 0;
		int value;
		if (IsBottomUp)
		{
			// Bottom-up input: the first stored row fills the last output row.
			for (int row = PixelHeight - 1; row >= 0; row--)
			{
				target = PixelWidth * 3 * row;
				for (int column = 0; column < PixelWidth; column++)
				{
					if (is32Bit)
					{
						// Pixels are read directly from Reader as little-endian words or double
						// words.
						value = (int)ReadDWord(Reader);
					}
					else
					{
						value = ReadWord(Reader);
					}
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, redShift) & redMax) * 256 / redLevels);
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, greenShift) & greenMax) * 256 / greenLevels);
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, blueShift) & blueMax) * 256 / blueLevels);
				}
				for (int i = 0; i < padding; i++)
				{
					Reader.ReadByte();
				}
			}
		}
		else
		{
			for (int row = 0; row < PixelHeight; row++)
			{
				for (int column = 0; column < PixelWidth; column++)
				{
					if (is32Bit)
					{
						value = (int)ReadDWord(Reader);
					}
					else
					{
						value = ReadWord(Reader);
					}
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, redShift) & redMax) * 256 / redLevels);
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, greenShift) & greenMax) * 256 / greenLevels);
					result[target++] = (byte)((DataUtils.UnsignedRightShift(value, blueShift) & blueMax) * 256 / blueLevels);
				}
				for (int i = 0; i < padding; i++)
				{
					Reader.ReadByte();
				}
			}
		}
		WriteImage(3, 8, result);
	}
	private void ReadRle8Image()
	{
		// Uses the header's image size, or when that is 0 the span from the data offset to
		// EndOffset. The result is then capped at what the stream still holds.
		int size = (int)ImageSize;
		if (size == 0)
		{
			size = (int)(EndOffset - CurrentOffset);
		}
		size = LimitToAvailable(size);
		byte[] buffer = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		// DecodeRle returns one byte per pixel in stored row order, so bottom-up data is flipped
		// here.
		byte[] pixels = DecodeRle(true, buffer);
		size = PixelWidth * PixelHeight;
		if (IsBottomUp)
		{
			byte[] flipped = new byte[pixels.Length];
			int rowLength = PixelWidth;
			for (int row = 0; row < PixelHeight; row++)
			{
				Array.Copy(pixels, size - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
			}
			pixels = flipped;
		}
		// Palette entries are 4 bytes, because RLE colour types only come from the 40-to-108-byte
		// headers.
		WriteIndexedImage(pixels, 8, 4);
	}
	private int LimitToAvailable(int size)
	{
		// A stream that cannot seek returns size unchanged; otherwise size is capped at the bytes
		// left, never below 0.
		if (Reader.CanSeek)
		{
			long available = Math.Max(0L, Reader.Length - Reader.Position);
			if (size > available)
			{
				return (int)available;
			}
		}
		return size;
	}
	private void ReadRle4Image()
	{
		int size = (int)ImageSize;
		if (size == 0)
		{
			size = (int)(EndOffset - CurrentOffset);
		}
		size = LimitToAvailable(size);
		byte[] buffer = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = Reader.Read(buffer, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		byte[] pixels = DecodeRle(false, buffer);
		if (IsBottomUp)
		{
			byte[] source = pixels;
			pixels = new byte[PixelWidth * PixelHeight];
			int target = 0;
			for (int row = PixelHeight - 1; row >= 0; row--)
			{
				int sourceIndex = row * PixelWidth;
				int end = target + PixelWidth;
				while (target != end)
				{
					pixels[target++] = source[sourceIndex++];
				}
			}
		}
		// Packs two pixels per byte with the even column in the high nibble. Example: W=3 gives 2
		// bytes per row, the last low nibble left 0.
		int rowLength = (PixelWidth + 1) / 2;
		byte[] packed = new byte[rowLength * PixelHeight];
		int index = 0;
		int rowStart = 0;
		for (int row = 0; row < PixelHeight; row++)
		{
			for (int column = 0; column < PixelWidth; column++)
			{
				if ((column & 1) != 0)
				{
					packed[rowStart + column / 2] |= (byte)(pixels[index++] & 15);
				}
				else
				{
					packed[rowStart + column / 2] = (byte)(pixels[index++] << 4);
				}
			}
			rowStart += rowLength;
		}
		WriteIndexedImage(packed, 4, 4);
	}
	private byte[] DecodeRle(bool is8Bit, byte[] data)
	{
		// Input is byte pairs: a nonzero count repeats the next byte, and a zero count starts an
		// escape whose second byte selects the action.
		byte[] result = new byte[PixelWidth * PixelHeight];
		// Any exception during decoding ends it; the pixels filled so far are returned and the
		// rest stay zero.
		try
		{
			int position = 0;
			int x = 0;
			int index = 0;
			int y = 0;
			while (y < PixelHeight && position < data.Length)
			{
				int count = data[position++] & 255;
				if (count == 0)
				{
					count = data[position++] & 255;
					// Escape 0,1 ends the bitmap.
					if (count == 1)
					{
						break;
					}
					switch (count)
					{
						case 0:
							// Escape 0,0 ends the line: decoding moves to the start of the next
							// row.
							x = 0;
							y++;
							index = y * PixelWidth;
							break;
						case 2:
							// Escape 0,2 moves right by the next byte and down by the one after
							// it.
							x += data[position++] & 255;
							y += data[position++] & 255;
							index = y * PixelWidth + x;
							break;
						default:
							// Any other escape is a literal run of count pixels padded to an even
							// byte count. In 8-bit data an odd count skips one byte. In 4-bit data
							// count 5 uses 3 bytes and skips one, while count 3 uses 2 and skips
							// none; the count & 3 test picks out 1 and 2.
							if (is8Bit)
							{
								for (int i = count; i != 0; i--)
								{
									result[index++] = (byte)(data[position++] & 255);
								}
								x += count;
								if ((count & 1) == 1)
								{
									position++;
								}
							}
							else
							{
								int value = 0;
								for (int i = 0; i < count; i++)
								{
									if ((i & 1) == 0)
									{
										value = data[position++] & 255;
									}
									result[index++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
								}
								x += count;
								if ((count & 3) == 1 || (count & 3) == 2)
								{
									position++;
								}
							}
							break;
					}
				}
				else
				{
					// In 4-bit runs the pixels alternate between the high and low nibble: count 5
					// on a byte with nibbles a and b gives a, b, a, b, a.
					int value = data[position++] & 255;
					if (is8Bit)
					{
						for (int i = count; i != 0; i--)
						{
							result[index++] = (byte)value;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							result[index++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
						}
					}
					x += count;
				}
			}
		}
		catch
		{
		}
		return result;
	}
	private int ReadUInt8(System.IO.Stream stream)
	{
		return stream.ReadByte() & 255;
	}
	private int ReadUInt16(System.IO.Stream stream)
	{
		int low = ReadUInt8(stream);
		int high = ReadUInt8(stream);
		// Little-endian: bytes 0x34 then 0x12 give 0x1234.
		return (high << 8 | low) & 65535;
	}
	private int ReadWord(System.IO.Stream stream)
	{
		return ReadUInt16(stream);
	}
	private long ReadUInt32(System.IO.Stream stream)
	{
		int byte0 = ReadUInt8(stream);
		int byte1 = ReadUInt8(stream);
		int byte2 = ReadUInt8(stream);
		int byte3 = ReadUInt8(stream);
		// The shift is done in int, so a top byte of 0x80 or more gives a negative value, which is
		// widened to long with sign extension; the mask restores it, e.g. bytes 00 00 00 80 give
		// 2147483648.
		long value = byte3 << 24 | byte2 << 16 | byte1 << 8 | byte0;
		return value & 4294967295L;
	}
	private int ReadInt32(System.IO.Stream stream)
	{
		int byte0 = ReadUInt8(stream);
		int byte1 = ReadUInt8(stream);
		int byte2 = ReadUInt8(stream);
		int byte3 = ReadUInt8(stream);
		// Signed result: bytes FF FF FF FF give -1, which is how a negative header height reaches
		// ReadHeader.
		return byte3 << 24 | byte2 << 16 | byte1 << 8 | byte0;
	}
	private long ReadDWord(System.IO.Stream stream)
	{
		return ReadUInt32(stream);
	}
	private int ReadLong(System.IO.Stream stream)
	{
		return ReadInt32(stream);
	}
	/// <summary>
	/// Запись в выходной поток
	/// </summary>
	internal override void Save()
	{
		int key = 18;
		// Saved makes later calls do nothing, which matters because the resources needed for
		// decoding are released below.
		if (!Saved)
		{
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new NameObject(PdfNamedAction.Decode("", key)));
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(PixelWidth));
			((DictionaryObject)Stream).SetProperty(PdfNamedAction.Decode("", key), new IntegerObject(PixelHeight));
			// ReadImageData sets the stream data along with the remaining bits, filter, length and
			// colour space entries.
			ReadImageData();
			Saved = true;
			// Turned off after the write methods have already chosen between raw and compressed
			// data.
			Stream.SetCompression(false);
			ReleaseResources();
		}
	}
	internal override void Save(int value)
	{
		// The argument is ignored.
		Save();
	}
	private void ReleaseResources()
	{
		if (Reader != null)
		{
			Reader.Dispose();
			Reader = null;
		}
		if (Metadata != null)
		{
			Metadata.Clear();
			Metadata = null;
		}
		if (PixelBuffer != null)
		{
			PixelBuffer = null;
		}
	}
}
