/*
 * Parses BMP (device-independent bitmap) data in the constructor, then on Save decodes the pixels
 * into the PDF image stream inherited from PdfImage. Process reads the optional file header and
 * the info header, whose size picks the core, standard or extended layout. It also reads the
 * colour masks and palette, and records an m_imageType code. ReadImage later dispatches on that
 * code and on m_compression to one row reader. Each reader reorders bottom-up rows, strips row
 * padding and hands the pixels to WriteIndexedImage or WriteImage, which Flate-compress only when
 * that shrinks the data. Save decodes once, then disposes the input stream and clears header
 * state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class PngImage2 : PdfImage
{
	private Stream m_inputStream;

	/// <summary>
	/// File size taken from the header, or from the constructor argument when there is no header;
	/// GetRleDataSize falls back on it when m_imageSize is zero.
	/// </summary>
	private long m_fileSize;

	/// <summary>
	/// Pixel-data offset from the file header; zero means unknown, and Process then sets it to the
	/// info header size plus the default palette size.
	/// </summary>
	private long m_bitmapOffset;

	/// <summary>
	/// Compression code from the standard header; ReadImage treats 1 as RLE8, 2 as RLE4 and 0 as
	/// uncompressed, and Process reads explicit masks for 3.
	/// </summary>
	private long m_compression;

	private long m_imageSize;

	private byte[] m_palette;

	/// <summary>
	/// Reader code set by Process: 0–3 for the 12-byte header, 4–9 for 40/52/56-byte headers, 10–15
	/// for the 108-byte header, each group ordered by bit depth.
	/// </summary>
	private int m_imageType;

	private int m_colorType;

	/// <summary>
	/// True when the stored height was positive, meaning rows are stored last row first and must be
	/// reversed.
	/// </summary>
	private bool m_isBottomUp;

	private int m_bitsPerPixel;

	private int m_redMask;

	private int m_greenMask;

	private int m_blueMask;

	private int m_alphaMask;

	/// <summary>
	/// Header values stored under keys from PdfNamedAction.Decrypt; cleared and dropped by
	/// ReleaseResources.
	/// </summary>
	private Dictionary<string, object> m_properties;

	private int m_xPelsPerMeter;

	private int m_yPelsPerMeter;

	private int m_width;

	private int m_height;

	private bool m_isSaved;

	public override int PixelWidth
	{
		get
		{
			return m_width;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return m_height;
		}
	}

	public override float Width
	{
		get
		{
			return PdfUnitConvertor.UnitPointsPixels;
		}
	}

	public override float Height
	{
		get
		{
			return PdfUnitConvertor.PixelsUnitPoints;
		}
	}

	internal override Image CapturedImage
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// With noHeader the stream must already sit at the info header and fileSize supplies the
	/// missing file size; such streams are used without buffering.
	/// </summary>
	internal PngImage2(Stream stream, bool noHeader, int fileSize)
	{
		m_properties = new Dictionary<string, object>();
		m_fileSize = fileSize;
		m_bitmapOffset = 0L;
		Process(stream, noHeader);
	}

	/// <summary>
	/// Expects the file header; the fileSize of 0 is overwritten by the header's own value.
	/// </summary>
	public PngImage2(Stream stream)
		: this((Stream)PdfNumberReader.GetStream(stream), false, 0)
	{
	}

	/// <summary>
	/// Loads the whole file into memory before parsing.
	/// </summary>
	public PngImage2(string fileName)
		: this(File.ReadAllBytes(fileName))
	{
	}

	public PngImage2(byte[] data)
		: this((Stream)new MemoryStream(data))
	{
	}

	private void Process(Stream stream, bool noHeader)
	{
		// Streams that are already buffered, or headerless, are used as given; others are wrapped
		// so the many single-byte reads go through a buffer.
		if (noHeader || stream is BufferedStream)
		{
			m_inputStream = stream;
		}
		else
		{
			m_inputStream = new BufferedStream(stream);
		}

		if (!noHeader)
		{
			// Two signature bytes must match or parsing stops; then come the file size, two
			// skipped words and the pixel-data offset.
			if (ReadUnsignedByte(m_inputStream) != 66 || ReadUnsignedByte(m_inputStream) != 77)
			{
				throw new Exception(PdfNamedAction.Decrypt("", 1));
			}
			m_fileSize = ReadDWord(m_inputStream);
			ReadWord(m_inputStream);
			ReadWord(m_inputStream);
			m_bitmapOffset = ReadDWord(m_inputStream);
		}

		// The info header starts with its own size, which selects the layout: 12 has 16-bit width
		// and height, the others signed 32-bit values whose sign matters below.
		long size = ReadDWord(m_inputStream);
		if (size == 12)
		{
			m_width = ReadWord(m_inputStream);
			m_height = ReadWord(m_inputStream);
		}
		else
		{
			m_width = ReadLong(m_inputStream);
			m_height = ReadLong(m_inputStream);
		}
		int planes = ReadWord(m_inputStream);
		m_bitsPerPixel = ReadWord(m_inputStream);
		m_properties[PdfNamedAction.Decrypt("", 1)] = planes;
		m_properties[PdfNamedAction.Decrypt("", 1)] = m_bitsPerPixel;
		m_colorType = 3;
		// Headerless input has no offset, so it is set to the header size; the palette code below
		// treats offset == size as "gap unknown".
		if (m_bitmapOffset == 0L)
		{
			m_bitmapOffset = size;
		}

		if (size == 12)
		{
			m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
			switch (m_bitsPerPixel)
			{
			case 1:
				m_imageType = 0;
				break;
			case 4:
				m_imageType = 1;
				break;
			case 8:
				m_imageType = 2;
				break;
			case 24:
				m_imageType = 3;
				break;
			}
			// Palette bytes are the gap between the 14-byte file header plus info header and the
			// pixel data, rounded down to whole 3-byte entries; offset 794 gives (794-14-12)/3*3 =
			// 768.
			int paletteSize = (int)((m_bitmapOffset - 14L - size) / 3L) * 3;
			// When the gap is unknown, a full palette for the depth is assumed (2, 16 or 256
			// entries of 3 bytes, none for 24-bit) and the offset is moved past it.
			if (m_bitmapOffset == size)
			{
				switch (m_imageType)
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
				m_bitmapOffset = size + paletteSize;
			}
			ReadPalette(paletteSize);
		}
		else
		{
			m_compression = ReadDWord(m_inputStream);
			m_imageSize = ReadDWord(m_inputStream);
			m_xPelsPerMeter = ReadLong(m_inputStream);
			m_yPelsPerMeter = ReadLong(m_inputStream);
			long colorsUsed = ReadDWord(m_inputStream);
			long colorsImportant = ReadDWord(m_inputStream);
			switch ((int)m_compression)
			{
			case 0:
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				break;
			case 1:
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				break;
			case 2:
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				break;
			case 3:
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				break;
			}
			m_properties[PdfNamedAction.Decrypt("", 1)] = m_xPelsPerMeter;
			m_properties[PdfNamedAction.Decrypt("", 1)] = m_yPelsPerMeter;
			m_properties[PdfNamedAction.Decrypt("", 1)] = colorsUsed;
			m_properties[PdfNamedAction.Decrypt("", 1)] = colorsImportant;

			if (size == 40 || size == 52 || size == 56)
			{
				switch ((int)m_compression)
				{
				case 0:
				case 1:
				case 2:
				{
					switch (m_bitsPerPixel)
					{
					case 1:
						m_imageType = 4;
						break;
					case 4:
						m_imageType = 5;
						break;
					case 8:
						m_imageType = 6;
						break;
					case 24:
						m_imageType = 7;
						break;
					// 16-bit images default to five bits per channel (red 31744, green 992, blue
					// 31) and 32-bit to eight, until the header supplies its own masks.
					case 16:
						m_imageType = 8;
						m_redMask = 31744;
						m_greenMask = 992;
						m_blueMask = 31;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_redMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_greenMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_blueMask;
						break;
					case 32:
						m_imageType = 9;
						m_redMask = 16711680;
						m_greenMask = 65280;
						m_blueMask = 255;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_redMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_greenMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_blueMask;
						break;
					}
					// 52- and 56-byte headers carry explicit masks straight after the standard
					// fields, replacing the defaults.
					if (size >= 52)
					{
						m_redMask = (int)ReadDWord(m_inputStream);
						m_greenMask = (int)ReadDWord(m_inputStream);
						m_blueMask = (int)ReadDWord(m_inputStream);
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_redMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_greenMask;
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_blueMask;
					}
					if (size == 56)
					{
						m_alphaMask = (int)ReadDWord(m_inputStream);
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_alphaMask;
					}
					// Same gap rule with 4-byte entries: offset 1078 with a 40-byte header gives
					// (1078-14-40)/4*4 = 1024 bytes, 256 entries.
					int paletteSize = (int)((m_bitmapOffset - 14L - size) / 4L) * 4;
					if (m_bitmapOffset == size)
					{
						switch (m_imageType)
						{
						case 4:
							// A colorsUsed of zero means the full palette for the depth.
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
						m_bitmapOffset = size + paletteSize;
					}
					ReadPalette(paletteSize);
					m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
					break;
				}
				// With compression 3 the masks always follow the header; a palette is read only
				// when colorsUsed is nonzero.
				case 3:
					if (m_bitsPerPixel == 16)
					{
						m_imageType = 8;
					}
					else if (m_bitsPerPixel == 32)
					{
						m_imageType = 9;
					}
					m_redMask = (int)ReadDWord(m_inputStream);
					m_greenMask = (int)ReadDWord(m_inputStream);
					m_blueMask = (int)ReadDWord(m_inputStream);
					if (size == 56)
					{
						m_alphaMask = (int)ReadDWord(m_inputStream);
						m_properties[PdfNamedAction.Decrypt("", 1)] = m_alphaMask;
					}
					m_properties[PdfNamedAction.Decrypt("", 1)] = m_redMask;
					m_properties[PdfNamedAction.Decrypt("", 1)] = m_greenMask;
					m_properties[PdfNamedAction.Decrypt("", 1)] = m_blueMask;
					if (colorsUsed != 0L)
					{
						ReadPalette((int)colorsUsed * 4);
					}
					m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
					break;
				default:
					throw new Exception(PdfNamedAction.Decrypt("", 1));
				}
			}
			else if (size == 108)
			{
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				m_redMask = (int)ReadDWord(m_inputStream);
				m_greenMask = (int)ReadDWord(m_inputStream);
				m_blueMask = (int)ReadDWord(m_inputStream);
				m_alphaMask = (int)ReadDWord(m_inputStream);
				long colorSpaceType = ReadDWord(m_inputStream);
				int redX = ReadLong(m_inputStream);
				int redY = ReadLong(m_inputStream);
				int redZ = ReadLong(m_inputStream);
				int greenX = ReadLong(m_inputStream);
				int greenY = ReadLong(m_inputStream);
				int greenZ = ReadLong(m_inputStream);
				int blueX = ReadLong(m_inputStream);
				int blueY = ReadLong(m_inputStream);
				int blueZ = ReadLong(m_inputStream);
				long gammaRed = ReadDWord(m_inputStream);
				long gammaGreen = ReadDWord(m_inputStream);
				long gammaBlue = ReadDWord(m_inputStream);
				switch (m_bitsPerPixel)
				{
				case 1:
					m_imageType = 10;
					break;
				case 4:
					m_imageType = 11;
					break;
				case 8:
					m_imageType = 12;
					break;
				case 16:
					m_imageType = 13;
					// Default masks apply only to uncompressed data, so masks read from the header
					// survive for compression 3.
					if ((int)m_compression == 0)
					{
						m_redMask = 31744;
						m_greenMask = 992;
						m_blueMask = 31;
					}
					break;
				case 24:
					m_imageType = 14;
					break;
				case 32:
					m_imageType = 15;
					if ((int)m_compression == 0)
					{
						m_redMask = 16711680;
						m_greenMask = 65280;
						m_blueMask = 255;
					}
					break;
				}
				m_properties[PdfNamedAction.Decrypt("", 1)] = m_redMask;
				m_properties[PdfNamedAction.Decrypt("", 1)] = m_greenMask;
				m_properties[PdfNamedAction.Decrypt("", 1)] = m_blueMask;
				m_properties[PdfNamedAction.Decrypt("", 1)] = m_alphaMask;
				int paletteSize = (int)((m_bitmapOffset - 14L - size) / 4L) * 4;
				if (m_bitmapOffset == size)
				{
					switch (m_imageType)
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
					m_bitmapOffset = size + paletteSize;
				}
				ReadPalette(paletteSize);
				// Type 1 is accepted; types 0 and 2 record values and then throw; other values
				// fall through without action.
				switch ((int)colorSpaceType)
				{
				case 0:
					m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
					m_properties[PdfNamedAction.Decrypt("", 1)] = redX;
					m_properties[PdfNamedAction.Decrypt("", 1)] = redY;
					m_properties[PdfNamedAction.Decrypt("", 1)] = redZ;
					m_properties[PdfNamedAction.Decrypt("", 1)] = greenX;
					m_properties[PdfNamedAction.Decrypt("", 1)] = greenY;
					m_properties[PdfNamedAction.Decrypt("", 1)] = greenZ;
					m_properties[PdfNamedAction.Decrypt("", 1)] = blueX;
					m_properties[PdfNamedAction.Decrypt("", 1)] = blueY;
					m_properties[PdfNamedAction.Decrypt("", 1)] = blueZ;
					m_properties[PdfNamedAction.Decrypt("", 1)] = gammaRed;
					m_properties[PdfNamedAction.Decrypt("", 1)] = gammaGreen;
					m_properties[PdfNamedAction.Decrypt("", 1)] = gammaBlue;
					throw new Exception(PdfNamedAction.Decrypt("", 1));
				case 1:
					m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
					break;
				case 2:
					m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
					throw new Exception(PdfNamedAction.Decrypt("", 1));
				}
			}
			else
			{
				m_properties[PdfNamedAction.Decrypt("", 1)] = PdfNamedAction.Decrypt("", 1);
				throw new Exception(PdfNamedAction.Decrypt("", 1));
			}
		}

		// Width must be positive and height nonzero; int.MinValue is rejected because Math.Abs
		// cannot negate it and would throw.
		if (m_width <= 0 || m_height == 0 || m_height == int.MinValue)
		{
			throw new ArgumentException("Invalid image dimensions.");
		}

		// Positive height means bottom-up storage; negative means top-down, and only the magnitude
		// is kept.
		if (m_height > 0)
		{
			m_isBottomUp = true;
		}
		else
		{
			m_isBottomUp = false;
			m_height = Math.Abs(m_height);
		}

		// Computed in long so the check itself cannot overflow; it bounds the 24-bit read buffer,
		// e.g. width 1000 allows at most 2147483647/3003 ≈ 715113 rows.
		if (((long)m_width * 3L + 3L) * m_height > int.MaxValue)
		{
			throw new ArgumentException("Invalid image dimensions.");
		}

		// 1, 4 and 8 bits give 1 (palette); 32-bit gives 4 only with a nonzero alpha mask; every
		// other depth gives 3.
		if (m_bitsPerPixel == 1 || m_bitsPerPixel == 4 || m_bitsPerPixel == 8)
		{
			m_colorType = 1;
			return;
		}
		if (m_bitsPerPixel == 16)
		{
			m_colorType = 3;
			return;
		}
		if (m_bitsPerPixel == 32)
		{
			m_colorType = m_alphaMask == 0 ? 3 : 4;
			return;
		}
		m_colorType = 3;
	}

	/// <summary>
	/// group is the stored bytes per entry (3 or 4); each entry's first three bytes are reversed
	/// and any fourth byte dropped, so {10,20,30,0} becomes {30,20,10}.
	/// </summary>
	private byte[] GetPalette(int group)
	{
		if (m_palette == null)
		{
			return null;
		}
		byte[] result = new byte[m_palette.Length / group * 3];
		int count = m_palette.Length / group;
		for (int i = 0; i < count; i++)
		{
			int source = i * group;
			int target = i * 3;
			result[target + 2] = m_palette[source++];
			result[target + 1] = m_palette[source++];
			result[target] = m_palette[source];
		}
		return result;
	}

	/// <summary>
	/// Depth and compression together pick the reader; a 4-bit image accepts only RLE code 2 and an
	/// 8-bit image only code 1, other codes throw.
	/// </summary>
	private void ReadImage()
	{
		switch (m_imageType)
		{
		case 0:
			Read1Bit(3);
			break;
		case 1:
			Read4Bit(3);
			break;
		case 2:
			Read8Bit(3);
			break;
		case 3:
			Read24Bit(new byte[m_width * m_height * 3]);
			break;
		case 4:
			Read1Bit(4);
			break;
		case 5:
			switch ((int)m_compression)
			{
			case 0:
				Read4Bit(4);
				break;
			case 2:
				ReadRle4();
				break;
			default:
				throw new Exception(PdfNamedAction.Decrypt("", 19));
			}
			break;
		case 6:
			switch ((int)m_compression)
			{
			case 0:
				Read8Bit(4);
				break;
			case 1:
				ReadRle8();
				break;
			default:
				throw new Exception(PdfNamedAction.Decrypt("", 19));
			}
			break;
		case 7:
			Read24Bit(new byte[m_width * m_height * 3]);
			break;
		case 8:
			Read1632Bit(false);
			break;
		case 9:
			Read1632Bit(true);
			break;
		case 10:
			Read1Bit(4);
			break;
		case 11:
			switch ((int)m_compression)
			{
			case 0:
				Read4Bit(4);
				break;
			case 2:
				ReadRle4();
				break;
			default:
				throw new Exception(PdfNamedAction.Decrypt("", 19));
			}
			break;
		case 12:
			switch ((int)m_compression)
			{
			case 0:
				Read8Bit(4);
				break;
			case 1:
				ReadRle8();
				break;
			default:
				throw new Exception(PdfNamedAction.Decrypt("", 19));
			}
			break;
		case 13:
			Read1632Bit(false);
			break;
		case 14:
			Read24Bit(new byte[m_width * m_height * 3]);
			break;
		case 15:
			Read1632Bit(true);
			break;
		}
	}

	/// <summary>
	/// paletteEntries is the palette's byte width per entry, passed to GetPalette; the highest
	/// index is entries minus one, so 768 palette bytes give 255.
	/// </summary>
	private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntries)
	{
		PdfDictionary dictionary = (PdfDictionary)Stream;
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(bitsPerComponent));
		byte[] compressed = FlateCompressor.Compress(data);
		// Flate output is kept only when strictly smaller than the raw data; otherwise the raw
		// bytes are stored and no filter entry is written.
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfName(PdfNamedAction.Decrypt("", 10)));
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(compressed.Length));
		}
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName("ICCBased"));
		colorSpace.Add(new PdfName("DeviceRGB"));
		byte[] palette = GetPalette(paletteEntries);
		int length = palette.Length;
		colorSpace.Add(new PdfNumber(length / 3 - 1));
		colorSpace.Add(new PdfString(palette));
		dictionary.SetProperty("ColorSpace", colorSpace);
	}

	/// <summary>
	/// components chooses the colour-space name; values other than 1 or 3 set none.
	/// </summary>
	private void WriteImage(int components, int bitsPerComponent, byte[] data)
	{
		PdfDictionary dictionary = (PdfDictionary)Stream;
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(bitsPerComponent));
		byte[] compressed = FlateCompressor.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfName(PdfNamedAction.Decrypt("", 10)));
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfNumber(compressed.Length));
		}
		switch (components)
		{
		case 1:
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfName(PdfNamedAction.Decrypt("", 10)));
			break;
		case 3:
			dictionary.SetProperty(PdfNamedAction.Decrypt("", 10), new PdfName(PdfNamedAction.Decrypt("", 10)));
			break;
		}
	}

	/// <summary>
	/// A zero size returns without touching m_palette, which stays null when no palette was read
	/// before.
	/// </summary>
	private void ReadPalette(int sizeOfPalette)
	{
		if (sizeOfPalette == 0)
		{
			return;
		}
		// Negative sizes, or sizes beyond what a seekable stream still holds, are rejected before
		// allocating, so a bad header cannot force a huge array.
		if (sizeOfPalette < 0 || (m_inputStream.CanSeek && sizeOfPalette > m_inputStream.Length - m_inputStream.Position))
		{
			throw new IOException("Invalid palette size.");
		}
		m_palette = new byte[sizeOfPalette];
		int bytesRead = 0;
		// Read may return fewer bytes than asked, so it loops; hitting the end of the stream
		// before the palette is complete throws.
		while (bytesRead < sizeOfPalette)
		{
			int read = m_inputStream.Read(m_palette, bytesRead, sizeOfPalette - bytesRead);
			if (read <= 0)
			{
				throw new IOException(PdfNamedAction.Decrypt("", 5));
			}
			bytesRead += read;
		}
		m_properties[PdfNamedAction.Decrypt("", 5)] = m_palette;
	}

	/// <summary>
	/// Eight pixels per byte; stored rows are padded to a 4-byte multiple, e.g. width 10 gives 2
	/// data bytes plus 2 padding bytes.
	/// </summary>
	private void Read1Bit(int paletteEntries)
	{
		byte[] bdata = new byte[(m_width + 7) / 8 * m_height];
		int padding = 0;
		int bytesPerScanline = (int)Math.Ceiling(m_width / 8d);
		int remainder = bytesPerScanline % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int imSize = (bytesPerScanline + padding) * m_height;
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		// A short stream ends the loop early, leaving the remaining bytes zero.
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		// For bottom-up data, output row i is copied from stored row height-1-i; the output rows
		// carry no padding.
		if (m_isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		WriteIndexedImage(bdata, 1, paletteEntries);
	}

	/// <summary>
	/// Two pixels per byte; width 5 gives 3 data bytes plus 1 padding byte per stored row.
	/// </summary>
	private void Read4Bit(int paletteEntries)
	{
		byte[] bdata = new byte[(m_width + 1) / 2 * m_height];
		int padding = 0;
		int bytesPerScanline = (int)Math.Ceiling(m_width / 2d);
		int remainder = bytesPerScanline % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int imSize = (bytesPerScanline + padding) * m_height;
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		if (m_isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
			}
		}
		WriteIndexedImage(bdata, 4, paletteEntries);
	}

	private void Read8Bit(int paletteEntries)
	{
		byte[] bdata = new byte[m_width * m_height];
		int padding = 0;
		// Padding is found in bits and then converted to bytes: width 5 is 40 bits, the next
		// multiple of 32 is 64, so 24 bits, i.e. 3 bytes.
		int bitsPerScanline = m_width * 8;
		if (bitsPerScanline % 32 != 0)
		{
			padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int imSize = (m_width + padding) * m_height;
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		if (m_isBottomUp)
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, imSize - (i + 1) * (m_width + padding), bdata, i * m_width, m_width);
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(values, i * (m_width + padding), bdata, i * m_width, m_width);
			}
		}
		WriteIndexedImage(bdata, 8, paletteEntries);
	}

	/// <summary>
	/// bdata must hold width*height*3 bytes; stored pixels are in blue, green, red order and are
	/// written out as red, green, blue.
	/// </summary>
	private void Read24Bit(byte[] bdata)
	{
		int padding = 0;
		int bitsPerScanline = m_width * 24;
		if (bitsPerScanline % 32 != 0)
		{
			padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		// Rows are rounded up to 4 bytes: width 5 gives (15+3)/4*4 = 16 bytes, matching 15 data
		// bytes plus 1 padding byte.
		int imSize = (m_width * 3 + 3) / 4 * 4 * m_height;
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		int l = 0;
		int count;
		if (m_isBottomUp)
		{
			int max = m_width * m_height * 3 - 1;
			// count starts at -padding so the first row adds nothing, and each later row skips the
			// previous row's padding.
			count = -padding;
			for (int i = 0; i < m_height; i++)
			{
				// Works out to (height-i-1)*width*3, so stored row i lands in output row
				// height-1-i.
				l = max - (i + 1) * m_width * 3 + 1;
				count += padding;
				for (int j = 0; j < m_width; j++)
				{
					bdata[l + 2] = values[count++];
					bdata[l + 1] = values[count++];
					bdata[l] = values[count++];
					l += 3;
				}
			}
		}
		else
		{
			count = -padding;
			for (int i = 0; i < m_height; i++)
			{
				count += padding;
				for (int j = 0; j < m_width; j++)
				{
					bdata[l + 2] = values[count++];
					bdata[l + 1] = values[count++];
					bdata[l] = values[count++];
					l += 3;
				}
			}
		}
		WriteImage(3, 8, bdata);
	}

	/// <summary>
	/// Passes the mask through FlateCompressor.ShiftRight one bit at a time until bit 0 is set and
	/// returns the result; a zero mask runs all 32 iterations.
	/// </summary>
	private int FindMaskValue(int mask)
	{
		for (int k = 0; k < 32; k++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = FlateCompressor.ShiftRight(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts how many single-bit ShiftRight steps happen before bit 0 is set; a zero mask yields
	/// 32.
	/// </summary>
	private int FindShift(int mask)
	{
		int k = 0;
		for (; k < 32; k++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = FlateCompressor.ShiftRight(mask, 1);
		}
		return k;
	}

	/// <summary>
	/// Each channel is shifted down, masked and scaled by value*256/(max+1); a 5-bit value of 31
	/// becomes 31*256/32 = 248.
	/// </summary>
	private void Read1632Bit(bool is32)
	{
		int redMask = FindMaskValue(m_redMask);
		int redShift = FindShift(m_redMask);
		int redFactor = redMask + 1;
		int greenMask = FindMaskValue(m_greenMask);
		int greenShift = FindShift(m_greenMask);
		int greenFactor = greenMask + 1;
		int blueMask = FindMaskValue(m_blueMask);
		int blueShift = FindShift(m_blueMask);
		int blueFactor = blueMask + 1;
		byte[] bdata = new byte[m_width * m_height * 3];
		int padding = 0;
		// 32-bit pixels already fill whole 4-byte units, so only 16-bit rows need padding: width 3
		// is 48 bits, which pads 2 bytes.
		if (!is32)
		{
			int bitsPerScanline = m_width * 16;
			if (bitsPerScanline % 32 != 0)
			{
				padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int l = 0;
		int v;
		if (m_isBottomUp)
		{
			// Pixels are read one at a time in little-endian order; bottom-up data fills output
			// rows from the last row back to the first.
			for (int i = m_height - 1; i >= 0; i--)
			{
				l = m_width * 3 * i;
				for (int j = 0; j < m_width; j++)
				{
					if (is32)
					{
						v = (int)ReadDWord(m_inputStream);
					}
					else
					{
						v = ReadWord(m_inputStream);
					}
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, redShift) & redMask) * 256 / redFactor);
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, greenShift) & greenMask) * 256 / greenFactor);
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, blueShift) & blueMask) * 256 / blueFactor);
				}
				for (int m = 0; m < padding; m++)
				{
					m_inputStream.ReadByte();
				}
			}
		}
		else
		{
			for (int i = 0; i < m_height; i++)
			{
				for (int j = 0; j < m_width; j++)
				{
					if (is32)
					{
						v = (int)ReadDWord(m_inputStream);
					}
					else
					{
						v = ReadWord(m_inputStream);
					}
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, redShift) & redMask) * 256 / redFactor);
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, greenShift) & greenMask) * 256 / greenFactor);
					bdata[l++] = (byte)((FlateCompressor.ShiftRight(v, blueShift) & blueMask) * 256 / blueFactor);
				}
				for (int m = 0; m < padding; m++)
				{
					m_inputStream.ReadByte();
				}
			}
		}
		WriteImage(3, 8, bdata);
	}

	/// <summary>
	/// Uses the header image size, or failing that file size minus pixel offset, capped by the
	/// bytes left in a seekable stream; results below zero or above int range throw.
	/// </summary>
	private int GetRleDataSize()
	{
		long size = m_imageSize;
		if (size == 0L)
		{
			size = m_fileSize - m_bitmapOffset;
		}
		if (m_inputStream.CanSeek)
		{
			size = Math.Min(size, m_inputStream.Length - m_inputStream.Position);
		}
		if (size < 0L || size > int.MaxValue)
		{
			throw new IOException("Invalid RLE data size.");
		}
		return (int)size;
	}

	private void ReadRle8()
	{
		int imSize = GetRleDataSize();
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		// DecodeRle yields one index byte per pixel, with rows in stored order, so the flip below
		// reverses them for bottom-up data.
		byte[] val = DecodeRle(true, values);
		imSize = m_width * m_height;
		if (m_isBottomUp)
		{
			byte[] temp = new byte[val.Length];
			int bytesPerScanline = m_width;
			for (int i = 0; i < m_height; i++)
			{
				Array.Copy(val, imSize - (i + 1) * bytesPerScanline, temp, i * bytesPerScanline, bytesPerScanline);
			}
			val = temp;
		}
		// 4 is the byte width of each palette entry in these header layouts.
		WriteIndexedImage(val, 8, 4);
	}

	private void ReadRle4()
	{
		int imSize = GetRleDataSize();
		byte[] values = new byte[imSize];
		int bytesRead = 0;
		while (bytesRead < imSize)
		{
			int read = m_inputStream.Read(values, bytesRead, imSize - bytesRead);
			if (read <= 0)
			{
				break;
			}
			bytesRead += read;
		}
		byte[] val = DecodeRle(false, values);
		// Reverses stored row order for bottom-up images while still one index per byte.
		if (m_isBottomUp)
		{
			byte[] inverted = val;
			val = new byte[m_width * m_height];
			int l = 0;
			for (int i = m_height - 1; i >= 0; i--)
			{
				int index = i * m_width;
				int lineEnd = l + m_width;
				while (l != lineEnd)
				{
					val[l++] = inverted[index++];
				}
			}
		}
		// Repacks two indices per byte, high nibble first; width 3 gives a 2-byte row whose last
		// low nibble stays zero.
		int stride = (m_width + 1) / 2;
		byte[] bdata = new byte[stride * m_height];
		int ptr = 0;
		int sh = 0;
		for (int h = 0; h < m_height; h++)
		{
			for (int w = 0; w < m_width; w++)
			{
				if ((w & 1) == 0)
				{
					bdata[sh + w / 2] = (byte)(val[ptr++] << 4);
				}
				else
				{
					bdata[sh + w / 2] |= (byte)(val[ptr++] & 0x0F);
				}
			}
			sh += stride;
		}
		WriteIndexedImage(bdata, 4, 4);
	}

	/// <summary>
	/// Returns one index per pixel, with width*height entries in stored row order; an exception
	/// from malformed input ends decoding, keeping the pixels filled so far and leaving the rest
	/// zero.
	/// </summary>
	private byte[] DecodeRle(bool is8, byte[] values)
	{
		byte[] val = new byte[m_width * m_height];
		try
		{
			int ptr = 0;
			int x = 0;
			int q = 0;
			int y = 0;
			while (y < m_height && ptr < values.Length)
			{
				int count = values[ptr++] & 0xFF;
				// Encoded run: the next byte repeats count times, or for 4-bit alternates its high
				// and low nibbles.
				if (count != 0)
				{
					int bt = values[ptr++] & 0xFF;
					if (is8)
					{
						for (int i = count; i != 0; i--)
						{
							val[q++] = (byte)bt;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							val[q++] = (byte)((i & 1) == 1 ? bt & 0x0F : bt >> 4 & 0x0F);
						}
					}
					x += count;
					continue;
				}
				count = values[ptr++] & 0xFF;
				// Escape 1 ends the bitmap, 0 moves to the start of the next row, 2 moves right
				// and down by the next two bytes.
				if (count == 1)
				{
					break;
				}
				switch (count)
				{
				case 0:
					x = 0;
					y++;
					q = y * m_width;
					break;
				case 2:
					x += values[ptr++] & 0xFF;
					y += values[ptr++] & 0xFF;
					q = y * m_width + x;
					break;
				// Absolute run of count literal pixels, 3 or more; for 4-bit data two pixels come
				// from each byte, high nibble first.
				default:
					if (is8)
					{
						for (int i = count; i != 0; i--)
						{
							val[q++] = (byte)(values[ptr++] & 0xFF);
						}
					}
					else
					{
						int bt = 0;
						for (int i = 0; i < count; i++)
						{
							if ((i & 1) == 0)
							{
								bt = values[ptr++] & 0xFF;
							}
							val[q++] = (byte)((i & 1) == 1 ? bt & 0x0F : bt >> 4 & 0x0F);
						}
					}
					x += count;
					// Literal runs are padded to 16 bits: 8-bit runs with odd counts skip one
					// byte; 4-bit runs whose (count+1)/2 bytes is odd, i.e. count mod 4 of 1 or 2,
					// skip one.
					if (is8)
					{
						if ((count & 1) == 1)
						{
							ptr++;
						}
					}
					else if ((count & 3) == 1 || (count & 3) == 2)
					{
						ptr++;
					}
					break;
				}
			}
		}
		catch
		{
		}
		return val;
	}

	/// <summary>
	/// Stream.ReadByte returns -1 at end of stream, which the mask turns into 255, so reads past
	/// the end yield 255 instead of failing.
	/// </summary>
	private int ReadUnsignedByte(Stream stream)
	{
		return stream.ReadByte() & 0xFF;
	}

	/// <summary>
	/// Little-endian: the second byte is the high byte, so bytes 0x34, 0x12 give 0x1234.
	/// </summary>
	private int ReadUnsignedShort(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		return (b2 << 8 | b1) & 0xFFFF;
	}

	private int ReadShort(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		return b2 << 8 | b1;
	}

	private int ReadWord(Stream stream)
	{
		return ReadUnsignedShort(stream);
	}

	/// <summary>
	/// b4&lt;&lt;24 can be negative as an int; masking the widened value to 32 bits gives the
	/// unsigned result, so bytes 00 00 00 80 read as 2147483648.
	/// </summary>
	private long ReadUnsignedInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
		return value & 0xFFFFFFFFL;
	}

	/// <summary>
	/// Signed little-endian value; used for width and height so a negative height keeps its sign.
	/// </summary>
	private int ReadInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		return b4 << 24 | b3 << 16 | b2 << 8 | b1;
	}

	private long ReadDWord(Stream stream)
	{
		return ReadUnsignedInt(stream);
	}

	private int ReadLong(Stream stream)
	{
		return ReadInt(stream);
	}

	/// <summary>
	/// Sets the dictionary entries, including width and height, before decoding writes the data;
	/// the flag stops a second run, which would find the input stream already released.
	/// </summary>
	internal override void Save()
	{
		if (m_isSaved)
		{
			return;
		}
		PdfDictionary dictionary = (PdfDictionary)Stream;
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 19), new PdfName(PdfNamedAction.Decrypt("", 19)));
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 19), new PdfName(PdfNamedAction.Decrypt("", 19)));
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 19), new PdfNumber(m_width));
		dictionary.SetProperty(PdfNamedAction.Decrypt("", 19), new PdfNumber(m_height));
		ReadImage();
		m_isSaved = true;
		Stream.SetCompression(false);
		ReleaseResources();
	}

	/// <summary>
	/// The index is ignored; this does the same as Save().
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}

	/// <summary>
	/// Disposing the input stream also disposes the caller's stream it may wrap, so the stream must
	/// not be reused after Save.
	/// </summary>
	private void ReleaseResources()
	{
		if (m_inputStream != null)
		{
			m_inputStream.Dispose();
			m_inputStream = null;
		}
		if (m_properties != null)
		{
			m_properties.Clear();
			m_properties = null;
		}
		if (m_palette != null)
		{
			m_palette = null;
		}
	}
}
