/*
 * Parses a Windows bitmap (BMP) from a stream and turns its pixels into the data and entries of a
 * PDF image stream. Every constructor ends in ReadHeader, which reads the headers, fills the
 * width, height, masks, palette (pze) and the property dictionary pzn, and picks a layout code in
 * pzf. Save later calls DecodePixels, which uses pzf and pzc to choose a row reader. Each reader
 * reads the rest of pyz, removes row padding and bottom-up order, and passes the bytes to
 * WriteIndexed or WriteColor. Save runs once, guarded by pzs, and then drops the stream, palette
 * and dictionary, so the header must be parsed before Save and nothing can be decoded after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class RawImage : PdfImage
{
	/// <summary>
	/// pzq and pzr hold the pixel width and height; after ReadHeader pzr is never negative, because
	/// a negative header height is replaced by its absolute value.
	/// </summary>
	public override int Width => pzq;
	public override int Height => pzr;
	public override float HorizontalUnit => PdfUnitConvertor.axfq;
	public override float VerticalUnit => PdfUnitConvertor.axfr;

	internal override System.Drawing.Image Thumbnail => null;

	/// <summary>
	/// With bTest true the stream must start at the info header, with no 'BM' file header, and
	/// level is kept in pza, which ReadRle4 and ReadRle8 use as pza - pzb when the header gives no
	/// image size. pzb starts at 0 so ReadHeader sets it to headerSize and falls back on default
	/// palette sizes.
	/// </summary>
	internal RawImage(System.IO.Stream stream, bool bTest, int level)
	{
		pzn = new Dictionary<string, object>();
		pza = level;
		pzb = 0L;
		ReadHeader(stream, bTest);
	}

	/// <summary>
	/// Passes the result of TextHelper.CopyToMemory on with bTest false, so the data must begin
	/// with the 'BM' file header.
	/// </summary>
	public RawImage(System.IO.Stream stream)
		: this((System.IO.Stream)TextHelper.CopyToMemory(stream), false, 0)
	{
	}

	public RawImage(string filePath)
		: this(File.ReadAllBytes(filePath))
	{
	}

	public RawImage(byte[] data)
		: this((System.IO.Stream)new MemoryStream(data))
	{
	}

	private void ReadHeader(System.IO.Stream stream, bool bTest)
	{
		int value = 7;
		// A stream that is already a BufferedStream, or any stream in test mode, is used as is;
		// otherwise it is wrapped so the many single-byte reads below go through a buffer.
		if (bTest || stream is BufferedStream)
		{
			pyz = stream;
		}
		else
		{
			pyz = new BufferedStream(stream);
		}
		// Reads the 14-byte file header: the signature, the file size into pza, two reserved words
		// that are skipped, and the pixel data offset into pzb.
		if (!bTest)
		{
			if (ReadUInt8(pyz) != 'B')
			{
				throw new Exception(PdfNamedAction.b("", value));
			}
			if (ReadUInt8(pyz) != 'M')
			{
				throw new Exception(PdfNamedAction.b("", value));
			}
			pza = ReadDword(pyz);
			ReadWord(pyz);
			ReadWord(pyz);
			pzb = ReadDword(pyz);
		}
		// The info header starts with its own size, which selects the layout: 12 has 16-bit
		// dimensions and 3-byte palette entries; 40, 52 and 56 use signed 32-bit dimensions; 108
		// adds masks, colour-space fields and gamma; any other size throws further down.
		long headerSize = ReadDword(pyz);
		if (headerSize == 12)
		{
			pzq = ReadWord(pyz);
			pzr = ReadWord(pyz);
		}
		else
		{
			pzq = ReadSignedDword(pyz);
			pzr = ReadSignedDword(pyz);
		}
		int planes = ReadWord(pyz);
		pzi = ReadWord(pyz);
		pzn[PdfNamedAction.b("", value)] = planes;
		pzn[PdfNamedAction.b("", value)] = pzi;
		// A zero offset, always the case in test mode, becomes headerSize, and the palette code
		// below treats pzb == headerSize as an unknown offset and uses default sizes.
		if (pzb == 0)
		{
			pzb = headerSize;
		}
		if (headerSize == 12)
		{
			pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
			if (pzi == 1)
			{
				pzf = 0;
			}
			else if (pzi == 4)
			{
				pzf = 1;
			}
			else if (pzi == 8)
			{
				pzf = 2;
			}
			else if (pzi == 24)
			{
				pzf = 3;
			}
			// The palette fills the gap between the file header plus info header and the pixel
			// offset, rounded down to whole 3-byte entries. Example: pzb = 32 with headerSize 12
			// gives (32 - 14 - 12) / 3 * 3 = 6 bytes, two entries.
			int paletteSize = (int)((pzb - 14 - headerSize) / 3) * 3;
			if (pzb == headerSize)
			{
				// Default sizes are full tables for the bit depth: 2, 16 or 256 entries of 3
				// bytes, and none for 24-bit; pzb is then moved past that palette.
				switch (pzf)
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
				pzb = headerSize + paletteSize;
			}
			ReadData(paletteSize);
		}
		else
		{
			// pzc takes the compression field and pzd the image data size, which the RLE readers
			// use with zero meaning unknown; the two signed values are the resolution fields, kept
			// only in pzn.
			pzc = ReadDword(pyz);
			pzd = ReadDword(pyz);
			pzo = ReadSignedDword(pyz);
			pzp = ReadSignedDword(pyz);
			long colorsUsed = ReadDword(pyz);
			long colorsImportant = ReadDword(pyz);
			switch ((int)pzc)
			{
			case 0:
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				break;
			case 1:
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				break;
			case 2:
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				break;
			case 3:
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				break;
			}
			pzn[PdfNamedAction.b("", value)] = pzo;
			pzn[PdfNamedAction.b("", value)] = pzp;
			pzn[PdfNamedAction.b("", value)] = colorsUsed;
			pzn[PdfNamedAction.b("", value)] = colorsImportant;
			// Sizes 40, 52 and 56 share this path; 52 adds three colour masks and 56 a fourth,
			// read straight after colorsImportant.
			if (headerSize == 40 || headerSize == 52 || headerSize == 56)
			{
				switch ((int)pzc)
				{
				case 0:
				case 1:
				case 2:
				{
					// 16- and 32-bit images get default masks, 0x7C00, 0x3E0, 0x1F (5 bits per
					// channel) and 0xFF0000, 0xFF00, 0xFF (8 bits), which masks from a 52- or
					// 56-byte header then replace.
					if (pzi == 1)
					{
						pzf = 4;
					}
					else if (pzi == 4)
					{
						pzf = 5;
					}
					else if (pzi == 8)
					{
						pzf = 6;
					}
					else if (pzi == 24)
					{
						pzf = 7;
					}
					else if (pzi == 16)
					{
						pzf = 8;
						pzj = 31744;
						pzk = 992;
						pzl = 31;
						pzn[PdfNamedAction.b("", value)] = pzj;
						pzn[PdfNamedAction.b("", value)] = pzk;
						pzn[PdfNamedAction.b("", value)] = pzl;
					}
					else if (pzi == 32)
					{
						pzf = 9;
						pzj = 16711680;
						pzk = 65280;
						pzl = 255;
						pzn[PdfNamedAction.b("", value)] = pzj;
						pzn[PdfNamedAction.b("", value)] = pzk;
						pzn[PdfNamedAction.b("", value)] = pzl;
					}
					if (headerSize >= 52)
					{
						pzj = (int)ReadDword(pyz);
						pzk = (int)ReadDword(pyz);
						pzl = (int)ReadDword(pyz);
						pzn[PdfNamedAction.b("", value)] = pzj;
						pzn[PdfNamedAction.b("", value)] = pzk;
						pzn[PdfNamedAction.b("", value)] = pzl;
					}
					if (headerSize == 56)
					{
						pzm = (int)ReadDword(pyz);
						pzn[PdfNamedAction.b("", value)] = pzm;
					}
					// Same gap rule with 4-byte entries. When the offset is unknown, colorsUsed
					// gives the entry count, or 2, 16 or 256 for 1, 4 or 8 bits when it is zero; 8
					// bits with colorsUsed 0 gives 1024 bytes.
					int paletteSize = (int)((pzb - 14 - headerSize) / 4) * 4;
					if (pzb == headerSize)
					{
						switch (pzf)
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
						pzb = headerSize + paletteSize;
					}
					ReadData(paletteSize);
					pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
					break;
				}
				// Compression 3 always reads three masks from the header, and a palette only when
				// colorsUsed is non-zero; any compression value above 3 throws.
				case 3:
					if (pzi == 16)
					{
						pzf = 8;
					}
					else if (pzi == 32)
					{
						pzf = 9;
					}
					pzj = (int)ReadDword(pyz);
					pzk = (int)ReadDword(pyz);
					pzl = (int)ReadDword(pyz);
					if (headerSize == 56)
					{
						pzm = (int)ReadDword(pyz);
						pzn[PdfNamedAction.b("", value)] = pzm;
					}
					pzn[PdfNamedAction.b("", value)] = pzj;
					pzn[PdfNamedAction.b("", value)] = pzk;
					pzn[PdfNamedAction.b("", value)] = pzl;
					if (colorsUsed != 0)
					{
						ReadData((int)colorsUsed * 4);
					}
					pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
					break;
				default:
					throw new Exception(PdfNamedAction.b("", value));
				}
			}
			else if (headerSize == 108)
			{
				// The 108-byte header carries four masks, the colour-space type, nine endpoint
				// values and three gamma values; all are read in order, used or not, so the stream
				// ends up at the palette.
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				pzj = (int)ReadDword(pyz);
				pzk = (int)ReadDword(pyz);
				pzl = (int)ReadDword(pyz);
				pzm = (int)ReadDword(pyz);
				long colorSpaceType = ReadDword(pyz);
				int redX = ReadSignedDword(pyz);
				int redY = ReadSignedDword(pyz);
				int redZ = ReadSignedDword(pyz);
				int greenX = ReadSignedDword(pyz);
				int greenY = ReadSignedDword(pyz);
				int greenZ = ReadSignedDword(pyz);
				int blueX = ReadSignedDword(pyz);
				int blueY = ReadSignedDword(pyz);
				int blueZ = ReadSignedDword(pyz);
				long gammaRed = ReadDword(pyz);
				long gammaGreen = ReadDword(pyz);
				long gammaBlue = ReadDword(pyz);
				if (pzi == 1)
				{
					pzf = 10;
				}
				else if (pzi == 4)
				{
					pzf = 11;
				}
				else if (pzi == 8)
				{
					pzf = 12;
				}
				else if (pzi == 16)
				{
					// Uncompressed 16- and 32-bit images use the same default masks as the 40-byte
					// path; other compression values keep the masks just read.
					pzf = 13;
					if ((int)pzc == 0)
					{
						pzj = 31744;
						pzk = 992;
						pzl = 31;
					}
				}
				else if (pzi == 24)
				{
					pzf = 14;
				}
				else if (pzi == 32)
				{
					pzf = 15;
					if ((int)pzc == 0)
					{
						pzj = 16711680;
						pzk = 65280;
						pzl = 255;
					}
				}
				pzn[PdfNamedAction.b("", value)] = pzj;
				pzn[PdfNamedAction.b("", value)] = pzk;
				pzn[PdfNamedAction.b("", value)] = pzl;
				pzn[PdfNamedAction.b("", value)] = pzm;
				int paletteSize = (int)((pzb - 14 - headerSize) / 4) * 4;
				if (pzb == headerSize)
				{
					switch (pzf)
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
					pzb = headerSize + paletteSize;
				}
				ReadData(paletteSize);
				// Colour-space type 0 records its endpoints and gamma and then throws, type 2
				// throws, and type 1 or any other value lets parsing continue.
				switch ((int)colorSpaceType)
				{
				case 0:
					pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
					pzn[PdfNamedAction.b("", value)] = redX;
					pzn[PdfNamedAction.b("", value)] = redY;
					pzn[PdfNamedAction.b("", value)] = redZ;
					pzn[PdfNamedAction.b("", value)] = greenX;
					pzn[PdfNamedAction.b("", value)] = greenY;
					pzn[PdfNamedAction.b("", value)] = greenZ;
					pzn[PdfNamedAction.b("", value)] = blueX;
					pzn[PdfNamedAction.b("", value)] = blueY;
					pzn[PdfNamedAction.b("", value)] = blueZ;
					pzn[PdfNamedAction.b("", value)] = gammaRed;
					pzn[PdfNamedAction.b("", value)] = gammaGreen;
					pzn[PdfNamedAction.b("", value)] = gammaBlue;
					throw new Exception(PdfNamedAction.b("", value));
				case 1:
					pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
					break;
				case 2:
					pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
					throw new Exception(PdfNamedAction.b("", value));
				}
			}
			else
			{
				pzn[PdfNamedAction.b("", value)] = PdfNamedAction.b("", value);
				throw new Exception(PdfNamedAction.b("", value));
			}
		}
		// A positive height means rows are stored bottom-up (pzh true); zero or negative means
		// top-down, and the height becomes its absolute value.
		if (pzr <= 0)
		{
			pzh = false;
			pzr = Math.Abs(pzr);
		}
		else
		{
			pzh = true;
		}
		// Rejects sizes whose 4-bytes-per-pixel buffer plus 4 bytes per row would pass
		// int.MaxValue, computed in long. Example: width 1000 gives 4004 per row, so a height of
		// 536,335 or more throws.
		if (pzq < 0 || ((long)pzq * 4 + 4) * pzr > int.MaxValue)
		{
			throw new IOException("Invalid image size.");
		}
		// pzg is the component count: 1 for palette images, 4 for 32-bit with a non-zero fourth
		// mask pzm, 3 otherwise.
		if (pzi == 1 || pzi == 4 || pzi == 8)
		{
			pzg = 1;
		}
		else if (pzi == 32 && pzm != 0)
		{
			pzg = 4;
		}
		else
		{
			pzg = 3;
		}
	}

	/// <summary>
	/// Converts pze, stored as blue, green, red plus a fourth byte when entrySize is 4, into packed
	/// red, green, blue triples: entry 10, 20, 30, 0 becomes 30, 20, 10. Bytes short of a whole
	/// entry are dropped; returns null when no palette was read.
	/// </summary>
	private byte[] GetPalette(int entrySize)
	{
		if (pze == null)
		{
			return null;
		}
		byte[] palette = new byte[pze.Length / entrySize * 3];
		int count = pze.Length / entrySize;
		for (int i = 0; i < count; i++)
		{
			int source = i * entrySize;
			int target = i * 3;
			palette[target + 2] = pze[source++];
			palette[target + 1] = pze[source++];
			palette[target] = pze[source];
		}
		return palette;
	}

	/// <summary>
	/// Dispatches on the layout code from ReadHeader. Codes 0 to 2 use 3-byte palette entries, all
	/// others 4; the 4- and 8-bit codes accept uncompressed data or their own RLE form (2 for
	/// 4-bit, 1 for 8-bit) and throw otherwise. A code with no case writes nothing.
	/// </summary>
	private void DecodePixels()
	{
		int value = 3;
		byte[] pixels;
		switch (pzf)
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
			pixels = new byte[pzq * pzr * 3];
			Read24Bit(pixels);
			break;
		case 4:
			Read1Bit(4);
			break;
		case 5:
			switch ((int)pzc)
			{
			case 0:
				Read4Bit(4);
				break;
			case 2:
				ReadRle4();
				break;
			default:
				throw new Exception(PdfNamedAction.b("", value));
			}
			break;
		case 6:
			switch ((int)pzc)
			{
			case 0:
				Read8Bit(4);
				break;
			case 1:
				ReadRle8();
				break;
			default:
				throw new Exception(PdfNamedAction.b("", value));
			}
			break;
		case 7:
			pixels = new byte[pzq * pzr * 3];
			Read24Bit(pixels);
			break;
		case 8:
			ReadBitfields(false);
			break;
		case 9:
			ReadBitfields(true);
			break;
		case 10:
			Read1Bit(4);
			break;
		case 11:
			switch ((int)pzc)
			{
			case 0:
				Read4Bit(4);
				break;
			case 2:
				ReadRle4();
				break;
			default:
				throw new Exception(PdfNamedAction.b("", value));
			}
			break;
		case 12:
			switch ((int)pzc)
			{
			case 0:
				Read8Bit(4);
				break;
			case 1:
				ReadRle8();
				break;
			default:
				throw new Exception(PdfNamedAction.b("", value));
			}
			break;
		case 13:
			ReadBitfields(false);
			break;
		case 14:
			pixels = new byte[pzq * pzr * 3];
			Read24Bit(pixels);
			break;
		case 15:
			ReadBitfields(true);
			break;
		}
	}

	/// <summary>
	/// Records the bit depth, then stores either the raw rows or BitUtility.amfp's output,
	/// whichever is shorter, with its length; the shorter-output branch adds one more name entry.
	/// The colour space is a four-element array: two names, the highest palette index and the
	/// palette bytes.
	/// </summary>
	private void WriteIndexed(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		int value = 17;
		Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(bitsPerComponent));
		byte[] compressed = BitUtility.amfp(data);
		if (compressed.Length >= data.Length)
		{
			Stream.thm(data);
			Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(data.Length));
		}
		else
		{
			Stream.thm(compressed);
			Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
			Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(compressed.Length));
		}
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(PdfNamedAction.b("", value)));
		colorSpace.Add(new PdfName(PdfNamedAction.b("", value)));
		byte[] palette = GetPalette(paletteEntrySize);
		int length = palette.Length;
		// The highest index is the entry count minus one: a 256-entry palette of 768 bytes gives
		// 255.
		colorSpace.Add(new PdfNumber(length / 3 - 1));
		colorSpace.Add(new PdfString(palette));
		Stream.kkp(PdfNamedAction.b("", value), colorSpace);
	}

	/// <summary>
	/// Uses the same shorter-output choice as WriteIndexed; a colour-space name entry is added only
	/// for 1 or 3 components.
	/// </summary>
	private void WriteColor(int components, int bitsPerComponent, byte[] data)
	{
		int value = 1;
		Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(bitsPerComponent));
		byte[] compressed = BitUtility.amfp(data);
		if (compressed.Length >= data.Length)
		{
			Stream.thm(data);
			Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(data.Length));
		}
		else
		{
			Stream.thm(compressed);
			Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
			Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(compressed.Length));
		}
		switch (components)
		{
		case 1:
			Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
			break;
		case 3:
			Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
			break;
		}
	}

	/// <summary>
	/// Reads exactly count bytes into pze and records them in pzn. Zero leaves pze untouched; a
	/// negative count, one larger than what remains in a seekable stream, or an early end of stream
	/// throws IOException.
	/// </summary>
	private void ReadData(int count)
	{
		int value = 3;
		if (count == 0)
		{
			return;
		}
		if (count < 0 || (pyz.CanSeek && count > pyz.Length - pyz.Position))
		{
			throw new IOException(PdfNamedAction.b("", value));
		}
		pze = new byte[count];
		int read = 0;
		while (read < count)
		{
			int n = pyz.Read(pze, read, count - read);
			if (n <= 0)
			{
				throw new IOException(PdfNamedAction.b("", value));
			}
			read += n;
		}
		pzn[PdfNamedAction.b("", value)] = pze;
	}

	/// <summary>
	/// File rows are padded to a multiple of 4 bytes and are copied unpadded into rows, top row
	/// first. Example: width 10 needs 2 bytes, padded by 2 to 4 per row. A short stream stops the
	/// read and leaves the rest of buffer zero.
	/// </summary>
	private void Read1Bit(int paletteEntrySize)
	{
		byte[] rows = new byte[(pzq + 7) / 8 * pzr];
		int padding = 0;
		int stride = (int)Math.Ceiling(pzq / 8d);
		int remainder = stride % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (stride + padding) * pzr;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int n = pyz.Read(buffer, read, size - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		// Bottom-up files store the last row first, so output row y comes from the y-th row
		// counted back from the end of buffer.
		if (pzh)
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, size - (y + 1) * (stride + padding), rows, y * stride, stride);
			}
		}
		else
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, y * (stride + padding), rows, y * stride, stride);
			}
		}
		WriteIndexed(rows, 1, paletteEntrySize);
	}

	/// <summary>
	/// Works like Read1Bit with two pixels per byte: width 5 gives 3 bytes plus 1 pad byte per row.
	/// </summary>
	private void Read4Bit(int paletteEntrySize)
	{
		byte[] rows = new byte[(pzq + 1) / 2 * pzr];
		int padding = 0;
		int stride = (int)Math.Ceiling(pzq / 2d);
		int remainder = stride % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (stride + padding) * pzr;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int n = pyz.Read(buffer, read, size - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		if (pzh)
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, size - (y + 1) * (stride + padding), rows, y * stride, stride);
			}
		}
		else
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, y * (stride + padding), rows, y * stride, stride);
			}
		}
		WriteIndexed(rows, 4, paletteEntrySize);
	}

	/// <summary>
	/// Padding is found in bits: width 5 is 40 bits, rounded up to 64, leaving 24 bits or 3 pad
	/// bytes, so each file row is 8 bytes.
	/// </summary>
	private void Read8Bit(int paletteEntrySize)
	{
		byte[] rows = new byte[pzq * pzr];
		int padding = 0;
		int bits = pzq * 8;
		if (bits % 32 != 0)
		{
			padding = (bits / 32 + 1) * 32 - bits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (pzq + padding) * pzr;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int n = pyz.Read(buffer, read, size - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		if (pzh)
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, size - (y + 1) * (pzq + padding), rows, y * pzq, pzq);
			}
		}
		else
		{
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(buffer, y * (pzq + padding), rows, y * pzq, pzq);
			}
		}
		WriteIndexed(rows, 8, paletteEntrySize);
	}

	/// <summary>
	/// Reads blue, green, red triples into red, green, blue order in pixels. size rounds each row
	/// to 4 bytes directly, and padding skips the same bytes between rows: width 5 is 15 bytes plus
	/// 1 pad, 16 per row.
	/// </summary>
	private void Read24Bit(byte[] pixels)
	{
		int padding = 0;
		int bits = pzq * 24;
		if (bits % 32 != 0)
		{
			padding = (bits / 32 + 1) * 32 - bits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (pzq * 3 + 3) / 4 * 4 * pzr;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int n = pyz.Read(buffer, read, size - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		int target = 0;
		int source;
		if (pzh)
		{
			int last = pzq * pzr * 3 - 1;
			// source starts at -padding so the first row's increment brings it to 0 and each later
			// one skips the previous row's pad.
			source = -padding;
			for (int y = 0; y < pzr; y++)
			{
				// For bottom-up files the rows read in order are written from the last output row
				// upward.
				target = last - (y + 1) * pzq * 3 + 1;
				source += padding;
				for (int x = 0; x < pzq; x++)
				{
					pixels[target + 2] = buffer[source++];
					pixels[target + 1] = buffer[source++];
					pixels[target] = buffer[source++];
					target += 3;
				}
			}
		}
		else
		{
			source = -padding;
			for (int y = 0; y < pzr; y++)
			{
				source += padding;
				for (int x = 0; x < pzq; x++)
				{
					pixels[target + 2] = buffer[source++];
					pixels[target + 1] = buffer[source++];
					pixels[target] = buffer[source++];
					target += 3;
				}
			}
		}
		WriteColor(3, 8, pixels);
	}

	/// <summary>
	/// Applies BitUtility.amfq(mask, 1) until bit 0 is set, at most 32 times, and returns the value
	/// reached.
	/// </summary>
	private int GetMaskMax(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				return mask;
			}
			mask = BitUtility.amfq(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the amfq(mask, 1) steps taken before bit 0 is set; if bit 0 is never set within 32
	/// steps the result is 32.
	/// </summary>
	private int GetMaskShift(int mask)
	{
		int shift = 0;
		while (shift < 32)
		{
			if ((mask & 1) == 1)
			{
				return shift;
			}
			mask = BitUtility.amfq(mask, 1);
			shift++;
		}
		return shift;
	}

	/// <summary>
	/// Reads one little-endian 16- or 32-bit value per pixel and scales each masked channel to 8
	/// bits as v * 256 / (max + 1): with max 31, 31 maps to 248 and 16 to 128. Only 16-bit rows
	/// carry padding; width 3 is 48 bits, rounded to 64, so 2 bytes are skipped per row.
	/// </summary>
	private void ReadBitfields(bool is32Bit)
	{
		int redMax = GetMaskMax(pzj);
		int redShift = GetMaskShift(pzj);
		int redRange = redMax + 1;
		int greenMax = GetMaskMax(pzk);
		int greenShift = GetMaskShift(pzk);
		int greenRange = greenMax + 1;
		int blueMax = GetMaskMax(pzl);
		int blueShift = GetMaskShift(pzl);
		int blueRange = blueMax + 1;
		byte[] pixels = new byte[pzq * pzr * 3];
		int padding = 0;
		if (!is32Bit)
		{
			int bits = pzq * 16;
			if (bits % 32 != 0)
			{
				padding = (bits / 32 + 1) * 32 - bits;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int offset = 0;
		if (pzh)
		{
			// Bottom-up files fill output rows from the last one back to the first while reading
			// the stream in order.
			for (int y = pzr - 1; y >= 0; y--)
			{
				offset = pzq * 3 * y;
				for (int x = 0; x < pzq; x++)
				{
					int pixel = is32Bit ? (int)ReadDword(pyz) : ReadWord(pyz);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, redShift) & redMax) * 256 / redRange);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, greenShift) & greenMax) * 256 / greenRange);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int i = 0; i < padding; i++)
				{
					pyz.ReadByte();
				}
			}
		}
		else
		{
			for (int y = 0; y < pzr; y++)
			{
				for (int x = 0; x < pzq; x++)
				{
					int pixel = is32Bit ? (int)ReadDword(pyz) : ReadWord(pyz);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, redShift) & redMax) * 256 / redRange);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, greenShift) & greenMax) * 256 / greenRange);
					pixels[offset++] = (byte)((BitUtility.amfq(pixel, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int i = 0; i < padding; i++)
				{
					pyz.ReadByte();
				}
			}
		}
		WriteColor(3, 8, pixels);
	}

	/// <summary>
	/// Clamps a requested byte count to zero from below, to the bytes left when the stream can
	/// seek, and to int.MaxValue.
	/// </summary>
	private int GetAvailableLength(long length)
	{
		if (length < 0)
		{
			return 0;
		}
		if (pyz.CanSeek)
		{
			length = Math.Min(length, Math.Max(0L, pyz.Length - pyz.Position));
		}
		return (int)Math.Min(length, int.MaxValue);
	}

	/// <summary>
	/// Takes the header image size pzd, or pza - pzb when pzd is zero, reads up to that many bytes,
	/// decodes them to one index per pixel and flips the rows for bottom-up files.
	/// </summary>
	private void ReadRle8()
	{
		int length = GetAvailableLength(pzd != 0 ? pzd : pza - pzb);
		byte[] data = new byte[length];
		int read = 0;
		while (read < length)
		{
			int n = pyz.Read(data, read, length - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		byte[] indices = DecodeRle(true, data);
		length = pzq * pzr;
		if (pzh)
		{
			byte[] flipped = new byte[indices.Length];
			int stride = pzq;
			for (int y = 0; y < pzr; y++)
			{
				Array.Copy(indices, length - (y + 1) * stride, flipped, y * stride, stride);
			}
			indices = flipped;
		}
		WriteIndexed(indices, 8, 4);
	}

	/// <summary>
	/// Decodes to one index per pixel, flips bottom-up rows, then packs two indices per byte with
	/// the first pixel in the high nibble: indices 3 and 5 become 0x35. An odd width leaves the
	/// last low nibble zero; packed rows are not padded.
	/// </summary>
	private void ReadRle4()
	{
		int length = GetAvailableLength(pzd != 0 ? pzd : pza - pzb);
		byte[] data = new byte[length];
		int read = 0;
		while (read < length)
		{
			int n = pyz.Read(data, read, length - read);
			if (n <= 0)
			{
				break;
			}
			read += n;
		}
		byte[] indices = DecodeRle(false, data);
		if (pzh)
		{
			byte[] source = indices;
			indices = new byte[pzq * pzr];
			int target = 0;
			for (int y = pzr - 1; y >= 0; y--)
			{
				int from = y * pzq;
				int end = target + pzq;
				while (target != end)
				{
					indices[target++] = source[from++];
				}
			}
		}
		int stride = (pzq + 1) / 2;
		byte[] packed = new byte[stride * pzr];
		int index = 0;
		int offset = 0;
		for (int y = 0; y < pzr; y++)
		{
			for (int x = 0; x < pzq; x++)
			{
				if ((x & 1) != 0)
				{
					packed[offset + x / 2] |= (byte)(indices[index++] & 15);
				}
				else
				{
					packed[offset + x / 2] = (byte)(indices[index++] << 4);
				}
			}
			offset += stride;
		}
		WriteIndexed(packed, 4, 4);
	}

	/// <summary>
	/// Decodes bitmap RLE into one byte per pixel, rows in stream order. A non-zero count byte
	/// starts a run: the next byte is repeated (8-bit) or its two nibbles alternate (4-bit). A zero
	/// byte escapes: 0 ends the row, 1 ends the image, 2 moves by the next two bytes as column and
	/// row offsets, 3 or more gives that many literal pixels.
	/// </summary>
	private byte[] DecodeRle(bool is8Bit, byte[] data)
	{
		byte[] pixels = new byte[pzq * pzr];
		// Any exception, such as indexing past data or pixels, ends decoding and returns the
		// pixels filled so far; the rest stay zero.
		try
		{
			int position = 0;
			int column = 0;
			int index = 0;
			int row = 0;
			while (row < pzr && position < data.Length)
			{
				int count = data[position++] & 255;
				if (count == 0)
				{
					int code = data[position++] & 255;
					if (code == 1)
					{
						break;
					}
					switch (code)
					{
					case 0:
						column = 0;
						row++;
						index = row * pzq;
						break;
					case 2:
						column += data[position++] & 255;
						row += data[position++] & 255;
						index = row * pzq + column;
						break;
					default:
						if (is8Bit)
						{
							for (int i = code; i != 0; i--)
							{
								pixels[index++] = (byte)(data[position++] & 255);
							}
						}
						else
						{
							int packed = 0;
							for (int i = 0; i < code; i++)
							{
								if ((i & 1) == 0)
								{
									packed = data[position++] & 255;
								}
								pixels[index++] = (byte)(((i & 1) == 1) ? (packed & 15) : (packed >> 4 & 15));
							}
						}
						column += code;
						// Literal runs are padded to an even byte count. 8-bit: an odd count skips
						// one byte. 4-bit: code pixels take ceil(code / 2) bytes, odd when code &
						// 3 is 1 or 2; 5 pixels use 3 bytes plus 1 pad, 3 pixels use 2 and none.
						if (is8Bit)
						{
							if ((code & 1) == 1)
							{
								position++;
							}
						}
						else if ((code & 3) == 1 || (code & 3) == 2)
						{
							position++;
						}
						break;
					}
				}
				else
				{
					int pixel = data[position++] & 255;
					if (is8Bit)
					{
						for (int i = count; i != 0; i--)
						{
							pixels[index++] = (byte)pixel;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							pixels[index++] = (byte)(((i & 1) == 1) ? (pixel & 15) : (pixel >> 4 & 15));
						}
					}
					column += count;
				}
			}
		}
		catch
		{
		}
		return pixels;
	}

	/// <summary>
	/// At end of stream ReadByte returns -1, which the mask turns into 255.
	/// </summary>
	private int ReadUInt8(System.IO.Stream stream)
	{
		return stream.ReadByte() & 255;
	}

	/// <summary>
	/// Little-endian: bytes 0x34, 0x12 give 0x1234.
	/// </summary>
	private int ReadUInt16(System.IO.Stream stream)
	{
		int low = ReadUInt8(stream);
		int high = ReadUInt8(stream);
		return ((high << 8) | low) & 65535;
	}

	private int ReadWord(System.IO.Stream stream)
	{
		return ReadUInt16(stream);
	}

	/// <summary>
	/// Assembles four little-endian bytes in an int and masks into the unsigned range in a long: FF
	/// FF FF FF gives 4294967295, where ReadInt32 gives -1.
	/// </summary>
	private long ReadUInt32(System.IO.Stream stream)
	{
		int b0 = ReadUInt8(stream);
		int b1 = ReadUInt8(stream);
		int b2 = ReadUInt8(stream);
		int b3 = ReadUInt8(stream);
		long result = (b3 << 24) | (b2 << 16) | (b1 << 8) | b0;
		return result & 4294967295L;
	}

	private int ReadInt32(System.IO.Stream stream)
	{
		int b0 = ReadUInt8(stream);
		int b1 = ReadUInt8(stream);
		int b2 = ReadUInt8(stream);
		int b3 = ReadUInt8(stream);
		return (b3 << 24) | (b2 << 16) | (b1 << 8) | b0;
	}

	private long ReadDword(System.IO.Stream stream)
	{
		return ReadUInt32(stream);
	}

	/// <summary>
	/// Used for width, height and other fields that may be negative; a negative height marks
	/// top-down rows.
	/// </summary>
	private int ReadSignedDword(System.IO.Stream stream)
	{
		return ReadInt32(stream);
	}

	/// <summary>
	/// pzs makes every call after the first return at once. Writes two name entries, width and
	/// height, decodes and writes the pixels, calls Stream.thk(false), then releases the stream and
	/// buffers, so the image cannot be decoded again.
	/// </summary>
	internal override void Save()
	{
		int value = 18;
		if (pzs)
		{
			return;
		}
		Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
		Stream.kkp(PdfNamedAction.b("", value), new PdfName(PdfNamedAction.b("", value)));
		Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(pzq));
		Stream.kkp(PdfNamedAction.b("", value), new PdfNumber(pzr));
		DecodePixels();
		pzs = true;
		Stream.thk(false);
		ReleaseResources();
	}

	internal override void Save(int stTAlpha)
	{
		// The alpha argument is ignored.
		Save();
	}

	/// <summary>
	/// pyz is either the stream given to the internal constructor or a BufferedStream around it,
	/// and disposing a BufferedStream disposes the stream it wraps too.
	/// </summary>
	private void ReleaseResources()
	{
		if (pyz != null)
		{
			pyz.Dispose();
			pyz = null;
		}
		if (pzn != null)
		{
			pzn.Clear();
			pzn = null;
		}
		pze = null;
	}
}
