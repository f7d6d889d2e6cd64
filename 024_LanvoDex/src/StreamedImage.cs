/*
 * Parses a Windows BMP image from a stream and writes its pixels into this object's PDF image
 * stream. The constructors feed the stream into Init, which reads the file and info headers and
 * the palette right away and records header values in m_streamDictionary. Pixel data is read
 * later, when Save is called. Save writes the width and height entries, then WriteImageData picks
 * a reader by imageType, and that reader hands its unpacked rows to WriteIndexedImage or
 * WriteRgbImage. Save runs only once, because it disposes the input stream afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class StreamedImage : PdfImage
{
	private Stream inputStream;
	private long fileSize;
	/// <summary>
	/// Byte offset of the pixel data from the start of the file. It comes from the file header, or
	/// for headerless input it is rebuilt as the header size plus the palette size, and the RLE
	/// readers use it to size their input.
	/// </summary>
	private long dataOffset;
	/// <summary>
	/// BMP compression code. WriteImageData treats 0 as uncompressed, 1 as RLE8, 2 as RLE4 and 3 as
	/// bit-field masks.
	/// </summary>
	private long compression;
	/// <summary>
	/// Compressed byte count from the info header. The RLE readers use it, and a value of 0 makes
	/// them fall back to fileSize - dataOffset.
	/// </summary>
	private long imageSize;
	/// <summary>
	/// Raw palette bytes exactly as stored: 3 bytes per entry after a 12-byte header and 4
	/// otherwise, in blue-green-red order. It stays null when no palette was read.
	/// </summary>
	private byte[] palette;
	/// <summary>
	/// Selects the pixel reader in WriteImageData. Values 0–3 come from the 12-byte header, 4–9
	/// from the 40/52/56-byte headers and 10–15 from the 108-byte header.
	/// </summary>
	private int imageType;
	private int componentCount;
	private int m_width;
	private int m_height;
	/// <summary>
	/// True when the stored height was positive, meaning rows are stored last row first and the
	/// readers must reverse them.
	/// </summary>
	private bool isBottomUp;
	private int bitsPerPixel;
	/// <summary>
	/// Bit masks used by ReadBitFields to pull red, green and blue out of each 16- or 32-bit pixel.
	/// </summary>
	private int redMask;
	private int greenMask;
	private int blueMask;
	private int alphaMask;
	private int xPelsPerMeter;
	private int yPelsPerMeter;
	private bool m_isSaved;
	private Dictionary<string, object> m_streamDictionary;

	public override int Width
	{
		get
		{
			return m_width;
		}
	}

	public override int Height
	{
		get
		{
			return m_height;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.HorizontalDpi;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.VerticalDpi;
		}
	}

	/// <summary>
	/// No System.Drawing image is built; pixels go straight from the input stream into the PDF
	/// stream on Save.
	/// </summary>
	internal override Image Bitmap
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Set noFileHeader when the stream begins at the info header rather than at the 14-byte "BM"
	/// header. In that case size supplies fileSize for the RLE fallback, and dataOffset stays 0 so
	/// Init derives it.
	/// </summary>
	internal StreamedImage(Stream stream, bool noFileHeader, int size)
	{
		m_streamDictionary = new Dictionary<string, object>();
		fileSize = size;
		dataOffset = 0;
		Init(stream, noFileHeader);
	}

	/// <summary>
	/// Expects a complete BMP file that starts with the "BM" file header.
	/// </summary>
	public StreamedImage(Stream stream)
		: this((Stream)PdfParserFactory.ValidateNotNull(stream), false, 0)
	{
	}

	/// <summary>
	/// Reads the whole file into memory and parses it from a MemoryStream.
	/// </summary>
	public StreamedImage(string filename)
		: this(File.ReadAllBytes(filename))
	{
	}

	public StreamedImage(byte[] bytes)
		: this(new MemoryStream(bytes))
	{
	}

	/// <exception cref="System.IO.IOException"></exception>
	private void Init(Stream stream, bool noFileHeader)
	{
		// Every header field is read one byte per call. A stream that carries a file header is
		// therefore wrapped in a BufferedStream unless it already is one, while headerless input
		// is used as given.
		if (noFileHeader)
		{
			inputStream = stream;
		}
		else if (!(stream is BufferedStream))
		{
			inputStream = new BufferedStream(stream);
		}
		else
		{
			inputStream = stream;
		}

		if (!noFileHeader)
		{
			// The first two bytes must be the 'B','M' signature, otherwise parsing stops with an
			// exception.
			if (ReadUnsignedByte(inputStream) != 'B' || ReadUnsignedByte(inputStream) != 'M')
			{
				throw new Exception(PdfNamedAction.b("", 16));
			}
			// The rest of the 14-byte file header: the file size, two reserved words that are
			// skipped, and the pixel-data offset.
			fileSize = ReadDWord(inputStream);
			ReadWord(inputStream);
			ReadWord(inputStream);
			dataOffset = ReadDWord(inputStream);
		}

		// The info header size picks the layout. Only the 12-byte core header stores width and
		// height as 16-bit words; every other size uses signed 32-bit values, so a negative height
		// is kept.
		long headerSize = ReadDWord(inputStream);
		if (headerSize == 12)
		{
			m_width = ReadWord(inputStream);
			m_height = ReadWord(inputStream);
		}
		else
		{
			m_width = ReadLong(inputStream);
			m_height = ReadLong(inputStream);
		}
		int planes = ReadWord(inputStream);
		bitsPerPixel = ReadWord(inputStream);
		m_streamDictionary[PdfNamedAction.b("", 16)] = planes;
		m_streamDictionary[PdfNamedAction.b("", 16)] = bitsPerPixel;
		componentCount = 3;
		// For headerless input this makes dataOffset equal headerSize, which the palette code
		// below treats as "no offset given, use default palette sizes".
		if (dataOffset == 0)
		{
			dataOffset = headerSize;
		}

		if (headerSize == 12)
		{
			m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
			if (bitsPerPixel == 1)
			{
				imageType = 0;
			}
			else if (bitsPerPixel == 4)
			{
				imageType = 1;
			}
			else if (bitsPerPixel == 8)
			{
				imageType = 2;
			}
			else if (bitsPerPixel == 24)
			{
				imageType = 3;
			}
			// Palette bytes are the gap between the two headers and the pixel data, rounded down
			// to whole 3-byte entries. For example, dataOffset 74 gives (74 - 14 - 12) / 3 * 3 =
			// 48 bytes, which is 16 entries. Headerless input instead uses 2, 16 or 256 entries by
			// bit depth and moves dataOffset past the palette.
			int paletteSize = (int)((dataOffset - 14 - headerSize) / 3) * 3;
			if (dataOffset == headerSize)
			{
				switch (imageType)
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
				dataOffset = headerSize + paletteSize;
			}
			// Reads from the current stream position, so the palette must follow the header
			// directly.
			ReadPalette(paletteSize);
		}
		else
		{
			// The remaining fields of the 40-byte info header, read in file order.
			compression = ReadDWord(inputStream);
			imageSize = ReadDWord(inputStream);
			xPelsPerMeter = ReadLong(inputStream);
			yPelsPerMeter = ReadLong(inputStream);
			long colorsUsed = ReadDWord(inputStream);
			long colorsImportant = ReadDWord(inputStream);
			// Records a name for the compression code; codes above 3 record nothing here.
			switch ((int)compression)
			{
				case 0:
					m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 1:
					m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 2:
					m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 3:
					m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
			}
			m_streamDictionary[PdfNamedAction.b("", 16)] = xPelsPerMeter;
			m_streamDictionary[PdfNamedAction.b("", 16)] = yPelsPerMeter;
			m_streamDictionary[PdfNamedAction.b("", 16)] = colorsUsed;
			m_streamDictionary[PdfNamedAction.b("", 16)] = colorsImportant;

			// The 40-, 52- and 56-byte header variants share this path.
			if (headerSize == 40 || headerSize == 52 || headerSize == 56)
			{
				// Uncompressed and RLE images get their type from the bit depth. 16-bit pixels
				// default to 5-5-5 masks, so 0x7C00 picks bits 10–14 as red, and 32-bit pixels
				// default to 8-8-8 masks.
				switch ((int)compression)
				{
					case 0:
					case 1:
					case 2:
						if (bitsPerPixel == 1)
						{
							imageType = 4;
						}
						else if (bitsPerPixel == 4)
						{
							imageType = 5;
						}
						else if (bitsPerPixel == 8)
						{
							imageType = 6;
						}
						else if (bitsPerPixel == 24)
						{
							imageType = 7;
						}
						else if (bitsPerPixel == 16)
						{
							imageType = 8;
							redMask = 0x7C00;
							greenMask = 0x3E0;
							blueMask = 0x1F;
							m_streamDictionary[PdfNamedAction.b("", 16)] = redMask;
							m_streamDictionary[PdfNamedAction.b("", 16)] = greenMask;
							m_streamDictionary[PdfNamedAction.b("", 16)] = blueMask;
						}
						else if (bitsPerPixel == 32)
						{
							imageType = 9;
							redMask = 0xFF0000;
							greenMask = 0xFF00;
							blueMask = 0xFF;
							m_streamDictionary[PdfNamedAction.b("", 16)] = redMask;
							m_streamDictionary[PdfNamedAction.b("", 16)] = greenMask;
							m_streamDictionary[PdfNamedAction.b("", 16)] = blueMask;
						}
						break;
					// Bit-field compression reads the three masks (and, for a 56-byte header, an
					// alpha mask) from the stream right after the 40-byte header.
					case 3:
						if (bitsPerPixel == 16)
						{
							imageType = 8;
						}
						else if (bitsPerPixel == 32)
						{
							imageType = 9;
						}
						redMask = (int)ReadDWord(inputStream);
						greenMask = (int)ReadDWord(inputStream);
						blueMask = (int)ReadDWord(inputStream);
						if (headerSize == 56)
						{
							alphaMask = (int)ReadDWord(inputStream);
							m_streamDictionary[PdfNamedAction.b("", 16)] = alphaMask;
						}
						m_streamDictionary[PdfNamedAction.b("", 16)] = redMask;
						m_streamDictionary[PdfNamedAction.b("", 16)] = greenMask;
						m_streamDictionary[PdfNamedAction.b("", 16)] = blueMask;
						break;
					default:
						// Compression codes above 3 are rejected for these header sizes.
						throw new Exception(PdfNamedAction.b("", 16));
				}
				// For 52- and 56-byte headers, three more DWORDs are read as masks, and these
				// replace whatever masks were set above.
				if (headerSize >= 52)
				{
					redMask = (int)ReadDWord(inputStream);
					greenMask = (int)ReadDWord(inputStream);
					blueMask = (int)ReadDWord(inputStream);
					m_streamDictionary[PdfNamedAction.b("", 16)] = redMask;
					m_streamDictionary[PdfNamedAction.b("", 16)] = greenMask;
					m_streamDictionary[PdfNamedAction.b("", 16)] = blueMask;
				}
				if (headerSize == 56)
				{
					alphaMask = (int)ReadDWord(inputStream);
					m_streamDictionary[PdfNamedAction.b("", 16)] = alphaMask;
				}
				// The same gap rule as the core header, but with 4-byte entries. For example, an
				// 8-bit file with dataOffset 1078 gives (1078 - 14 - 40) / 4 * 4 = 1024 bytes,
				// which is 256 entries.
				int paletteSize = (int)((dataOffset - 14 - headerSize) / 4) * 4;
				if (dataOffset == headerSize)
				{
					// Headerless input takes the palette length from colorsUsed, or from 2, 16 or
					// 256 entries when colorsUsed is 0. Non-indexed types get no palette.
					switch (imageType)
					{
						case 4:
							paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
							break;
						case 5:
							paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
							break;
						case 6:
							paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
							break;
						default:
							paletteSize = 0;
							break;
					}
					dataOffset = headerSize + paletteSize;
				}
				ReadPalette(paletteSize);
				m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
			}
			else if (headerSize == 108)
			{
				m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
				// The 108-byte header always stores masks, alpha, the colour-space type, nine
				// endpoint values and three gamma values. All of them are read so the stream ends
				// up positioned at the palette.
				redMask = (int)ReadDWord(inputStream);
				greenMask = (int)ReadDWord(inputStream);
				blueMask = (int)ReadDWord(inputStream);
				alphaMask = (int)ReadDWord(inputStream);
				long colorSpaceType = ReadDWord(inputStream);
				int redX = ReadLong(inputStream);
				int redY = ReadLong(inputStream);
				int redZ = ReadLong(inputStream);
				int greenX = ReadLong(inputStream);
				int greenY = ReadLong(inputStream);
				int greenZ = ReadLong(inputStream);
				int blueX = ReadLong(inputStream);
				int blueY = ReadLong(inputStream);
				int blueZ = ReadLong(inputStream);
				long gammaRed = ReadDWord(inputStream);
				long gammaGreen = ReadDWord(inputStream);
				long gammaBlue = ReadDWord(inputStream);
				if (bitsPerPixel == 1)
				{
					imageType = 10;
				}
				else if (bitsPerPixel == 4)
				{
					imageType = 11;
				}
				else if (bitsPerPixel == 8)
				{
					imageType = 12;
				}
				else if (bitsPerPixel == 16)
				{
					imageType = 13;
					// An uncompressed 16-bit image ignores the stored masks and uses 5-5-5.
					if ((int)compression == 0)
					{
						redMask = 0x7C00;
						greenMask = 0x3E0;
						blueMask = 0x1F;
					}
				}
				else if (bitsPerPixel == 24)
				{
					imageType = 14;
				}
				else if (bitsPerPixel == 32)
				{
					imageType = 15;
					if ((int)compression == 0)
					{
						redMask = 0xFF0000;
						greenMask = 0xFF00;
						blueMask = 0xFF;
					}
				}
				m_streamDictionary[PdfNamedAction.b("", 16)] = redMask;
				m_streamDictionary[PdfNamedAction.b("", 16)] = greenMask;
				m_streamDictionary[PdfNamedAction.b("", 16)] = blueMask;
				m_streamDictionary[PdfNamedAction.b("", 16)] = alphaMask;
				int paletteSize = (int)((dataOffset - 14 - headerSize) / 4) * 4;
				if (dataOffset == headerSize)
				{
					switch (imageType)
					{
						case 10:
							paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
							break;
						case 11:
							paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
							break;
						case 12:
							paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
							break;
						default:
							paletteSize = 0;
							break;
					}
					dataOffset = headerSize + paletteSize;
				}
				ReadPalette(paletteSize);
				// Colour-space type 1 continues normally. Types 0 and 2 record their values and
				// then throw, and any other type falls through with nothing recorded.
				switch ((int)colorSpaceType)
				{
					case 0:
						m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						m_streamDictionary[PdfNamedAction.b("", 16)] = redX;
						m_streamDictionary[PdfNamedAction.b("", 16)] = redY;
						m_streamDictionary[PdfNamedAction.b("", 16)] = redZ;
						m_streamDictionary[PdfNamedAction.b("", 16)] = greenX;
						m_streamDictionary[PdfNamedAction.b("", 16)] = greenY;
						m_streamDictionary[PdfNamedAction.b("", 16)] = greenZ;
						m_streamDictionary[PdfNamedAction.b("", 16)] = blueX;
						m_streamDictionary[PdfNamedAction.b("", 16)] = blueY;
						m_streamDictionary[PdfNamedAction.b("", 16)] = blueZ;
						m_streamDictionary[PdfNamedAction.b("", 16)] = gammaRed;
						m_streamDictionary[PdfNamedAction.b("", 16)] = gammaGreen;
						m_streamDictionary[PdfNamedAction.b("", 16)] = gammaBlue;
						throw new Exception(PdfNamedAction.b("", 16));
					case 1:
						m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						break;
					case 2:
						m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						throw new Exception(PdfNamedAction.b("", 16));
				}
			}
			else
			{
				// Any header size other than 12, 40, 52, 56 or 108 is rejected.
				m_streamDictionary[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
				throw new Exception(PdfNamedAction.b("", 16));
			}
		}

		// A zero or negative height marks top-down row order. Only its magnitude is kept, so -20
		// becomes a height of 20 with isBottomUp false.
		if (m_height <= 0)
		{
			isBottomUp = false;
			m_height = Math.Abs(m_height);
		}
		else
		{
			isBottomUp = true;
		}

		// Indexed depths have one component. A 32-bit image has four only when alphaMask is
		// nonzero, and every other depth has three.
		if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
		{
			componentCount = 1;
			return;
		}
		if (bitsPerPixel == 32)
		{
			componentCount = alphaMask == 0 ? 3 : 4;
			return;
		}
		componentCount = 3;
	}

	/// <summary>
	/// Reorders each palette entry from blue-green-red into an RGB triple and drops the fourth byte
	/// when bytesPerEntry is 4. For example, the entry 10,20,30,0 becomes 30,20,10. A trailing
	/// partial entry is ignored, and a missing palette yields null.
	/// </summary>
	private byte[] GetPaletteRgb(int bytesPerEntry)
	{
		if (palette == null)
		{
			return null;
		}
		byte[] rgb = new byte[palette.Length / bytesPerEntry * 3];
		int count = palette.Length / bytesPerEntry;
		for (int i = 0; i < count; i++)
		{
			int source = i * bytesPerEntry;
			int target = i * 3;
			rgb[target + 2] = palette[source++];
			rgb[target + 1] = palette[source++];
			rgb[target] = palette[source];
		}
		return rgb;
	}

	/// <summary>
	/// Core-header types use 3-byte palette entries and all other indexed types use 4. The 4- and
	/// 8-bit types accept only uncompressed data or their own RLE code, while 1-bit and 24-bit
	/// types do not check compression.
	/// </summary>
	private void WriteImageData()
	{
		byte[] bdata = null;
		switch (imageType)
		{
			case 0:
				Read1Bit(3);
				return;
			case 1:
				Read4Bit(3);
				return;
			case 2:
				Read8Bit(3);
				return;
			case 3:
				bdata = new byte[checked(m_width * m_height * 3)];
				Read24Bit(bdata);
				return;
			case 4:
				Read1Bit(4);
				return;
			case 5:
				switch ((int)compression)
				{
					case 0:
						Read4Bit(4);
						return;
					case 2:
						ReadRle4();
						return;
					default:
						throw new Exception(PdfNamedAction.b("", 11));
				}
			case 6:
				switch ((int)compression)
				{
					case 0:
						Read8Bit(4);
						return;
					case 1:
						ReadRle8();
						return;
					default:
						throw new Exception(PdfNamedAction.b("", 11));
				}
			case 7:
				bdata = new byte[checked(m_width * m_height * 3)];
				Read24Bit(bdata);
				return;
			case 8:
				ReadBitFields(false);
				return;
			case 9:
				ReadBitFields(true);
				return;
			case 10:
				Read1Bit(4);
				return;
			case 11:
				switch ((int)compression)
				{
					case 0:
						Read4Bit(4);
						return;
					case 2:
						ReadRle4();
						return;
					default:
						throw new Exception(PdfNamedAction.b("", 11));
				}
			case 12:
				switch ((int)compression)
				{
					case 0:
						Read8Bit(4);
						return;
					case 1:
						ReadRle8();
						return;
					default:
						throw new Exception(PdfNamedAction.b("", 11));
				}
			case 13:
				ReadBitFields(false);
				return;
			case 14:
				bdata = new byte[checked(m_width * m_height * 3)];
				Read24Bit(bdata);
				return;
			case 15:
				ReadBitFields(true);
				return;
		}
	}

	/// <summary>
	/// Stores the packed index rows. The compressed form is kept only when it is strictly smaller;
	/// in that case a filter name and the compressed length are added, otherwise the raw length is
	/// recorded.
	/// </summary>
	private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 19), new PdfNumber(bitsPerComponent));
		byte[] compressed = ByteUtility.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 19), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 19), new PdfName(PdfNamedAction.b("", 19)));
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 19), new PdfNumber(compressed.Length));
		}
		// The colour space is an array of two names, then the highest palette index, then the RGB
		// lookup bytes. For example, 16 entries give 48 bytes and a highest index of 15.
		// GetPaletteRgb's result is dereferenced, so a palette must have been read in Init.
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 19)));
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 19)));
		byte[] rgbPalette = GetPaletteRgb(paletteEntrySize);
		int length = rgbPalette.Length;
		colorSpace.Add(new PdfNumber(length / 3 - 1));
		colorSpace.Add(new PdfString(rgbPalette));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 19), colorSpace);
	}

	/// <summary>
	/// Applies the same smaller-of-two choice as WriteIndexedImage. Only component counts 1 and 3
	/// set a colour-space name.
	/// </summary>
	private void WriteRgbImage(int components, int bitsPerComponent, byte[] data)
	{
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfNumber(bitsPerComponent));
		byte[] compressed = ByteUtility.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfNumber(compressed.Length));
		}
		switch (components)
		{
			case 1:
				((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
				return;
			case 3:
				((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
				break;
		}
	}

	/// <summary>
	/// A count of 0 leaves palette null. A negative count, or more bytes than remain on a seekable
	/// stream, throws before any allocation, and the loop keeps reading because Read may return
	/// fewer bytes than asked.
	/// </summary>
	private void ReadPalette(int count)
	{
		if (count == 0)
		{
			return;
		}
		if (count < 0 || LimitToAvailable(count) < count)
		{
			throw new IOException(PdfNamedAction.b("", 1));
		}
		palette = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = inputStream.Read(palette, offset, count - offset);
			if (read <= 0)
			{
				throw new IOException(PdfNamedAction.b("", 1));
			}
			offset += read;
		}
		m_streamDictionary[PdfNamedAction.b("", 1)] = palette;
	}

	/// <summary>
	/// Caps size to the bytes left between Position and Length. Non-seekable streams return size
	/// unchanged.
	/// </summary>
	private int LimitToAvailable(int size)
	{
		if (inputStream.CanSeek)
		{
			long available = inputStream.Length - inputStream.Position;
			if (available >= 0 && size > available)
			{
				return (int)available;
			}
		}
		return size;
	}

	/// <summary>
	/// File rows are padded to a multiple of 4 bytes, but output rows are not. For example, width
	/// 10 gives 2 data bytes and 2 padding bytes per stored row. A short read stops the loop, and
	/// the unread tail stays zero.
	/// </summary>
	private void Read1Bit(int paletteEntrySize)
	{
		byte[] bdata = new byte[checked((m_width + 7) / 8 * m_height)];
		int padding = 0;
		int bytesPerScanline = (int)Math.Ceiling(m_width / 8d);
		int remainder = bytesPerScanline % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = checked((bytesPerScanline + padding) * m_height);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		// Bottom-up files store the last row first, so output row i is copied from the i-th row
		// counted back from the end.
		if (isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, size - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		WriteIndexedImage(bdata, 1, paletteEntrySize);
	}

	private void Read4Bit(int paletteEntrySize)
	{
		// Two pixels per byte. For example, width 5 gives 3 data bytes plus 1 padding byte per
		// stored row.
		byte[] bdata = new byte[checked((m_width + 1) / 2 * m_height)];
		int padding = 0;
		int bytesPerScanline = (int)Math.Ceiling(m_width / 2d);
		int remainder = bytesPerScanline % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = checked((bytesPerScanline + padding) * m_height);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		if (isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, size - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		WriteIndexedImage(bdata, 4, paletteEntrySize);
	}

	private void Read8Bit(int paletteEntrySize)
	{
		byte[] bdata = new byte[checked(m_width * m_height)];
		int padding = 0;
		// Padding is computed in bits and rounded up to bytes. For example, width 5 gives 40 bits,
		// the next multiple of 32 is 64, and the 24 missing bits make 3 bytes, so each stored row
		// is 8 bytes.
		int bitsPerScanline = checked(m_width * 8);
		if (bitsPerScanline % 32 != 0)
		{
			padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = checked((m_width + padding) * m_height);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		if (isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, size - (i + 1) * (m_width + padding), bdata, i * m_width, m_width);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (m_width + padding), bdata, i * m_width, m_width);
			}
		}
		WriteIndexedImage(bdata, 8, paletteEntrySize);
	}

	private void Read24Bit(byte[] bdata)
	{
		int padding = 0;
		// For example, width 3 gives 72 bits, which pad to 96, so 3 padding bytes are added and
		// each stored row is 12 bytes. This matches size's (3*3 + 3) / 4 * 4 = 12.
		int bitsPerScanline = checked(m_width * 24);
		if (bitsPerScanline % 32 != 0)
		{
			padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = checked((m_width * 3 + 3) / 4 * 4 * m_height);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		int offset = 0;
		if (isBottomUp)
		{
			// For bottom-up data, stored row i fills output row height-1-i. index starts at
			// -padding so the first row begins at 0 and every later row skips the previous row's
			// padding.
			int max = m_width * m_height * 3 - 1;
			int index = -padding;
			for (int i = 0; i < m_height; i++)
			{
				offset = max - (i + 1) * m_width * 3 + 1;
				index += padding;
				for (int j = 0; j < m_width; j++)
				{
					// Each pixel is stored blue, green, red; the writes reverse it to red, green,
					// blue.
					bdata[offset + 2] = values[index++];
					bdata[offset + 1] = values[index++];
					bdata[offset] = values[index++];
					offset += 3;
				}
			}
		}
		else
		{
			int index = -padding;
			for (int i = 0; i < m_height; i++)
			{
				index += padding;
				for (int j = 0; j < m_width; j++)
				{
					bdata[offset + 2] = values[index++];
					bdata[offset + 1] = values[index++];
					bdata[offset] = values[index++];
					offset += 3;
				}
			}
		}
		WriteRgbImage(3, 8, bdata);
	}

	/// <summary>
	/// Shifts the mask right until its lowest set bit reaches bit 0 and returns the shifted mask,
	/// which is the channel's largest value. For example, 0x7C00 gives 31, and a zero mask stays 0
	/// after 32 steps.
	/// </summary>
	private int GetMaskMaxValue(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = ByteUtility.ShiftRight(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the zero bits below the mask's lowest set bit. For example, 0x7C00 gives 10, and a
	/// zero mask gives 32.
	/// </summary>
	private int GetMaskShift(int mask)
	{
		int shift = 0;
		while (shift < 32)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = ByteUtility.ShiftRight(mask, 1);
			shift++;
		}
		return shift;
	}

	/// <summary>
	/// Each channel is shifted down, masked and scaled to 0–255 by value * 256 / range. For
	/// example, a 5-bit value of 31 becomes 31 * 256 / 32 = 248. Any alpha mask is not applied.
	/// </summary>
	private void ReadBitFields(bool is32Bit)
	{
		int redMax = GetMaskMaxValue(redMask);
		int redShift = GetMaskShift(redMask);
		int redRange = redMax + 1;
		int greenMax = GetMaskMaxValue(greenMask);
		int greenShift = GetMaskShift(greenMask);
		int greenRange = greenMax + 1;
		int blueMax = GetMaskMaxValue(blueMask);
		int blueShift = GetMaskShift(blueMask);
		int blueRange = blueMax + 1;
		byte[] bdata = new byte[checked(m_width * m_height * 3)];
		int padding = 0;
		// Only 16-bit rows can need padding. For example, width 3 gives 48 bits, which pad to 64,
		// so 2 padding bytes are skipped after each stored row. 32-bit rows are always 4-byte
		// aligned.
		if (!is32Bit)
		{
			int bitsPerScanline = checked(m_width * 16);
			if (bitsPerScanline % 32 != 0)
			{
				padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int offset = 0;
		int value;
		if (isBottomUp)
		{
			// Pixels are read in stream order, and each stored row is written to output rows from
			// the last one upward.
			for (int i = m_height - 1; i >= 0; i--)
			{
				offset = m_width * 3 * i;
				for (int j = 0; j < m_width; j++)
				{
					if (is32Bit)
					{
						value = (int)ReadDWord(inputStream);
					}
					else
					{
						value = ReadWord(inputStream);
					}
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, redShift) & redMax) * 256 / redRange);
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, greenShift) & greenMax) * 256 / greenRange);
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int k = 0; k < padding; k++)
				{
					inputStream.ReadByte();
				}
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				for (int j = 0; j < m_width; j++)
				{
					if (is32Bit)
					{
						value = (int)ReadDWord(inputStream);
					}
					else
					{
						value = ReadWord(inputStream);
					}
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, redShift) & redMax) * 256 / redRange);
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, greenShift) & greenMax) * 256 / greenRange);
					bdata[offset++] = (byte)((ByteUtility.ShiftRight(value, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int k = 0; k < padding; k++)
				{
					inputStream.ReadByte();
				}
			}
		}
		WriteRgbImage(3, 8, bdata);
	}

	private void ReadRle8()
	{
		// Uses the header's compressed size, falling back to the bytes between dataOffset and the
		// end of the file, and caps the result at what the stream still holds.
		int size = (int)imageSize;
		if (size == 0)
		{
			size = (int)(fileSize - dataOffset);
		}
		size = LimitToAvailable(size);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		byte[] decoded = DecodeRle(true, values);
		// DecodeRle produces one index byte per pixel, so each row here is exactly m_width bytes.
		size = m_width * m_height;
		if (isBottomUp)
		{
			byte[] inverted = new byte[decoded.Length];
			int bytesPerScanline = m_width;
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(decoded, size - (i + 1) * bytesPerScanline, inverted, i * bytesPerScanline, bytesPerScanline);
			}
			decoded = inverted;
		}
		WriteIndexedImage(decoded, 8, 4);
	}

	private void ReadRle4()
	{
		int size = (int)imageSize;
		if (size == 0)
		{
			size = (int)(fileSize - dataOffset);
		}
		size = LimitToAvailable(size);
		byte[] values = new byte[size];
		int bytesRead = 0;
		while (bytesRead < size)
		{
			int read = inputStream.Read(values, bytesRead, size - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		// Decodes one 4-bit index per byte, reverses the rows if bottom-up, and then packs two
		// indices per byte.
		byte[] decoded = DecodeRle(false, values);
		if (isBottomUp)
		{
			byte[] inverted = decoded;
			decoded = new byte[m_width * m_height];
			int position = 0;
			for (int i = m_height - 1; i >= 0; i--)
			{
				int index = i * m_width;
				int lineEnd = position + m_width;
				while (position != lineEnd)
				{
					decoded[position++] = inverted[index++];
				}
			}
		}
		// Packs the high nibble first and rounds each row up to whole bytes. For example, width 3
		// gives a stride of 2, and its last byte holds one pixel with a zero low nibble.
		int stride = (m_width + 1) / 2;
		byte[] bdata = new byte[stride * m_height];
		int pointer = 0;
		int rowStart = 0;
		for (int h = 0; h < m_height; h++)
		{
			for (int w = 0; w < m_width; w++)
			{
				if ((w & 1) == 0)
				{
					bdata[rowStart + w / 2] = (byte)(decoded[pointer++] << 4);
				}
				else
				{
					bdata[rowStart + w / 2] |= (byte)(decoded[pointer++] & 0x0F);
				}
			}
			rowStart += stride;
		}
		WriteIndexedImage(bdata, 4, 4);
	}

	/// <summary>
	/// Expands BMP run-length data into one palette index per pixel, filled row by row from the top
	/// of the output array. Decoding stops after m_height rows, at the end of the input, or at the
	/// end-of-bitmap code.
	/// </summary>
	private byte[] DecodeRle(bool is8Bit, byte[] values)
	{
		byte[] output = new byte[checked(m_width * m_height)];
		try
		{
			int pointer = 0;
			int x = 0;
			int position = 0;
			int y = 0;
			while (y < m_height && pointer < values.Length)
			{
				int count = values[pointer++] & 0xFF;
				// Encoded mode: a nonzero count repeats the next byte. For 4-bit data, the two
				// nibbles of that byte alternate, high first.
				if (count != 0)
				{
					int code = values[pointer++] & 0xFF;
					if (is8Bit)
					{
						for (int i = count; i != 0; i--)
						{
							output[position++] = (byte)code;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							output[position++] = (byte)((i & 1) == 1 ? (code & 0x0F) : ((code >> 4) & 0x0F));
						}
					}
					x += count;
				}
				else
				{
					// Escape codes: 0 ends the line, 1 ends the bitmap, 2 moves right and down by
					// the next two bytes, and 3 or more starts an absolute run of that many
					// literal pixels.
					count = values[pointer++] & 0xFF;
					if (count == 1)
					{
						break;
					}
					switch (count)
					{
						case 0:
							x = 0;
							y++;
							position = y * m_width;
							break;
						case 2:
							x += values[pointer++] & 0xFF;
							y += values[pointer++] & 0xFF;
							position = y * m_width + x;
							break;
						default:
							if (is8Bit)
							{
								for (int i = count; i != 0; i--)
								{
									output[position++] = (byte)(values[pointer++] & 0xFF);
								}
							}
							else
							{
								int code = 0;
								for (int i = 0; i < count; i++)
								{
									if ((i & 1) == 0)
									{
										code = values[pointer++] & 0xFF;
									}
									output[position++] = (byte)((i & 1) == 1 ? (code & 0x0F) : ((code >> 4) & 0x0F));
								}
							}
							x += count;
							// Absolute runs are padded to an even byte count. An odd 8-bit count
							// skips one byte. A 4-bit run uses (count + 1) / 2 bytes, which is odd
							// when count & 3 is 1 or 2; for example, count 5 uses 3 bytes plus 1
							// padding byte.
							if (is8Bit)
							{
								if ((count & 1) == 1)
								{
									pointer++;
								}
							}
							else if ((count & 3) == 1 || (count & 3) == 2)
							{
								pointer++;
							}
							break;
					}
				}
			}
		}
		catch
		{
		}
		// Any exception while decoding, such as a run that overshoots the arrays, ends decoding
		// early. The pixels written so far are returned, and the rest stay 0.
		return output;
	}

	/** Reads an unsigned byte from the stream
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadUnsignedByte(Stream stream)
	{
		// ReadByte returns -1 at the end of the stream, and the mask turns that into 255. Reads
		// past the end therefore yield 0xFF bytes instead of an error.
		return stream.ReadByte() & 0xFF;
	}

	/** Reads an unsigned short (16 bit) from the stream.
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadUnsignedShort(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		// Little-endian: for example, bytes 0x34 then 0x12 give 0x1234.
		return ((b2 << 8) | b1) & 0xFFFF;
	}

	/** Reads a short from the stream
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadShort(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		return (b2 << 8) | b1;
	}

	/** Reads a word (unsigned 16 bit) from the stream.
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadWord(Stream stream)
	{
		return ReadUnsignedShort(stream);
	}

	/** Reads an unsigned integer (32 bit) from the stream.
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private long ReadUnsignedInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		// The int can be negative when the top bit is set. Masking after widening to long restores
		// the unsigned value, so FF FF FF FF becomes 4294967295.
		long l = (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
		return l & 0xFFFFFFFFL;
	}

	/** Reads an integer (32 bit) from the stream.
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		// Signed little-endian value, which keeps negative heights and coordinates.
		return (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
	}

	/** Reads a double word (unsigned 32 bit) from the stream.
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private long ReadDWord(Stream stream)
	{
		return ReadUnsignedInt(stream);
	}

	/** Reads a signed 32 bit integer from the stream
	* @param is the stream
	* @throws IOException on error
	* @return the value read
	*/
	private int ReadLong(Stream stream)
	{
		return ReadInt(stream);
	}

	/// <summary>
	/// The four entries are two names followed by the width and height. Pixel data is then written,
	/// the stream is marked saved and the input is released, so later calls return immediately.
	/// </summary>
	internal override void Save()
	{
		if (m_isSaved)
		{
			return;
		}
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 6), new PdfName(PdfNamedAction.b("", 6)));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 6), new PdfName(PdfNamedAction.b("", 6)));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 6), new PdfNumber(m_width));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.b("", 6), new PdfNumber(m_height));
		WriteImageData();
		m_isSaved = true;
		Stream.SetCompressed(false);
		Dispose();
	}

	/// <summary>
	/// The position argument is ignored.
	/// </summary>
	internal override void Save(int position)
	{
		Save();
	}

	/// <summary>
	/// Disposing the BufferedStream also disposes the stream it wraps. Dropping the dictionary and
	/// palette leaves the header data unavailable afterwards, so nothing may read pixels after
	/// Save.
	/// </summary>
	private void Dispose()
	{
		if (inputStream != null)
		{
			inputStream.Dispose();
			inputStream = null;
		}
		if (m_streamDictionary != null)
		{
			m_streamDictionary.Clear();
			m_streamDictionary = null;
		}
		if (palette != null)
		{
			palette = null;
		}
	}
}
