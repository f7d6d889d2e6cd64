/*
 * Reads a BMP image from a stream and writes its pixels into the PDF image stream held by the
 * PdfImage base. Construction parses only the headers: Initialize checks the file header and reads
 * a 12, 40, 52, 56 or 108-byte info header. It then picks an encodingKind from header size and bit
 * count, reads any palette into pixelData and records header values in Entries. Pixel data stays
 * unread in source until Save writes the image dictionary and has DecodeImage dispatch to a row
 * reader, and then source is disposed. Indexed formats end in WriteIndexed, while 24-bit and
 * bit-field formats are expanded to 8-bit RGB and end in WriteDirect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal sealed class BitmapImage : PdfImage
{
	/// <summary>
	/// Stream positioned just past the headers and palette after construction; the row readers
	/// continue from there, so nothing may read from it between Initialize and DecodeImage.
	/// </summary>
	private Stream source;
	/// <summary>
	/// Total file size from the file header, or the constructor argument when there is no file
	/// header; ReadRle8 and ReadRle4 fall back on it when ImageDataSize is zero.
	/// </summary>
	private long FileSize;
	/// <summary>
	/// Byte offset of the pixel data counted from the file start; when it is still zero after the
	/// file header, it is replaced by the header size plus a default palette length.
	/// </summary>
	private long DataOffset;
	private long Compression;
	private long ImageDataSize;
	/// <summary>
	/// Raw palette bytes as read by ReadPalette, not pixels; BuildPalette converts them for the PDF
	/// color space.
	/// </summary>
	private byte[] pixelData;
	/// <summary>
	/// Selects the branch in DecodeImage: 0-3 for the 12-byte header, 4-9 for 40/52/56-byte
	/// headers, 10-15 for the 108-byte header.
	/// </summary>
	private int encodingKind;
	private int decodeMode;
	/// <summary>
	/// True when the stored height was positive; the row readers then reverse the stored row order
	/// while copying.
	/// </summary>
	private bool isTopDown;
	private int BitCount;
	private int RedMask;
	private int GreenMask;
	private int BlueMask;
	private int AlphaMask;
	private Dictionary<string, object> Entries;
	private int XPixelsPerMeter;
	private int YPixelsPerMeter;
	/// <summary>
	/// Width and height after Initialize; the height is made non-negative there, so these are the
	/// values reported by Width and Height.
	/// </summary>
	private int pixelWidth;
	private int pixelHeight;

	public override int Width
	{
		get
		{
			return pixelWidth;
		}
	}

	public override int Height
	{
		get
		{
			return pixelHeight;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.chf;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	/// <summary>
	/// No System.Drawing image is built for this type; the getter returns null.
	/// </summary>
	internal override Image ToBitmap
	{
		get
		{
			return null;
		}
	}

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the BitmapImage class.
	/// </summary>
	/// <param name="stream">The image stream.</param>
	/// <param name="withoutFileHeader">True if the stream starts with the bitmap info header.</param>
	/// <param name="fileSize">The size of the bitmap data.</param>
	internal BitmapImage(Stream stream, bool withoutFileHeader, int fileSize)
	{
		// Entries must exist before Initialize runs, because Initialize writes header values into
		// it.
		Entries = new Dictionary<string, object>();
		// FileSize and DataOffset are seeded here so that Initialize can overwrite them from the
		// file header, or keep these values when withoutFileHeader is true.
		FileSize = fileSize;
		DataOffset = 0;
		Initialize(stream, withoutFileHeader);
	}

	/// <summary>
	/// Initializes a new instance of the BitmapImage class.
	/// </summary>
	/// <param name="stream">The image stream.</param>
	public BitmapImage(Stream stream) : this(BufferStreams.ᜀ(stream), false, 0)
	{
	}

	/// <summary>
	/// Initializes a new instance of the BitmapImage class.
	/// </summary>
	/// <param name="fileName">Name of the file.</param>
	public BitmapImage(string fileName) : this(File.ReadAllBytes(fileName))
	{
	}

	/// <summary>
	/// Initializes a new instance of the BitmapImage class.
	/// </summary>
	/// <param name="array">Image content in bytes.</param>
	public BitmapImage(byte[] array) : this(new MemoryStream(array))
	{
	}

	#endregion

	#region Methods
	/// <summary>
	/// Parses the headers in file order and must leave source exactly at the pixel data, because
	/// every later read continues from the current position. Unsupported header sizes, compression
	/// values and color space types throw.
	/// </summary>
	private void Initialize(Stream stream, bool withoutFileHeader)
	{
		// A stream that is already a BufferedStream, or one given without a file header, is used
		// as is; any other stream is wrapped.
		if (withoutFileHeader || stream is BufferedStream)
		{
			source = stream;
		}
		else
		{
			source = new BufferedStream(stream);
		}

		if (!withoutFileHeader)
		{
			// The two signature bytes of the BMP file header must match, otherwise construction
			// fails before anything else is read.
			if (ReadUByte(source) != 66)
			{
				throw new Exception(Pdf3DRendermode.b("", 19));
			}
			if (ReadUByte(source) != 77)
			{
				throw new Exception(Pdf3DRendermode.b("", 19));
			}
			FileSize = ReadDWord(source);
			// The two reserved words of the file header are read and discarded to reach the data
			// offset.
			ReadWord(source);
			ReadWord(source);
			DataOffset = ReadDWord(source);
		}

		long headerSize = ReadDWord(source);
		// A 12-byte header stores width and height as unsigned 16-bit words; every other header
		// stores them as signed 32-bit values, which lets a negative height reach the orientation
		// check below.
		if (headerSize == 12)
		{
			pixelWidth = ReadWord(source);
			pixelHeight = ReadWord(source);
		}
		else
		{
			pixelWidth = ReadLong(source);
			pixelHeight = ReadLong(source);
		}
		int planes = ReadWord(source);
		BitCount = ReadWord(source);
		Entries[Pdf3DRendermode.b("", 19)] = planes;
		Entries[Pdf3DRendermode.b("", 19)] = BitCount;
		// Default mode; it is replaced at the end of Initialize from the bit count.
		decodeMode = 3;
		// Without a file header the offset is still zero, so it is first set to the header size;
		// the palette branches below test that equality to detect this case.
		if (DataOffset == 0)
		{
			DataOffset = headerSize;
		}

		int paletteBytes;
		if (headerSize == 12)
		{
			Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
			if (BitCount == 1)
			{
				encodingKind = 0;
			}
			else if (BitCount == 4)
			{
				encodingKind = 1;
			}
			else if (BitCount == 8)
			{
				encodingKind = 2;
			}
			else if (BitCount == 24)
			{
				encodingKind = 3;
			}
			// Palette entries in this header are 3 bytes. With a 14-byte file header, a 12-byte
			// header and DataOffset 794, this gives (794 - 14 - 12) / 3 * 3 = 768 bytes, which is
			// 256 entries.
			paletteBytes = (int)((DataOffset - 14 - headerSize) / 3) * 3;
			if (DataOffset == headerSize)
			{
				// No file header means the gap cannot be measured, so the full palette size for
				// the bit count is used: 2, 16 or 256 entries of 3 bytes, and none for 24-bit.
				switch (encodingKind)
				{
					case 0:
						paletteBytes = 6;
						break;
					case 1:
						paletteBytes = 48;
						break;
					case 2:
						paletteBytes = 768;
						break;
					case 3:
						paletteBytes = 0;
						break;
				}
				DataOffset = headerSize + paletteBytes;
			}
			ReadPalette(paletteBytes);
		}
		else
		{
			// The remaining fields of the 40-byte header follow width, height, planes and bit
			// count in this fixed order.
			Compression = ReadDWord(source);
			ImageDataSize = ReadDWord(source);
			XPixelsPerMeter = ReadLong(source);
			YPixelsPerMeter = ReadLong(source);
			long paletteSize = ReadDWord(source);
			long importantColors = ReadDWord(source);
			switch (Compression)
			{
				case 0:
					Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
					break;
				case 1:
					Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
					break;
				case 2:
					Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
					break;
				case 3:
					Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
					break;
			}
			Entries[Pdf3DRendermode.b("", 19)] = XPixelsPerMeter;
			Entries[Pdf3DRendermode.b("", 19)] = YPixelsPerMeter;
			Entries[Pdf3DRendermode.b("", 19)] = paletteSize;
			Entries[Pdf3DRendermode.b("", 19)] = importantColors;

			if (headerSize == 40 || headerSize == 52 || headerSize == 56)
			{
				// Compression 0, 1 and 2 share this path; whether 1 and 2 are really run-length
				// data is decided later in DecodeImage from the bit count.
				switch (Compression)
				{
					case 0:
					case 1:
					case 2:
						if (BitCount == 1)
						{
							encodingKind = 4;
						}
						else if (BitCount == 4)
						{
							encodingKind = 5;
						}
						else if (BitCount == 8)
						{
							encodingKind = 6;
						}
						else if (BitCount == 24)
						{
							encodingKind = 7;
						}
						else if (BitCount == 16)
						{
							// Without explicit masks, 16-bit pixels default to 5 bits per channel
							// and 32-bit pixels to 8 bits per channel; these defaults are
							// overwritten when a 52 or 56-byte header carries its own masks.
							encodingKind = 8;
							RedMask = 0x7C00;
							GreenMask = 0x3E0;
							BlueMask = 0x1F;
							Entries[Pdf3DRendermode.b("", 19)] = RedMask;
							Entries[Pdf3DRendermode.b("", 19)] = GreenMask;
							Entries[Pdf3DRendermode.b("", 19)] = BlueMask;
						}
						else if (BitCount == 32)
						{
							encodingKind = 9;
							RedMask = 0xFF0000;
							GreenMask = 0xFF00;
							BlueMask = 0xFF;
							Entries[Pdf3DRendermode.b("", 19)] = RedMask;
							Entries[Pdf3DRendermode.b("", 19)] = GreenMask;
							Entries[Pdf3DRendermode.b("", 19)] = BlueMask;
						}
						// The 52 and 56-byte headers store the masks directly after the 40-byte
						// fields, so they must be read before the palette.
						if (headerSize >= 52)
						{
							RedMask = (int)ReadDWord(source);
							GreenMask = (int)ReadDWord(source);
							BlueMask = (int)ReadDWord(source);
							Entries[Pdf3DRendermode.b("", 19)] = RedMask;
							Entries[Pdf3DRendermode.b("", 19)] = GreenMask;
							Entries[Pdf3DRendermode.b("", 19)] = BlueMask;
						}
						if (headerSize == 56)
						{
							AlphaMask = (int)ReadDWord(source);
							Entries[Pdf3DRendermode.b("", 19)] = AlphaMask;
						}
						// Palette entries here are 4 bytes. For DataOffset 1078 and a 40-byte
						// header: (1078 - 14 - 40) / 4 * 4 = 1024 bytes, which is 256 entries.
						paletteBytes = (int)((DataOffset - 14 - headerSize) / 4) * 4;
						if (DataOffset == headerSize)
						{
							switch (encodingKind)
							{
								case 4:
									// paletteSize zero means the full palette for the bit depth;
									// otherwise only that many 4-byte entries are read, for
									// example 16 colors gives 64 bytes.
									paletteBytes = (int)(paletteSize == 0 ? 2 : paletteSize) * 4;
									break;
								case 5:
									paletteBytes = (int)(paletteSize == 0 ? 16 : paletteSize) * 4;
									break;
								case 6:
									paletteBytes = (int)(paletteSize == 0 ? 256 : paletteSize) * 4;
									break;
								default:
									paletteBytes = 0;
									break;
							}
							DataOffset = headerSize + paletteBytes;
						}
						ReadPalette(paletteBytes);
						Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
						break;

					case 3:
						// Bit-field compression reads three masks right after the header even for
						// a 40-byte header, and reads a palette only when paletteSize is non-zero.
						if (BitCount == 16)
						{
							encodingKind = 8;
						}
						else if (BitCount == 32)
						{
							encodingKind = 9;
						}
						RedMask = (int)ReadDWord(source);
						GreenMask = (int)ReadDWord(source);
						BlueMask = (int)ReadDWord(source);
						if (headerSize == 56)
						{
							AlphaMask = (int)ReadDWord(source);
							Entries[Pdf3DRendermode.b("", 19)] = AlphaMask;
						}
						Entries[Pdf3DRendermode.b("", 19)] = RedMask;
						Entries[Pdf3DRendermode.b("", 19)] = GreenMask;
						Entries[Pdf3DRendermode.b("", 19)] = BlueMask;
						if (paletteSize != 0)
						{
							ReadPalette((int)paletteSize * 4);
						}
						Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
						break;

					default:
						// Compression values above 3 are rejected for these header sizes.
						throw new Exception(Pdf3DRendermode.b("", 19));
				}
			}
			else if (headerSize == 108)
			{
				Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
				// The 108-byte header carries four masks, a color space type, nine signed endpoint
				// values and three gamma values, all of which must be consumed to reach the
				// palette.
				RedMask = (int)ReadDWord(source);
				GreenMask = (int)ReadDWord(source);
				BlueMask = (int)ReadDWord(source);
				AlphaMask = (int)ReadDWord(source);
				long colorSpaceType = ReadDWord(source);
				int redX = ReadLong(source);
				int redY = ReadLong(source);
				int redZ = ReadLong(source);
				int greenX = ReadLong(source);
				int greenY = ReadLong(source);
				int greenZ = ReadLong(source);
				int blueX = ReadLong(source);
				int blueY = ReadLong(source);
				int blueZ = ReadLong(source);
				long gammaRed = ReadDWord(source);
				long gammaGreen = ReadDWord(source);
				long gammaBlue = ReadDWord(source);
				if (BitCount == 1)
				{
					encodingKind = 10;
				}
				else if (BitCount == 4)
				{
					encodingKind = 11;
				}
				else if (BitCount == 8)
				{
					encodingKind = 12;
				}
				else if (BitCount == 16)
				{
					encodingKind = 13;
					// With compression 0, the masks just read from the header are replaced by the
					// default 5-5-5 layout for 16-bit and 8-8-8 layout for 32-bit.
					if (Compression == 0)
					{
						RedMask = 0x7C00;
						GreenMask = 0x3E0;
						BlueMask = 0x1F;
					}
				}
				else if (BitCount == 24)
				{
					encodingKind = 14;
				}
				else if (BitCount == 32)
				{
					encodingKind = 15;
					if (Compression == 0)
					{
						RedMask = 0xFF0000;
						GreenMask = 0xFF00;
						BlueMask = 0xFF;
					}
				}
				Entries[Pdf3DRendermode.b("", 19)] = RedMask;
				Entries[Pdf3DRendermode.b("", 19)] = GreenMask;
				Entries[Pdf3DRendermode.b("", 19)] = BlueMask;
				Entries[Pdf3DRendermode.b("", 19)] = AlphaMask;
				paletteBytes = (int)((DataOffset - 14 - headerSize) / 4) * 4;
				if (DataOffset == headerSize)
				{
					switch (encodingKind)
					{
						case 10:
							paletteBytes = (int)(paletteSize == 0 ? 2 : paletteSize) * 4;
							break;
						case 11:
							paletteBytes = (int)(paletteSize == 0 ? 16 : paletteSize) * 4;
							break;
						case 12:
							paletteBytes = (int)(paletteSize == 0 ? 256 : paletteSize) * 4;
							break;
						default:
							paletteBytes = 0;
							break;
					}
					DataOffset = headerSize + paletteBytes;
				}
				ReadPalette(paletteBytes);
				// Color space types 0 and 2 are recorded and then rejected, type 1 continues, and
				// any other value continues without an entry.
				switch (colorSpaceType)
				{
					case 0:
						Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
						Entries[Pdf3DRendermode.b("", 19)] = redX;
						Entries[Pdf3DRendermode.b("", 19)] = redY;
						Entries[Pdf3DRendermode.b("", 19)] = redZ;
						Entries[Pdf3DRendermode.b("", 19)] = greenX;
						Entries[Pdf3DRendermode.b("", 19)] = greenY;
						Entries[Pdf3DRendermode.b("", 19)] = greenZ;
						Entries[Pdf3DRendermode.b("", 19)] = blueX;
						Entries[Pdf3DRendermode.b("", 19)] = blueY;
						Entries[Pdf3DRendermode.b("", 19)] = blueZ;
						Entries[Pdf3DRendermode.b("", 19)] = gammaRed;
						Entries[Pdf3DRendermode.b("", 19)] = gammaGreen;
						Entries[Pdf3DRendermode.b("", 19)] = gammaBlue;
						throw new Exception(Pdf3DRendermode.b("", 19));
					case 1:
						Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
						break;
					case 2:
						Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
						throw new Exception(Pdf3DRendermode.b("", 19));
				}
			}
			else
			{
				Entries[Pdf3DRendermode.b("", 19)] = Pdf3DRendermode.b("", 19);
				throw new Exception(Pdf3DRendermode.b("", 19));
			}
		}

		// int.MinValue is rejected first because Math.Abs throws OverflowException for it.
		if (pixelHeight == int.MinValue)
		{
			throw new Exception(Pdf3DRendermode.b("", 19));
		}
		// A zero or negative height sets isTopDown to false and is stored as its absolute value;
		// for example -100 becomes 100 rows with isTopDown false.
		if (pixelHeight <= 0)
		{
			isTopDown = false;
			pixelHeight = Math.Abs(pixelHeight);
		}
		else
		{
			isTopDown = true;
		}

		// The product is computed in long so it cannot overflow: 20000 x 30000 x 4 = 2,400,000,000
		// exceeds int.MaxValue and is rejected, which also keeps the later width * height * 3
		// buffers within int range.
		if (pixelWidth < 0 || pixelWidth > int.MaxValue / 32 || (long)pixelWidth * 4 * pixelHeight > int.MaxValue)
		{
			throw new Exception(Pdf3DRendermode.b("", 19));
		}

		// Indexed bit depths select mode 1; 32-bit selects 4 only when a non-zero alpha mask was
		// read; everything else stays 3.
		if (BitCount == 1 || BitCount == 4 || BitCount == 8)
		{
			decodeMode = 1;
		}
		else if (BitCount == 32)
		{
			decodeMode = AlphaMask == 0 ? 3 : 4;
		}
		else
		{
			decodeMode = 3;
		}
	}

	/// <summary>
	/// Turns pixelData into packed 3-byte palette entries by reversing the first three bytes of
	/// each entry and dropping any fourth byte: entry bytes 10, 20, 30, 0 become 30, 20, 10.
	/// Returns null when ReadPalette stored nothing.
	/// </summary>
	private byte[] BuildPalette(int entrySize)
	{
		if (pixelData == null)
		{
			return null;
		}
		// Integer division drops a trailing partial entry, so the output always holds whole 3-byte
		// entries.
		byte[] palette = new byte[pixelData.Length / entrySize * 3];
		int count = pixelData.Length / entrySize;
		for (int i = 0; i < count; i++)
		{
			int src = i * entrySize;
			int dst = i * 3;
			palette[dst + 2] = pixelData[src++];
			palette[dst + 1] = pixelData[src++];
			palette[dst] = pixelData[src];
		}
		return palette;
	}

	/// <summary>
	/// Dispatches on encodingKind, passing palette entry size 3 for the 12-byte header and 4 for
	/// the others. Four and 8-bit images with a compression the format does not allow throw; an
	/// unmatched encodingKind returns without writing pixel data.
	/// </summary>
	private void DecodeImage()
	{
		byte[] rgb = null;
		switch (encodingKind)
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
				rgb = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(rgb);
				return;
			case 4:
				Read1Bit(4);
				return;
			case 5:
				switch (Compression)
				{
					case 0:
						Read4Bit(4);
						return;
					case 2:
						ReadRle4();
						return;
				}
				throw new Exception(Pdf3DRendermode.b("", 11));
			case 6:
				switch (Compression)
				{
					case 0:
						Read8Bit(4);
						return;
					case 1:
						ReadRle8();
						return;
				}
				throw new Exception(Pdf3DRendermode.b("", 11));
			case 7:
				rgb = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(rgb);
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
				switch (Compression)
				{
					case 0:
						Read4Bit(4);
						return;
					case 2:
						ReadRle4();
						return;
				}
				throw new Exception(Pdf3DRendermode.b("", 11));
			case 12:
				switch (Compression)
				{
					case 0:
						Read8Bit(4);
						return;
					case 1:
						ReadRle8();
						return;
				}
				throw new Exception(Pdf3DRendermode.b("", 11));
			case 13:
				ReadBitFields(false);
				return;
			case 14:
				rgb = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(rgb);
				return;
			case 15:
				ReadBitFields(true);
				return;
		}
	}

	/// <summary>
	/// Writes one packed index per pixel plus the color space array; the order is bit depth entry,
	/// data, then color space. The highest index stored is the palette byte count divided by 3,
	/// minus 1: 768 bytes gives 255.
	/// </summary>
	private void WriteIndexed(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 16), new PdfNumber(bitsPerComponent));
		byte[] compressed = sprᩙ.ᜁ(data);
		// Keeps whichever is smaller: when the result of sprᩙ.ᜁ is not shorter than the raw bytes,
		// the raw bytes are written with their length; otherwise the result is written together
		// with an extra name entry and its own length.
		if (compressed.Length >= data.Length)
		{
			Stream.ᜁ(data);
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 16), new PdfNumber(data.Length));
		}
		else
		{
			Stream.ᜁ(compressed);
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 16), new PdfName(Pdf3DRendermode.b("", 16)));
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 16), new PdfNumber(compressed.Length));
		}
		PdfArray colorSpace = new PdfArray();
		colorSpace.ᜃ(new PdfName(Pdf3DRendermode.b("", 16)));
		colorSpace.ᜃ(new PdfName(Pdf3DRendermode.b("", 16)));
		byte[] palette = BuildPalette(paletteEntrySize);
		int paletteLength = palette.Length;
		colorSpace.ᜃ(new PdfNumber(paletteLength / 3 - 1));
		colorSpace.ᜃ(new PdfByteString(palette));
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 16), colorSpace);
	}

	/// <summary>
	/// Writes expanded pixel data with the same size choice as WriteIndexed, then adds a name entry
	/// for colorSpaceKind 1 or 3; every call in this class passes 3 with 8 bits per component.
	/// </summary>
	private void WriteDirect(int colorSpaceKind, int bitsPerComponent, byte[] data)
	{
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfNumber(bitsPerComponent));
		byte[] compressed = sprᩙ.ᜁ(data);
		if (compressed.Length >= data.Length)
		{
			Stream.ᜁ(data);
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfNumber(data.Length));
		}
		else
		{
			Stream.ᜁ(compressed);
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfName(Pdf3DRendermode.b("", 9)));
			((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfNumber(compressed.Length));
		}
		switch (colorSpaceKind)
		{
			case 1:
				((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfName(Pdf3DRendermode.b("", 9)));
				break;
			case 3:
				((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 9), new PdfName(Pdf3DRendermode.b("", 9)));
				break;
		}
	}

	/// <summary>
	/// Reads exactly count palette bytes into pixelData. A negative count, or one larger than what
	/// remains in a seekable stream, throws, and so does a stream that ends early; zero leaves
	/// pixelData untouched.
	/// </summary>
	private void ReadPalette(int count)
	{
		if (count == 0)
		{
			return;
		}
		if (count < 0 || (source.CanSeek && count > source.Length - source.Position))
		{
			throw new IOException(Pdf3DRendermode.b("", 10));
		}
		pixelData = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = source.Read(pixelData, offset, count - offset);
			if (read <= 0)
			{
				throw new IOException(Pdf3DRendermode.b("", 10));
			}
			offset += read;
		}
		Entries[Pdf3DRendermode.b("", 10)] = pixelData;
	}

	/// <summary>
	/// Unpacks 1-bit rows that are padded to 4 bytes. For width 10: rowBytes = 2, padding 2, stride
	/// 4. Only rowBytes of each row are kept, so the output is tightly packed with (width + 7) / 8
	/// bytes per row.
	/// </summary>
	private void Read1Bit(int paletteEntrySize)
	{
		byte[] bits = new byte[(pixelWidth + 7) / 8 * pixelHeight];
		int padding = 0;
		int rowBytes = (int)Math.Ceiling(pixelWidth / 8d);
		int remainder = rowBytes % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int total = (rowBytes + padding) * pixelHeight;
		byte[] buffer = new byte[total];
		int offset = 0;
		// A short read stops the loop and leaves the rest of the buffer zero, so missing rows come
		// out as index 0.
		while (offset < total)
		{
			int read = source.Read(buffer, offset, total - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (!isTopDown)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
			}
		}
		else
		{
			// Positive stored height: the last row in the buffer becomes output row 0, reversing
			// the order while copying.
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, total - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
			}
		}
		WriteIndexed(bits, 1, paletteEntrySize);
	}

	/// <summary>
	/// Same layout as Read1Bit with two pixels per byte: width 5 gives rowBytes 3, padding 1,
	/// stride 4.
	/// </summary>
	private void Read4Bit(int paletteEntrySize)
	{
		byte[] bits = new byte[(pixelWidth + 1) / 2 * pixelHeight];
		int padding = 0;
		int rowBytes = (int)Math.Ceiling(pixelWidth / 2d);
		int remainder = rowBytes % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int total = (rowBytes + padding) * pixelHeight;
		byte[] buffer = new byte[total];
		int offset = 0;
		while (offset < total)
		{
			int read = source.Read(buffer, offset, total - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (!isTopDown)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, total - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
			}
		}
		WriteIndexed(bits, 4, paletteEntrySize);
	}

	/// <summary>
	/// One byte per pixel; the padding is computed in bits and rounded up to bytes. Width 5: 40
	/// bits per row, padding (1 + 1) * 32 - 40 = 24 bits = 3 bytes, stride 8.
	/// </summary>
	private void Read8Bit(int paletteEntrySize)
	{
		byte[] bits = new byte[pixelWidth * pixelHeight];
		int padding = 0;
		int bitsPerRow = pixelWidth * 8;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int total = (pixelWidth + padding) * pixelHeight;
		byte[] buffer = new byte[total];
		int offset = 0;
		while (offset < total)
		{
			int read = source.Read(buffer, offset, total - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		if (!isTopDown)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, row * (pixelWidth + padding), bits, row * pixelWidth, pixelWidth);
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(buffer, total - (row + 1) * (pixelWidth + padding), bits, row * pixelWidth, pixelWidth);
			}
		}
		WriteIndexed(bits, 8, paletteEntrySize);
	}

	/// <summary>
	/// Expands 24-bit rows into rgb, three bytes per pixel, reversing each stored byte triple.
	/// Width 5: 120 bits per row, padding 8 bits = 1 byte, and total uses the same 16-byte stride
	/// per row.
	/// </summary>
	private void Read24Bit(byte[] rgb)
	{
		int padding = 0;
		int bitsPerRow = pixelWidth * 24;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int total = (pixelWidth * 3 + 3) / 4 * 4 * pixelHeight;
		byte[] buffer = new byte[total];
		int offset = 0;
		while (offset < total)
		{
			int read = source.Read(buffer, offset, total - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		int target = 0;
		if (!isTopDown)
		{
			// Starting one padding early and adding padding before each row makes the first row
			// begin at 0 and every later row skip the previous row's padding.
			int position = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				position += padding;
				for (int col = 0; col < pixelWidth; col++)
				{
					rgb[target + 2] = buffer[position++];
					rgb[target + 1] = buffer[position++];
					rgb[target] = buffer[position++];
					target += 3;
				}
			}
		}
		else
		{
			int last = pixelWidth * pixelHeight * 3 - 1;
			int position = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				// Fills output rows from the bottom: with width 5 and height 2, last = 29, row 0
				// starts at 15 and row 1 at 0.
				target = last - (row + 1) * pixelWidth * 3 + 1;
				position += padding;
				for (int col = 0; col < pixelWidth; col++)
				{
					rgb[target + 2] = buffer[position++];
					rgb[target + 1] = buffer[position++];
					rgb[target] = buffer[position++];
					target += 3;
				}
			}
		}
		WriteDirect(3, 8, rgb);
	}

	/// <summary>
	/// Loops at most 32 times, stopping as soon as the lowest bit is 1, and each pass replaces mask
	/// with sprᩙ.ᜀ(mask, 1); the value left after the loop is what ReadBitFields uses as the
	/// channel mask.
	/// </summary>
	private int NormalizeMask(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = sprᩙ.ᜀ(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the passes the same loop makes before the lowest bit is 1, capped at 32; a zero mask
	/// gives 32.
	/// </summary>
	private int MaskShift(int mask)
	{
		int shift = 0;
		while (shift < 32)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = sprᩙ.ᜀ(mask, 1);
			shift++;
		}
		return shift;
	}

	/// <summary>
	/// Reads each pixel directly from source as a word or dword and scales every channel to 0-255
	/// as field * 256 / levels: a mask value of 0x1F gives 32 levels, so field 31 becomes 31 * 256
	/// / 32 = 248.
	/// </summary>
	private void ReadBitFields(bool is32Bit)
	{
		int redMask = NormalizeMask(RedMask);
		int redShift = MaskShift(RedMask);
		int redLevels = redMask + 1;
		int greenMask = NormalizeMask(GreenMask);
		int greenShift = MaskShift(GreenMask);
		int greenLevels = greenMask + 1;
		int blueMask = NormalizeMask(BlueMask);
		int blueShift = MaskShift(BlueMask);
		int blueLevels = blueMask + 1;
		byte[] rgb = new byte[pixelWidth * pixelHeight * 3];
		int padding = 0;
		// Only 16-bit rows need padding: width 3 is 48 bits, padding (1 + 1) * 32 - 48 = 16 bits =
		// 2 bytes. 32-bit rows are always 4-byte aligned.
		if (!is32Bit)
		{
			int bitsPerRow = pixelWidth * 16;
			if (bitsPerRow % 32 != 0)
			{
				padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int position = 0;
		if (!isTopDown)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				for (int col = 0; col < pixelWidth; col++)
				{
					int value = is32Bit ? (int)ReadDWord(source) : ReadWord(source);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, redShift) & redMask) * 256 / redLevels);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, greenShift) & greenMask) * 256 / greenLevels);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, blueShift) & blueMask) * 256 / blueLevels);
				}
				for (int i = 0; i < padding; i++)
				{
					source.ReadByte();
				}
			}
		}
		else
		{
			// Positive stored height: the first row read is written to the last output row, moving
			// upward.
			for (int row = pixelHeight - 1; row >= 0; row--)
			{
				position = pixelWidth * 3 * row;
				for (int col = 0; col < pixelWidth; col++)
				{
					int value = is32Bit ? (int)ReadDWord(source) : ReadWord(source);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, redShift) & redMask) * 256 / redLevels);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, greenShift) & greenMask) * 256 / greenLevels);
					rgb[position++] = (byte)((sprᩙ.ᜀ(value, blueShift) & blueMask) * 256 / blueLevels);
				}
				for (int i = 0; i < padding; i++)
				{
					source.ReadByte();
				}
			}
		}
		WriteDirect(3, 8, rgb);
	}

	/// <summary>
	/// Reads the run-length data as a block, with ImageDataSize as the length or, when that is
	/// zero, FileSize minus DataOffset. A negative size throws, and on a seekable stream the size
	/// is capped at the bytes remaining.
	/// </summary>
	private void ReadRle8()
	{
		int size = (int)ImageDataSize;
		if (size == 0)
		{
			size = (int)(FileSize - DataOffset);
		}
		if (size < 0)
		{
			throw new Exception(Pdf3DRendermode.b("", 11));
		}
		if (source.CanSeek)
		{
			size = (int)Math.Min(size, Math.Max(0L, source.Length - source.Position));
		}
		byte[] encoded = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = source.Read(encoded, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		byte[] decoded = DecodeRle(true, encoded);
		int length = pixelWidth * pixelHeight;
		// DecodeRle fills rows in stored order, so for a positive stored height the rows are
		// copied in reverse to put the last stored row first.
		if (isTopDown)
		{
			byte[] flipped = new byte[decoded.Length];
			int rowBytes = pixelWidth;
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(decoded, length - (row + 1) * rowBytes, flipped, row * rowBytes, rowBytes);
			}
			decoded = flipped;
		}
		WriteIndexed(decoded, 8, 4);
	}

	/// <summary>
	/// Decodes 4-bit run-length data to one index per byte, reverses rows for a positive stored
	/// height, then packs two indices per byte.
	/// </summary>
	private void ReadRle4()
	{
		int size = (int)ImageDataSize;
		if (size == 0)
		{
			size = (int)(FileSize - DataOffset);
		}
		if (size < 0)
		{
			throw new Exception(Pdf3DRendermode.b("", 11));
		}
		if (source.CanSeek)
		{
			size = (int)Math.Min(size, Math.Max(0L, source.Length - source.Position));
		}
		byte[] encoded = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = source.Read(encoded, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		byte[] decoded = DecodeRle(false, encoded);
		if (isTopDown)
		{
			byte[] original = decoded;
			decoded = new byte[pixelWidth * pixelHeight];
			int target = 0;
			for (int row = pixelHeight - 1; row >= 0; row--)
			{
				int start = row * pixelWidth;
				int end = target + pixelWidth;
				while (target != end)
				{
					decoded[target++] = original[start++];
				}
			}
		}
		// Packing puts even columns in the high nibble and odd columns in the low nibble. The even
		// column assigns the byte, so no earlier content survives: width 5 gives 3 bytes per row
		// with the last low nibble zero.
		int rowBytes = (pixelWidth + 1) / 2;
		byte[] packed = new byte[rowBytes * pixelHeight];
		int index = 0;
		int rowStart = 0;
		for (int row = 0; row < pixelHeight; row++)
		{
			for (int col = 0; col < pixelWidth; col++)
			{
				if ((col & 1) != 0)
				{
					packed[rowStart + col / 2] |= (byte)(decoded[index++] & 0x0F);
				}
				else
				{
					packed[rowStart + col / 2] = (byte)(decoded[index++] << 4);
				}
			}
			rowStart += rowBytes;
		}
		WriteIndexed(packed, 4, 4);
	}

	/// <summary>
	/// Expands run-length data into one index per output byte, row after row in stored order.
	/// Decoding stops after pixelHeight rows, at the end of data, or at an end-of-bitmap escape.
	/// Any exception from malformed input is swallowed, and the partly filled buffer is returned
	/// with the rest left zero.
	/// </summary>
	private byte[] DecodeRle(bool isRle8, byte[] data)
	{
		byte[] pixels = new byte[pixelWidth * pixelHeight];
		try
		{
			int position = 0;
			int x = 0;
			int offset = 0;
			int y = 0;
			while (y < pixelHeight && position < data.Length)
			{
				// A non-zero first byte is a repeat count for the next byte. For 4-bit data the
				// two nibbles alternate starting with the high one, so count 3 and value 0x12 give
				// 1, 2, 1.
				int count = data[position++] & 0xFF;
				if (count != 0)
				{
					int value = data[position++] & 0xFF;
					if (isRle8)
					{
						for (int i = count; i != 0; i--)
						{
							pixels[offset++] = (byte)value;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							pixels[offset++] = (byte)((i & 1) == 1 ? value & 0x0F : value >> 4 & 0x0F);
						}
					}
					x += count;
				}
				else
				{
					count = data[position++] & 0xFF;
					// After a zero byte, the second byte is an escape: 1 ends the bitmap, 0 ends
					// the line, 2 moves by the two following bytes, and any other value starts a
					// literal run of that many pixels.
					if (count == 1)
					{
						break;
					}
					switch (count)
					{
						case 0:
							x = 0;
							y++;
							offset = y * pixelWidth;
							break;

						case 2:
							x += data[position++] & 0xFF;
							y += data[position++] & 0xFF;
							offset = y * pixelWidth + x;
							break;

						default:
							if (isRle8)
							{
								for (int i = count; i != 0; i--)
								{
									pixels[offset++] = (byte)(data[position++] & 0xFF);
								}
							}
							else
							{
								int pair = 0;
								for (int i = 0; i < count; i++)
								{
									if ((i & 1) == 0)
									{
										pair = data[position++] & 0xFF;
									}
									pixels[offset++] = (byte)((i & 1) == 1 ? pair & 0x0F : pair >> 4 & 0x0F);
								}
							}
							x += count;
							// Literal runs are padded to an even byte count. For RLE8 an odd count
							// skips one byte. For RLE4 the run uses ceil(count / 2) bytes, which
							// is odd when count mod 4 is 1 or 2: count 5 uses 3 bytes and skips
							// one, count 7 uses 4 and skips none.
							if (!isRle8)
							{
								if ((count & 3) == 1 || (count & 3) == 2)
								{
									position++;
								}
							}
							else if ((count & 1) == 1)
							{
								position++;
							}
							break;
					}
				}
			}
		}
		catch
		{
		}
		return pixels;
	}

	private int ReadUByte(Stream stream)
	{
		// Stream.ReadByte returns -1 at the end of the stream, and masking turns that into 255, so
		// reads past the end yield 0xFF bytes rather than failing.
		return stream.ReadByte() & 0xFF;
	}

	private int ReadUShort(Stream stream)
	{
		int low = ReadUByte(stream);
		int high = ReadUByte(stream);
		// Little-endian: bytes 0x34, 0x12 give 0x1234.
		return (high << 8 | low) & 0xFFFF;
	}

	private int ReadWord(Stream stream)
	{
		return ReadUShort(stream);
	}

	private long ReadUInt(Stream stream)
	{
		int b0 = ReadUByte(stream);
		int b1 = ReadUByte(stream);
		int b2 = ReadUByte(stream);
		int b3 = ReadUByte(stream);
		// The shifts produce an int that is negative when the top byte is 0x80 or more; masking
		// the sign-extended long restores the unsigned value, so bytes 00 00 00 80 give
		// 2147483648.
		long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
		return value & 0xFFFFFFFFL;
	}

	private int ReadInt(Stream stream)
	{
		int b0 = ReadUByte(stream);
		int b1 = ReadUByte(stream);
		int b2 = ReadUByte(stream);
		int b3 = ReadUByte(stream);
		// Signed little-endian: bytes FF FF FF FF give -1, which is how a negative height reaches
		// Initialize.
		return b3 << 24 | b2 << 16 | b1 << 8 | b0;
	}

	private long ReadDWord(Stream stream)
	{
		return ReadUInt(stream);
	}

	private int ReadLong(Stream stream)
	{
		return ReadInt(stream);
	}

	/// <summary>
	/// Runs once: the ᜪ flag is checked first and set only after decoding. The dictionary entries
	/// are written before DecodeImage, and resources are released only afterwards, because decoding
	/// reads from source. Any later call returns early and never touches the disposed stream.
	/// </summary>
	internal override void Save()
	{
		if (ᜪ)
		{
			return;
		}
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 7), new PdfName(Pdf3DRendermode.b("", 7)));
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 7), new PdfName(Pdf3DRendermode.b("", 7)));
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 7), new PdfNumber(pixelWidth));
		((IPdfDictionary)Stream).ᜀ(Pdf3DRendermode.b("", 7), new PdfNumber(pixelHeight));
		DecodeImage();
		ᜪ = true;
		Stream.ᜀ(false);
		ReleaseResources();
	}

	/// <summary>
	/// The index is ignored; this overload does the same as Save().
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}

	/// <summary>
	/// Disposes source, which is either the stream the instance was given or the BufferedStream
	/// wrapped around it; disposing the wrapper also disposes the wrapped stream. Entries and the
	/// palette bytes are dropped after use.
	/// </summary>
	private void ReleaseResources()
	{
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		if (Entries != null)
		{
			Entries.Clear();
			Entries = null;
		}
		if (pixelData != null)
		{
			pixelData = null;
		}
	}

	#endregion
}
