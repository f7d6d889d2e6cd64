/*
 * Parses a Windows bitmap (BMP) from a stream and writes its pixels, either plain or run-length
 * encoded, into a PDF image stream. The constructor reads the header. From the header size, the
 * compression value and the bit depth it picks a colorType code, and it loads any palette into
 * buffer. Nothing else is read until Save. Save writes the image's dictionary entries, then
 * ReadImageData sends colorType to one row decoder. Each decoder flips bottom-up rows, strips row
 * padding and passes the bytes to WriteIndexedImage or WriteImage. Save then disposes source and
 * clears the parsed state, so the work happens once and a later call returns at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class RawPdfImage : PdfImage
{
	/// <summary>
	/// Stream that every header, palette and pixel read comes from. It is either the given stream
	/// or a BufferedStream around it, and ReleaseResources disposes it.
	/// </summary>
	private Stream source;

	/// <summary>
	/// Total length, taken from the constructor argument or from the first dword after the
	/// signature. The run-length readers use it when flagsB is zero.
	/// </summary>
	private long dataLength;

	/// <summary>
	/// Offset of the pixel data from the start of the file. Without a file header it is set to
	/// headerSize, and the palette code then moves it past the implied palette.
	/// </summary>
	private long streamPosition;

	/// <summary>
	/// Compression value from the info header: 1 selects ReadRle8, 2 selects ReadRle4, 3 reads
	/// explicit channel masks, and 0 uses the plain readers.
	/// </summary>
	private long flagsA;

	/// <summary>
	/// Dword read right after flagsA. The run-length readers take it as the encoded byte count, and
	/// zero means use dataLength - streamPosition.
	/// </summary>
	private long flagsB;

	/// <summary>
	/// Palette bytes exactly as stored, 3 or 4 per entry; null when no palette was read.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Decoder selector set by ReadHeader: 0-3 for the 12-byte header, 4-9 for the 40, 52 and
	/// 56-byte headers, 10-15 for the 108-byte header. The two upper ranges order the bit depths
	/// differently.
	/// </summary>
	private int colorType;

	private int loadState;

	/// <summary>
	/// True when the stored height was positive. Every decoder then reverses the row order.
	/// </summary>
	private bool isTransparent;

	/// <summary>
	/// Bits per pixel. The decoders handle 1, 4, 8, 16, 24 and 32.
	/// </summary>
	private int bitsPerComponent;

	/// <summary>
	/// Channel masks for 16 and 32-bit pixels. Defaults of 5 bits per channel (16-bit) or 8 bits
	/// (32-bit) apply unless the header supplies masks.
	/// </summary>
	private int redMask;

	private int greenMask;

	private int blueMask;

	private int alphaMask;

	/// <summary>
	/// Header values kept under string keys; ReleaseResources clears this and sets it to null.
	/// </summary>
	private Dictionary<string, object> parameters;

	private int offsetX;

	private int offsetY;

	/// <summary>
	/// Pixel dimensions. ReadHeader makes the height positive even when the header stores it
	/// negative.
	/// </summary>
	private int pixelWidth;

	private int pixelHeight;

	private bool isSaved;

	public override int Width
	{
		get
		{
			return this.pixelWidth;
		}
	}

	public override int Height
	{
		get
		{
			return this.pixelHeight;
		}
	}

	/// <summary>
	/// Fixed values from PdfUnitConvertor, independent of anything read from the file.
	/// </summary>
	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.dgy;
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
	/// No System.Drawing image is built; in this class pixels reach output only through Save.
	/// </summary>
	internal override Image GetImage
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Core constructor. With noHeader the file header and buffering are skipped, so the stream
	/// must start at the info header, and dataLength comes from the caller.
	/// </summary>
	internal RawPdfImage(Stream stream, bool noHeader, int dataLength)
	{
		parameters = new Dictionary<string, object>();
		this.dataLength = dataLength;
		streamPosition = 0L;
		ReadHeader(stream, noHeader);
	}

	public RawPdfImage(Stream stream) : this(StreamAdapter.ᜀ(stream), false, 0)
	{
	}

	/// <summary>
	/// Loads the whole file into memory first, so parsing runs over a MemoryStream of those bytes.
	/// </summary>
	public RawPdfImage(string path) : this(File.ReadAllBytes(path))
	{
	}

	public RawPdfImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// Parses everything before the pixel data. Afterwards colorType, the dimensions and the masks
	/// are fixed, and buffer holds any palette.
	/// </summary>
	private void ReadHeader(Stream stream, bool noHeader)
	{
		// Buffering is added only when a file header is expected, and never around a stream that
		// is already buffered.
		if (noHeader)
		{
			source = stream;
		}
		else if (!(stream is BufferedStream))
		{
			source = new BufferedStream(stream);
		}
		else
		{
			source = stream;
		}

		// Two signature bytes must match or an exception is thrown. A missing byte reads as 255
		// through ReadUnsignedByte, so an empty stream also fails here.
		if (!noHeader)
		{
			if (ReadUnsignedByte(source) != 66)
			{
				throw new Exception(PdfNamedAction.b("", 16));
			}
			if (ReadUnsignedByte(source) != 77)
			{
				throw new Exception(PdfNamedAction.b("", 16));
			}
			// File size, two skipped words, then the pixel data offset. With the signature these
			// take 14 bytes, the constant subtracted in the palette formulas.
			dataLength = ReadDWord(source);
			ReadWord(source);
			ReadWord(source);
			streamPosition = ReadDWord(source);
		}

		// The info header size picks the layout: 12 means 16-bit unsigned dimensions, any other
		// size means signed 32-bit ones.
		long headerSize = ReadDWord(source);
		if (headerSize == 12L)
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
		bitsPerComponent = ReadWord(source);
		parameters[PdfNamedAction.b("", 16)] = planes;
		parameters[PdfNamedAction.b("", 16)] = bitsPerComponent;
		loadState = 3;
		// Without a file header the offset equals headerSize, and the palette code below treats
		// that as "no offset given".
		if (streamPosition == 0L)
		{
			streamPosition = headerSize;
		}

		if (headerSize == 12L)
		{
			parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
			if (bitsPerComponent == 1)
			{
				colorType = 0;
			}
			else if (bitsPerComponent == 4)
			{
				colorType = 1;
			}
			else if (bitsPerComponent == 8)
			{
				colorType = 2;
			}
			else if (bitsPerComponent == 24)
			{
				colorType = 3;
			}

			// Palette size comes from the gap between the headers and the pixel data, at 3 bytes
			// per entry. For example, an offset of 14+12+768 = 794 gives (794-14-12)/3 = 256
			// entries, or 768 bytes.
			int paletteEntries = (int)((streamPosition - 14L - headerSize) / 3L);
			int paletteSize = paletteEntries * 3;
			// With no offset, the full palette for the depth is assumed: 2, 16 or 256 entries of 3
			// bytes, none for 24-bit. streamPosition then moves past it.
			if (streamPosition == headerSize)
			{
				switch (colorType)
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
				streamPosition = headerSize + paletteSize;
			}
			ReadPalette(paletteSize);
		}
		else
		{
			// Remaining fields of the 40-byte part, read in order: compression, image size, two
			// signed values, colors used, colors important.
			flagsA = ReadDWord(source);
			flagsB = ReadDWord(source);
			offsetX = ReadLong(source);
			offsetY = ReadLong(source);
			long colorsUsed = ReadDWord(source);
			long colorsImportant = ReadDWord(source);
			switch ((int)flagsA)
			{
				case 0:
					parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 1:
					parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 2:
					parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
				case 3:
					parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
					break;
			}
			parameters[PdfNamedAction.b("", 16)] = offsetX;
			parameters[PdfNamedAction.b("", 16)] = offsetY;
			parameters[PdfNamedAction.b("", 16)] = colorsUsed;
			parameters[PdfNamedAction.b("", 16)] = colorsImportant;

			if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
			{
				// Compression 0-2: colorType follows the bit depth. The default 16 and 32-bit
				// masks set here are overwritten when a 52 or 56-byte header carries its own.
				switch ((int)flagsA)
				{
					case 0:
					case 1:
					case 2:
					{
						if (bitsPerComponent == 1)
						{
							colorType = 4;
						}
						else if (bitsPerComponent == 4)
						{
							colorType = 5;
						}
						else if (bitsPerComponent == 8)
						{
							colorType = 6;
						}
						else if (bitsPerComponent == 24)
						{
							colorType = 7;
						}
						else if (bitsPerComponent == 16)
						{
							colorType = 8;
							redMask = 0x7C00;
							greenMask = 0x3E0;
							blueMask = 0x1F;
							parameters[PdfNamedAction.b("", 16)] = redMask;
							parameters[PdfNamedAction.b("", 16)] = greenMask;
							parameters[PdfNamedAction.b("", 16)] = blueMask;
						}
						else if (bitsPerComponent == 32)
						{
							colorType = 9;
							redMask = 0xFF0000;
							greenMask = 0xFF00;
							blueMask = 0xFF;
							parameters[PdfNamedAction.b("", 16)] = redMask;
							parameters[PdfNamedAction.b("", 16)] = greenMask;
							parameters[PdfNamedAction.b("", 16)] = blueMask;
						}

						if (headerSize >= 52L)
						{
							redMask = (int)ReadDWord(source);
							greenMask = (int)ReadDWord(source);
							blueMask = (int)ReadDWord(source);
							parameters[PdfNamedAction.b("", 16)] = redMask;
							parameters[PdfNamedAction.b("", 16)] = greenMask;
							parameters[PdfNamedAction.b("", 16)] = blueMask;
						}
						if (headerSize == 56L)
						{
							alphaMask = (int)ReadDWord(source);
							parameters[PdfNamedAction.b("", 16)] = alphaMask;
						}

						// Same gap formula with 4-byte entries: an offset of 1078 with a 40-byte
						// header gives (1078-14-40)/4 = 256 entries.
						int paletteEntries = (int)((streamPosition - 14L - headerSize) / 4L);
						int paletteSize = paletteEntries * 4;
						// With no offset, colorsUsed gives the entry count, and zero means the
						// depth's maximum of 2, 16 or 256. Depths above 8 get no palette.
						if (streamPosition == headerSize)
						{
							switch (colorType)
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
							streamPosition = headerSize + paletteSize;
						}
						ReadPalette(paletteSize);
						parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						break;
					}
					// Bitfield compression always reads the masks that follow, and reads a palette
					// only when colorsUsed is nonzero.
					case 3:
					{
						if (bitsPerComponent == 16)
						{
							colorType = 8;
						}
						else if (bitsPerComponent == 32)
						{
							colorType = 9;
						}
						redMask = (int)ReadDWord(source);
						greenMask = (int)ReadDWord(source);
						blueMask = (int)ReadDWord(source);
						if (headerSize == 56L)
						{
							alphaMask = (int)ReadDWord(source);
							parameters[PdfNamedAction.b("", 16)] = alphaMask;
						}
						parameters[PdfNamedAction.b("", 16)] = redMask;
						parameters[PdfNamedAction.b("", 16)] = greenMask;
						parameters[PdfNamedAction.b("", 16)] = blueMask;
						if (colorsUsed != 0L)
						{
							int paletteSize = (int)colorsUsed * 4;
							ReadPalette(paletteSize);
						}
						parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						break;
					}
					// Compression values outside 0-3 are rejected.
					default:
						throw new Exception(PdfNamedAction.b("", 16));
				}
			}
			else if (headerSize == 108L)
			{
				// 108-byte header: masks, a color space type, nine endpoint values and three gamma
				// values. All are read in fixed order so the stream stays aligned for the palette.
				parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
				redMask = (int)ReadDWord(source);
				greenMask = (int)ReadDWord(source);
				blueMask = (int)ReadDWord(source);
				alphaMask = (int)ReadDWord(source);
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

				if (bitsPerComponent == 1)
				{
					colorType = 10;
				}
				else if (bitsPerComponent == 4)
				{
					colorType = 11;
				}
				else if (bitsPerComponent == 8)
				{
					colorType = 12;
				}
				else if (bitsPerComponent == 16)
				{
					colorType = 13;
					// The 5-5-5 defaults replace the masks read above only when compression is 0.
					if ((int)flagsA == 0)
					{
						redMask = 0x7C00;
						greenMask = 0x3E0;
						blueMask = 0x1F;
					}
				}
				else if (bitsPerComponent == 24)
				{
					colorType = 14;
				}
				else if (bitsPerComponent == 32)
				{
					colorType = 15;
					if ((int)flagsA == 0)
					{
						redMask = 0xFF0000;
						greenMask = 0xFF00;
						blueMask = 0xFF;
					}
				}
				parameters[PdfNamedAction.b("", 16)] = redMask;
				parameters[PdfNamedAction.b("", 16)] = greenMask;
				parameters[PdfNamedAction.b("", 16)] = blueMask;
				parameters[PdfNamedAction.b("", 16)] = alphaMask;

				// Palette sizing works as for the 40-byte header, with 4-byte entries.
				int paletteEntries = (int)((streamPosition - 14L - headerSize) / 4L);
				int paletteSize = paletteEntries * 4;
				if (streamPosition == headerSize)
				{
					switch (colorType)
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
					streamPosition = headerSize + paletteSize;
				}
				ReadPalette(paletteSize);

				// Only color space type 1, or a value outside 0-2, lets parsing finish. Types 0
				// and 2 record values and then throw.
				switch ((int)colorSpaceType)
				{
					case 0:
						parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						parameters[PdfNamedAction.b("", 16)] = redX;
						parameters[PdfNamedAction.b("", 16)] = redY;
						parameters[PdfNamedAction.b("", 16)] = redZ;
						parameters[PdfNamedAction.b("", 16)] = greenX;
						parameters[PdfNamedAction.b("", 16)] = greenY;
						parameters[PdfNamedAction.b("", 16)] = greenZ;
						parameters[PdfNamedAction.b("", 16)] = blueX;
						parameters[PdfNamedAction.b("", 16)] = blueY;
						parameters[PdfNamedAction.b("", 16)] = blueZ;
						parameters[PdfNamedAction.b("", 16)] = gammaRed;
						parameters[PdfNamedAction.b("", 16)] = gammaGreen;
						parameters[PdfNamedAction.b("", 16)] = gammaBlue;
						throw new Exception(PdfNamedAction.b("", 16));
					case 1:
						parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						break;
					case 2:
						parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
						throw new Exception(PdfNamedAction.b("", 16));
				}
			}
			else
			{
				// Header sizes other than 12, 40, 52, 56 and 108 are rejected.
				parameters[PdfNamedAction.b("", 16)] = PdfNamedAction.b("", 16);
				throw new Exception(PdfNamedAction.b("", 16));
			}
		}

		// A positive height means rows are stored bottom-up. A negative one means top-down and is
		// made positive.
		if (pixelHeight > 0)
		{
			isTransparent = true;
		}
		else
		{
			isTransparent = false;
			pixelHeight = Math.Abs(pixelHeight);
		}

		// Rejects a negative width and any size whose byte counts would overflow int. For example,
		// width 70,000,000 gives 70,000,000*32 = 2,240,000,000, which is above int.MaxValue, so it
		// throws.
		if (pixelWidth < 0 || (long)pixelWidth * 32L > int.MaxValue || (long)pixelWidth * pixelHeight * 4L > int.MaxValue)
		{
			throw new Exception(PdfNamedAction.b("", 16));
		}

		if (bitsPerComponent == 1 || bitsPerComponent == 4 || bitsPerComponent == 8)
		{
			loadState = 1;
		}
		else if (bitsPerComponent == 32)
		{
			loadState = alphaMask == 0 ? 3 : 4;
		}
		else
		{
			loadState = 3;
		}
	}

	/// <summary>
	/// Turns the stored palette into packed 3-byte entries, reversing each entry's first three
	/// bytes and dropping any fourth. For example, bytes 10,20,30,0 become 30,20,10. Integer
	/// division ignores a trailing partial entry, and the result is null when there is no palette.
	/// </summary>
	private byte[] GetPalette(int entrySize)
	{
		if (buffer == null)
		{
			return null;
		}
		byte[] palette = new byte[buffer.Length / entrySize * 3];
		int count = buffer.Length / entrySize;
		for (int i = 0; i < count; i++)
		{
			int src = i * entrySize;
			int dst = i * 3;
			palette[dst + 2] = buffer[src++];
			palette[dst + 1] = buffer[src++];
			palette[dst] = buffer[src];
		}
		return palette;
	}

	/// <summary>
	/// Picks one decoder from colorType. Palette entries are 3 bytes for the 12-byte header types
	/// and 4 otherwise. For 4 and 8-bit data flagsA chooses plain or run-length reading, and a
	/// mismatched compression throws. A colorType outside 0-15 writes no pixel data.
	/// </summary>
	private void ReadImageData()
	{
		byte[] data = null;
		switch (colorType)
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
				data = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(data);
				break;
			case 4:
				Read1Bit(4);
				break;
			case 5:
				switch ((int)flagsA)
				{
					case 0:
						Read4Bit(4);
						break;
					case 2:
						ReadRle4();
						break;
					default:
						throw new Exception(PdfNamedAction.b("", 16));
				}
				break;
			case 6:
				switch ((int)flagsA)
				{
					case 0:
						Read8Bit(4);
						break;
					case 1:
						ReadRle8();
						break;
					default:
						throw new Exception(PdfNamedAction.b("", 16));
				}
				break;
			case 7:
				data = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(data);
				break;
			case 8:
				ReadBitFields(false);
				break;
			case 9:
				ReadBitFields(true);
				break;
			case 10:
				Read1Bit(4);
				break;
			case 11:
				switch ((int)flagsA)
				{
					case 0:
						Read4Bit(4);
						break;
					case 2:
						ReadRle4();
						break;
					default:
						throw new Exception(PdfNamedAction.b("", 16));
				}
				break;
			case 12:
				switch ((int)flagsA)
				{
					case 0:
						Read8Bit(4);
						break;
					case 1:
						ReadRle8();
						break;
					default:
						throw new Exception(PdfNamedAction.b("", 16));
				}
				break;
			case 13:
				ReadBitFields(false);
				break;
			case 14:
				data = new byte[pixelWidth * pixelHeight * 3];
				Read24Bit(data);
				break;
			case 15:
				ReadBitFields(true);
				break;
		}
	}

	/// <summary>
	/// Writes a paletted image: the bit depth, then the raw bytes or the sprᩪ.ᜁ result with its
	/// length, then an sprᤱ array holding two names, the highest palette index and the packed
	/// palette.
	/// </summary>
	private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new NumberObject(bitsPerComponent));
		byte[] compressed = sprᩪ.ᜁ(data);
		// On a tie the raw bytes are kept. Only a strictly shorter result is written, together
		// with the extra name entry.
		if (compressed.Length >= data.Length)
		{
			Stream.ᜁ(data);
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new NumberObject(data.Length));
		}
		else
		{
			Stream.ᜁ(compressed);
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new PdfName(PdfNamedAction.b("", 12)));
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new NumberObject(compressed.Length));
		}

		sprᤱ colorSpace = new sprᤱ();
		colorSpace.ᜃ(new PdfName(PdfNamedAction.b("", 12)));
		colorSpace.ᜃ(new PdfName(PdfNamedAction.b("", 12)));
		byte[] palette = GetPalette(paletteEntrySize);
		int length = palette.Length;
		// This is the highest index, not the count: 256 entries make 768 bytes and store 255.
		colorSpace.ᜃ(new NumberObject(length / 3 - 1));
		colorSpace.ᜃ(new PdfByteArrayValue(palette));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), colorSpace);
	}

	/// <summary>
	/// Uses the same length choice as WriteIndexedImage. Component counts 1 and 3 add a color space
	/// name; any other count adds none.
	/// </summary>
	private void WriteImage(int components, int bitsPerComponent, byte[] data)
	{
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new NumberObject(bitsPerComponent));
		byte[] compressed = sprᩪ.ᜁ(data);
		if (compressed.Length >= data.Length)
		{
			Stream.ᜁ(data);
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new NumberObject(data.Length));
		}
		else
		{
			Stream.ᜁ(compressed);
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new PdfName(PdfNamedAction.b("", 10)));
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new NumberObject(compressed.Length));
		}

		switch (components)
		{
			case 1:
				((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new PdfName(PdfNamedAction.b("", 10)));
				break;
			case 3:
				((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 10), new PdfName(PdfNamedAction.b("", 10)));
				break;
		}
	}

	/// <summary>
	/// Reads exactly length palette bytes in chunks of up to 4096. A negative length or an early
	/// end of stream throws, and zero leaves buffer unchanged.
	/// </summary>
	private void ReadPalette(int length)
	{
		if (length == 0)
		{
			return;
		}
		if (length < 0)
		{
			throw new IOException(PdfNamedAction.b("", 11));
		}
		byte[] chunk = new byte[4096];
		MemoryStream palette = new MemoryStream();
		int read = 0;
		while (read < length)
		{
			int count = source.Read(chunk, 0, Math.Min(chunk.Length, length - read));
			if (count <= 0)
			{
				throw new IOException(PdfNamedAction.b("", 11));
			}
			palette.Write(chunk, 0, count);
			read += count;
		}
		buffer = palette.ToArray();
		parameters[PdfNamedAction.b("", 11)] = buffer;
	}

	/// <summary>
	/// Like ReadPalette but tolerant: it stops at end of stream and returns the bytes that arrived,
	/// possibly fewer than length.
	/// </summary>
	private byte[] ReadAvailable(int length)
	{
		if (length < 0)
		{
			throw new IOException(PdfNamedAction.b("", 11));
		}
		byte[] chunk = new byte[4096];
		MemoryStream values = new MemoryStream();
		int read = 0;
		while (read < length)
		{
			int count = source.Read(chunk, 0, Math.Min(chunk.Length, length - read));
			if (count <= 0)
			{
				break;
			}
			values.Write(chunk, 0, count);
			read += count;
		}
		return values.ToArray();
	}

	/// <summary>
	/// Copies 1-bit rows without their padding. For example, width 10 needs 2 bytes per row, padded
	/// by 2 to the 4-byte boundary, so each stored row spans 4 bytes.
	/// </summary>
	private void Read1Bit(int paletteEntrySize)
	{
		byte[] data = new byte[(pixelWidth + 7) / 8 * pixelHeight];
		int padding = 0;
		int bytesPerRow = (int)Math.Ceiling(pixelWidth / 8d);
		int remainder = bytesPerRow % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int imageSize = (bytesPerRow + padding) * pixelHeight;
		byte[] values = new byte[imageSize];
		int read = 0;
		// A short stream ends the loop, and the unread tail stays zero.
		while (read < imageSize)
		{
			int count = source.Read(values, read, imageSize - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		// Bottom-up storage: the last stored row becomes output row 0.
		if (isTransparent)
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, imageSize - (i + 1) * (bytesPerRow + padding), data, i * bytesPerRow, bytesPerRow);
			}
		}
		else
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, i * (bytesPerRow + padding), data, i * bytesPerRow, bytesPerRow);
			}
		}
		WriteIndexedImage(data, 1, paletteEntrySize);
	}

	/// <summary>
	/// Works like Read1Bit with two pixels per byte: width 5 gives 3 bytes per row, padded by 1 to
	/// 4.
	/// </summary>
	private void Read4Bit(int paletteEntrySize)
	{
		byte[] data = new byte[(pixelWidth + 1) / 2 * pixelHeight];
		int padding = 0;
		int bytesPerRow = (int)Math.Ceiling(pixelWidth / 2d);
		int remainder = bytesPerRow % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int imageSize = (bytesPerRow + padding) * pixelHeight;
		byte[] values = new byte[imageSize];
		int read = 0;
		while (read < imageSize)
		{
			int count = source.Read(values, read, imageSize - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		if (isTransparent)
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, imageSize - (i + 1) * (bytesPerRow + padding), data, i * bytesPerRow, bytesPerRow);
			}
		}
		else
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, i * (bytesPerRow + padding), data, i * bytesPerRow, bytesPerRow);
			}
		}
		WriteIndexedImage(data, 4, paletteEntrySize);
	}

	/// <summary>
	/// Padding is worked out in bits. Width 5 is 40 bits, rounded up to 64, so there are 24 bits (3
	/// bytes) of padding and each stored row is 8 bytes.
	/// </summary>
	private void Read8Bit(int paletteEntrySize)
	{
		byte[] data = new byte[pixelWidth * pixelHeight];
		int padding = 0;
		int bitsPerRow = pixelWidth * 8;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int imageSize = (pixelWidth + padding) * pixelHeight;
		byte[] values = new byte[imageSize];
		int read = 0;
		while (read < imageSize)
		{
			int count = source.Read(values, read, imageSize - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		if (isTransparent)
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, imageSize - (i + 1) * (pixelWidth + padding), data, i * pixelWidth, pixelWidth);
			}
		}
		else
		{
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(values, i * (pixelWidth + padding), data, i * pixelWidth, pixelWidth);
			}
		}
		WriteIndexedImage(data, 8, paletteEntrySize);
	}

	/// <summary>
	/// Reads 24-bit rows into data, reversing each stored triple's byte order. For example, width 5
	/// gives 15 bytes plus 1 padding byte, and imageSize rounds each row to 16 bytes the same way.
	/// </summary>
	private void Read24Bit(byte[] data)
	{
		int padding = 0;
		int bitsPerRow = pixelWidth * 24;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int imageSize = (pixelWidth * 3 + 3) / 4 * 4 * pixelHeight;
		byte[] values = new byte[imageSize];
		int read = 0;
		while (read < imageSize)
		{
			int count = source.Read(values, read, imageSize - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}

		int target = 0;
		int position;
		if (isTransparent)
		{
			int last = pixelWidth * pixelHeight * 3 - 1;
			// position starts at -padding, so the first row adds nothing and each later row skips
			// the previous row's padding.
			position = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				// Start of the mirrored output row, (pixelHeight - row - 1) * pixelWidth * 3. For
				// example, with width 2 and height 3, row 0 writes at 12.
				target = last - (row + 1) * pixelWidth * 3 + 1;
				position += padding;
				for (int col = 0; col < pixelWidth; col++)
				{
					data[target + 2] = values[position++];
					data[target + 1] = values[position++];
					data[target] = values[position++];
					target += 3;
				}
			}
		}
		else
		{
			position = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				position += padding;
				for (int col = 0; col < pixelWidth; col++)
				{
					data[target + 2] = values[position++];
					data[target + 1] = values[position++];
					data[target] = values[position++];
					target += 3;
				}
			}
		}
		WriteImage(3, 8, data);
	}

	/// <summary>
	/// Replaces mask with sprᩪ.ᜀ(mask, 1) until its lowest bit is set, at most 32 times.
	/// ReadBitFields uses the result as the channel's AND mask, and the result plus one as its
	/// divisor.
	/// </summary>
	private int NormalizeMask(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = sprᩪ.ᜀ(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the steps NormalizeMask takes for the same mask, up to 32. ReadBitFields passes that
	/// count to sprᩪ.ᜀ for every pixel.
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
			mask = sprᩪ.ᜀ(mask, 1);
			shift++;
		}
		return shift;
	}

	/// <summary>
	/// Reads 16 or 32-bit pixels one at a time and scales each channel to a byte: a field with
	/// limit 31 maps 31 to 31*256/32 = 248 and 16 to 128. Only 16-bit rows carry padding (width 3
	/// is 48 bits, so 2 bytes), and 32-bit rows need none.
	/// </summary>
	private void ReadBitFields(bool is32Bit)
	{
		int redMax = NormalizeMask(redMask);
		int redShift = GetMaskShift(redMask);
		int redDivisor = redMax + 1;
		int greenMax = NormalizeMask(greenMask);
		int greenShift = GetMaskShift(greenMask);
		int greenDivisor = greenMax + 1;
		int blueMax = NormalizeMask(blueMask);
		int blueShift = GetMaskShift(blueMask);
		int blueDivisor = blueMax + 1;
		byte[] data = new byte[pixelWidth * pixelHeight * 3];
		int padding = 0;
		if (!is32Bit)
		{
			int bitsPerRow = pixelWidth * 16;
			if (bitsPerRow % 32 != 0)
			{
				padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}

		int offset = 0;
		int value;
		if (isTransparent)
		{
			// Bottom-up: stored rows fill output rows from the last upward, each starting at
			// pixelWidth*3*row.
			for (int row = pixelHeight - 1; row >= 0; row--)
			{
				offset = pixelWidth * 3 * row;
				for (int col = 0; col < pixelWidth; col++)
				{
					if (is32Bit)
					{
						value = (int)ReadDWord(source);
					}
					else
					{
						value = ReadWord(source);
					}
					data[offset++] = (byte)((sprᩪ.ᜀ(value, redShift) & redMax) * 256 / redDivisor);
					data[offset++] = (byte)((sprᩪ.ᜀ(value, greenShift) & greenMax) * 256 / greenDivisor);
					data[offset++] = (byte)((sprᩪ.ᜀ(value, blueShift) & blueMax) * 256 / blueDivisor);
				}
				// Padding bytes are read and discarded so the next row starts on its first pixel.
				for (int i = 0; i < padding; i++)
				{
					source.ReadByte();
				}
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				for (int col = 0; col < pixelWidth; col++)
				{
					if (is32Bit)
					{
						value = (int)ReadDWord(source);
					}
					else
					{
						value = ReadWord(source);
					}
					data[offset++] = (byte)((sprᩪ.ᜀ(value, redShift) & redMax) * 256 / redDivisor);
					data[offset++] = (byte)((sprᩪ.ᜀ(value, greenShift) & greenMax) * 256 / greenDivisor);
					data[offset++] = (byte)((sprᩪ.ᜀ(value, blueShift) & blueMax) * 256 / blueDivisor);
				}
				for (int i = 0; i < padding; i++)
				{
					source.ReadByte();
				}
			}
		}
		WriteImage(3, 8, data);
	}

	/// <summary>
	/// Decodes 8-bit run-length data to one index per pixel and flips bottom-up rows, using 4-byte
	/// palette entries.
	/// </summary>
	private void ReadRle8()
	{
		// The encoded byte count comes from flagsB, or from the remaining file length when flagsB
		// is zero.
		int imageSize = (int)flagsB;
		if (imageSize == 0)
		{
			imageSize = (int)(dataLength - streamPosition);
		}
		byte[] values = ReadAvailable(imageSize);
		byte[] decoded = DecodeRle(true, values);
		imageSize = pixelWidth * pixelHeight;
		if (isTransparent)
		{
			byte[] flipped = new byte[decoded.Length];
			int rowLength = pixelWidth;
			for (int i = 0; i < pixelHeight; i++)
			{
				Array.Copy(decoded, imageSize - (i + 1) * rowLength, flipped, i * rowLength, rowLength);
			}
			decoded = flipped;
		}
		WriteIndexedImage(decoded, 8, 4);
	}

	/// <summary>
	/// Decodes 4-bit run-length data to one index per pixel, flips it if bottom-up, then packs two
	/// indices per byte with the even column in the high nibble. For example, width 3 gives a
	/// stride of 2, and the low nibble of each row's last byte stays zero.
	/// </summary>
	private void ReadRle4()
	{
		int imageSize = (int)flagsB;
		if (imageSize == 0)
		{
			imageSize = (int)(dataLength - streamPosition);
		}
		byte[] values = ReadAvailable(imageSize);
		byte[] decoded = DecodeRle(false, values);
		if (isTransparent)
		{
			byte[] temp = decoded;
			decoded = new byte[pixelWidth * pixelHeight];
			int target = 0;
			for (int i = pixelHeight - 1; i >= 0; i--)
			{
				int index = i * pixelWidth;
				int lineEnd = target + pixelWidth;
				while (target != lineEnd)
				{
					decoded[target++] = temp[index++];
				}
			}
		}

		// Packing starts from the unpacked buffer, which is already in top-down order here.
		int stride = (pixelWidth + 1) / 2;
		byte[] data = new byte[stride * pixelHeight];
		int position = 0;
		int rowStart = 0;
		for (int row = 0; row < pixelHeight; row++)
		{
			for (int col = 0; col < pixelWidth; col++)
			{
				if ((col & 1) == 0)
				{
					data[rowStart + col / 2] = (byte)(decoded[position++] << 4);
				}
				else
				{
					data[rowStart + col / 2] |= (byte)(decoded[position++] & 15);
				}
			}
			rowStart += stride;
		}
		WriteIndexedImage(data, 4, 4);
	}

	/// <summary>
	/// Expands run-length data into a pixelWidth*pixelHeight buffer, one index per pixel. A nonzero
	/// first byte repeats the next byte, or for 4-bit data alternates its high and low nibbles. A
	/// zero first byte starts an escape: 0 ends the line, 1 ends the image, 2 moves by two unsigned
	/// offsets, and larger counts copy literal pixels.
	/// </summary>
	private byte[] DecodeRle(bool is8Bit, byte[] values)
	{
		byte[] result = new byte[pixelWidth * pixelHeight];
		// An index overrun on malformed input ends decoding through the empty catch, and the
		// pixels decoded so far are returned.
		try
		{
			int position = 0;
			int x = 0;
			int target = 0;
			int y = 0;
			// Stops when all rows are done or the input runs out.
			while (y < pixelHeight && position < values.Length)
			{
				int count = values[position++] & 255;
				if (count != 0)
				{
					int value = values[position++] & 255;
					if (is8Bit)
					{
						for (int i = count; i != 0; i--)
						{
							result[target++] = (byte)value;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							result[target++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
						}
					}
					x += count;
				}
				else
				{
					count = values[position++] & 255;
					if (count == 1)
					{
						break;
					}
					switch (count)
					{
						case 0:
							x = 0;
							y++;
							target = y * pixelWidth;
							break;
						case 2:
							x += values[position++] & 255;
							y += values[position++] & 255;
							target = y * pixelWidth + x;
							break;
						default:
							if (is8Bit)
							{
								for (int i = count; i != 0; i--)
								{
									result[target++] = (byte)(values[position++] & 255);
								}
							}
							else
							{
								int value = 0;
								for (int i = 0; i < count; i++)
								{
									if ((i & 1) == 0)
									{
										value = values[position++] & 255;
									}
									result[target++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
								}
							}
							x += count;
							// Literal runs are padded to 2 bytes. In 8-bit data an odd count skips
							// one byte. In 4-bit data counts 5 and 6 (3 bytes each) skip one,
							// while 3 and 4 (2 bytes) skip none.
							if (is8Bit)
							{
								if ((count & 1) == 1)
								{
									position++;
								}
							}
							else if ((count & 3) == 1 || (count & 3) == 2)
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
		return result;
	}

	/// <summary>
	/// Stream.ReadByte returns -1 at end of stream, and &amp; 255 turns that into 255, so reads
	/// past the end give 0xFF instead of failing.
	/// </summary>
	private int ReadUnsignedByte(Stream stream)
	{
		return stream.ReadByte() & 255;
	}

	/// <summary>
	/// Little-endian 16-bit value: bytes 0x34, 0x12 give 0x1234.
	/// </summary>
	private int ReadUnsignedShort(Stream stream)
	{
		int low = ReadUnsignedByte(stream);
		int high = ReadUnsignedByte(stream);
		return (high << 8 | low) & 65535;
	}

	private int ReadWord(Stream stream)
	{
		return ReadUnsignedShort(stream);
	}

	/// <summary>
	/// Little-endian unsigned 32-bit value. b4 &lt;&lt; 24 can go negative as an int and
	/// sign-extend into the long, so the mask restores it: bytes 0, 0, 0, 0x80 give 2,147,483,648.
	/// </summary>
	private long ReadUnsignedInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
		return value & 4294967295L;
	}

	/// <summary>
	/// Signed counterpart, used where a negative value matters, such as the height sign.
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
	/// Writes the four leading entries, including width and height, then decodes and writes the
	/// pixels, calls Stream.ᜀ(false) and releases resources. isSaved makes a repeat call return
	/// before it touches the source, which is gone by then.
	/// </summary>
	internal override void Save()
	{
		if (isSaved)
		{
			return;
		}
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new PdfName(PdfNamedAction.b("", 12)));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new PdfName(PdfNamedAction.b("", 12)));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new NumberObject(pixelWidth));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 12), new NumberObject(pixelHeight));
		ReadImageData();
		isSaved = true;
		Stream.ᜀ(false);
		ReleaseResources();
	}

	/// <summary>
	/// The index is ignored; both overloads save the same single image.
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}

	/// <summary>
	/// Disposes source. For the internal constructor with noHeader, that is the caller's stream
	/// itself; a BufferedStream wrapper also closes the stream it wraps. The parameters and the
	/// palette are then dropped.
	/// </summary>
	private void ReleaseResources()
	{
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		if (parameters != null)
		{
			parameters.Clear();
			parameters = null;
		}
		if (buffer != null)
		{
			buffer = null;
		}
	}
}
