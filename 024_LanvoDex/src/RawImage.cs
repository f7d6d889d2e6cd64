/*
 * Decodes a bitmap held in a stream into image data for a PdfImage. Construction parses the
 * headers and palette at once, and Save later reads the pixel rows and writes them out. Parse
 * fills shared fields (size, bit depth, masks, palette buffer, mode and a row-order flag).
 * WritePixelData uses those fields to pick one reader, which removes row padding, reorders rows
 * and hands the bytes to WriteIndexedImage or WriteImage. The stream is read forward only, so Save
 * must continue from where construction left it. It runs once, before ReleaseResources drops the
 * stream and buffers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.IO;
using LanvoDex.Xmp;

internal sealed partial class RawImage : PdfImage
{
	public override int GetPixelWidth()
	{
		return pixelWidth;
	}

	public override int GetPixelHeight()
	{
		return pixelHeight;
	}

	public override float GetHorizontalResolution()
	{
		return PdfUnitConvertor.cng;
	}

	public override float GetVerticalResolution()
	{
		return PdfUnitConvertor.cni;
	}

	/// <summary>
	/// No System.Drawing image is built for this type; callers always receive null.
	/// </summary>
	internal override Image GetNativeImage()
	{
		return null;
	}

	/// <summary>
	/// Parses the headers and palette immediately, leaving the stream at the pixel data for Save.
	/// With isEmbedded the file header is absent, so length seeds dataLength and position stays 0
	/// until Parse sets it to the header size.
	/// </summary>
	internal RawImage(Stream stream, bool isEmbedded, int length)
	{
		properties = new Dictionary<string, object>();
		dataLength = length;
		position = 0L;
		Parse(stream, isEmbedded);
	}

	/// <summary>
	/// The input passes through ContentTextUtil.CopyToMemoryStream and is parsed as a full file,
	/// including its file header.
	/// </summary>
	public RawImage(Stream stream)
		: this(ContentTextUtil.CopyToMemoryStream(stream), false, 0)
	{
	}

	public RawImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public RawImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	private void Parse(Stream stream, bool isEmbedded)
	{
		long headerSize;
		long colorsUsed = 0L;
		long colorsImportant = 0L;
		long colorSpaceType = 0L;
		int redX = 0, redY = 0, redZ = 0;
		int greenX = 0, greenY = 0, greenZ = 0;
		int blueX = 0, blueY = 0, blueZ = 0;
		long gammaRed = 0L, gammaGreen = 0L, gammaBlue = 0L;

		// Unless the data is embedded, reads go through a BufferedStream because the headers are
		// read a byte at a time; an embedded stream is used as given.
		if (!isEmbedded && !(stream is BufferedStream))
		{
			dataStream = new BufferedStream(stream);
		}
		else
		{
			dataStream = stream;
		}

		if (!isEmbedded)
		{
			// The first two bytes must match a fixed signature, otherwise parsing stops with an
			// exception.
			if (ReadByteValue(dataStream) != 66 || ReadByteValue(dataStream) != 77)
			{
				throw new Exception(PdfNamedAction.b("", 7));
			}
			// The file header supplies the total length and, after two skipped words, the offset
			// of the pixel data. Both feed the palette size arithmetic and the RLE fallback size.
			dataLength = ReadDWord(dataStream);
			ReadWord(dataStream);
			ReadWord(dataStream);
			position = ReadDWord(dataStream);
		}

		// The info header's own size selects the layout: 12 bytes uses 16-bit unsigned dimensions
		// and all others use signed 32-bit ones, so only the larger layouts can carry a negative
		// height.
		headerSize = ReadDWord(dataStream);
		if (headerSize == 12L)
		{
			pixelWidth = ReadWord(dataStream);
			pixelHeight = ReadWord(dataStream);
		}
		else
		{
			pixelWidth = ReadLong(dataStream);
			pixelHeight = ReadLong(dataStream);
		}

		int planes = ReadWord(dataStream);
		bitsPerComponent = ReadWord(dataStream);
		properties[PdfNamedAction.b("", 7)] = planes;
		properties[PdfNamedAction.b("", 7)] = bitsPerComponent;
		phase = 3;

		// Embedded data has no offset field, so pixel data is taken to follow the header directly;
		// the palette branches below then add the default palette length.
		if (position == 0L)
		{
			position = headerSize;
		}

		// The 12-byte header has no compression field. Modes 0 to 3 cover 1, 4, 8 and 24 bits, and
		// other depths leave mode as it was.
		if (headerSize == 12L)
		{
			properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
			if (bitsPerComponent == 1)
			{
				mode = 0;
			}
			else if (bitsPerComponent == 4)
			{
				mode = 1;
			}
			else if (bitsPerComponent == 8)
			{
				mode = 2;
			}
			else if (bitsPerComponent == 24)
			{
				mode = 3;
			}

			// Palette entries here are three bytes. Example: 8-bit data at offset 794 gives (794 -
			// 14 - 12) / 3 = 256 entries, 768 bytes.
			int paletteCount = (int)((position - 14L - headerSize) / 3L);
			int paletteLength = paletteCount * 3;
			// Without a real offset, the palette length comes from the depth: 2, 16 or 256 entries
			// of three bytes, or none for 24-bit. position is then moved past the palette.
			if (position == headerSize)
			{
				switch (mode)
				{
				case 0:
					paletteLength = 6;
					break;
				case 1:
					paletteLength = 48;
					break;
				case 2:
					paletteLength = 768;
					break;
				case 3:
					paletteLength = 0;
					break;
				}
				position = headerSize + paletteLength;
			}
			// ReadBuffer keeps the palette bytes in buffer for BuildPalette; a length of zero
			// leaves buffer untouched.
			ReadBuffer(paletteLength);
		}
		else
		{
			// The larger headers add a compression code and a size. WritePixelData sends code 1 to
			// ReadRle8Image and code 2 to ReadRle4Image, code 3 reads explicit masks, and
			// colorSpaceParam becomes the RLE input size.
			colorSpaceCode = ReadDWord(dataStream);
			colorSpaceParam = ReadDWord(dataStream);
			primaryCount = ReadLong(dataStream);
			secondaryCount = ReadLong(dataStream);
			colorsUsed = ReadDWord(dataStream);
			colorsImportant = ReadDWord(dataStream);

			switch (colorSpaceCode)
			{
			case 0:
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				break;
			case 1:
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				break;
			case 2:
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				break;
			case 3:
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				break;
			}

			properties[PdfNamedAction.b("", 7)] = primaryCount;
			properties[PdfNamedAction.b("", 7)] = secondaryCount;
			properties[PdfNamedAction.b("", 7)] = colorsUsed;
			properties[PdfNamedAction.b("", 7)] = colorsImportant;

			// Sizes 40, 52 and 56 share one layout; 52 adds three mask DWords and 56 adds a
			// fourth, kept in filter.
			if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
			{
				switch (colorSpaceCode)
				{
				case 0:
				case 1:
				case 2:
				{
					if (bitsPerComponent == 1)
					{
						mode = 4;
					}
					else if (bitsPerComponent == 4)
					{
						mode = 5;
					}
					else if (bitsPerComponent == 8)
					{
						mode = 6;
					}
					else if (bitsPerComponent == 24)
					{
						mode = 7;
					}
					else if (bitsPerComponent == 16)
					{
						// The default 16-bit masks 31744, 992 and 31 select bits 10–14, 5–9 and
						// 0–4, five bits per channel.
						mode = 8;
						redMask = 31744;
						greenMask = 992;
						blueMask = 31;
						properties[PdfNamedAction.b("", 7)] = redMask;
						properties[PdfNamedAction.b("", 7)] = greenMask;
						properties[PdfNamedAction.b("", 7)] = blueMask;
					}
					else if (bitsPerComponent == 32)
					{
						// The default 32-bit masks take one byte each: bits 16–23, 8–15 and 0–7.
						mode = 9;
						redMask = 16711680;
						greenMask = 65280;
						blueMask = 255;
						properties[PdfNamedAction.b("", 7)] = redMask;
						properties[PdfNamedAction.b("", 7)] = greenMask;
						properties[PdfNamedAction.b("", 7)] = blueMask;
					}

					// Masks present in the header replace the defaults just set.
					if (headerSize >= 52L)
					{
						redMask = (int)ReadDWord(dataStream);
						greenMask = (int)ReadDWord(dataStream);
						blueMask = (int)ReadDWord(dataStream);
						properties[PdfNamedAction.b("", 7)] = redMask;
						properties[PdfNamedAction.b("", 7)] = greenMask;
						properties[PdfNamedAction.b("", 7)] = blueMask;
					}

					if (headerSize == 56L)
					{
						filter = (int)ReadDWord(dataStream);
						properties[PdfNamedAction.b("", 7)] = filter;
					}

					// Entries are four bytes here. As above, the offset fixes the count unless it
					// equals the header size, in which case colorsUsed or the depth default (2, 16
					// or 256) is used.
					int paletteCount = (int)((position - 14L - headerSize) / 4L);
					int paletteLength = paletteCount * 4;
					if (position == headerSize)
					{
						switch (mode)
						{
						case 4:
							paletteLength = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
							break;
						case 5:
							paletteLength = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
							break;
						case 6:
							paletteLength = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
							break;
						default:
							paletteLength = 0;
							break;
						}
						position = headerSize + paletteLength;
					}
					ReadBuffer(paletteLength);
					properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
					break;
				}
				// Mask-based data always reads three masks after the header. A nonzero colorsUsed
				// still consumes a palette of that many four-byte entries, so the stream reaches
				// the pixels.
				case 3:
					if (bitsPerComponent == 16)
					{
						mode = 8;
					}
					else if (bitsPerComponent == 32)
					{
						mode = 9;
					}

					redMask = (int)ReadDWord(dataStream);
					greenMask = (int)ReadDWord(dataStream);
					blueMask = (int)ReadDWord(dataStream);

					if (headerSize == 56L)
					{
						filter = (int)ReadDWord(dataStream);
						properties[PdfNamedAction.b("", 7)] = filter;
					}

					properties[PdfNamedAction.b("", 7)] = redMask;
					properties[PdfNamedAction.b("", 7)] = greenMask;
					properties[PdfNamedAction.b("", 7)] = blueMask;

					if (colorsUsed != 0L)
					{
						int paletteLength = (int)colorsUsed * 4;
						ReadBuffer(paletteLength);
					}
					properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
					break;
				// Any other compression code with these header sizes is rejected.
				default:
					throw new Exception(PdfNamedAction.b("", 7));
				}
			}
			else if (headerSize == 108L)
			{
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				redMask = (int)ReadDWord(dataStream);
				greenMask = (int)ReadDWord(dataStream);
				blueMask = (int)ReadDWord(dataStream);
				filter = (int)ReadDWord(dataStream);
				colorSpaceType = ReadDWord(dataStream);
				redX = ReadLong(dataStream);
				redY = ReadLong(dataStream);
				redZ = ReadLong(dataStream);
				greenX = ReadLong(dataStream);
				greenY = ReadLong(dataStream);
				greenZ = ReadLong(dataStream);
				blueX = ReadLong(dataStream);
				blueY = ReadLong(dataStream);
				blueZ = ReadLong(dataStream);
				gammaRed = ReadDWord(dataStream);
				gammaGreen = ReadDWord(dataStream);
				gammaBlue = ReadDWord(dataStream);

				if (bitsPerComponent == 1)
				{
					mode = 10;
				}
				else if (bitsPerComponent == 4)
				{
					mode = 11;
				}
				else if (bitsPerComponent == 8)
				{
					mode = 12;
				}
				else if (bitsPerComponent == 16)
				{
					mode = 13;
					// With compression code 0, the masks read from the header are replaced by the
					// 5-5-5 defaults; the 32-bit case below does the same with byte masks.
					if (colorSpaceCode == 0)
					{
						redMask = 31744;
						greenMask = 992;
						blueMask = 31;
					}
				}
				else if (bitsPerComponent == 24)
				{
					mode = 14;
				}
				else if (bitsPerComponent == 32)
				{
					mode = 15;
					if (colorSpaceCode == 0)
					{
						redMask = 16711680;
						greenMask = 65280;
						blueMask = 255;
					}
				}

				properties[PdfNamedAction.b("", 7)] = redMask;
				properties[PdfNamedAction.b("", 7)] = greenMask;
				properties[PdfNamedAction.b("", 7)] = blueMask;
				properties[PdfNamedAction.b("", 7)] = filter;

				int paletteCount = (int)((position - 14L - headerSize) / 4L);
				int paletteLength = paletteCount * 4;
				if (position == headerSize)
				{
					switch (mode)
					{
					case 10:
						paletteLength = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
						break;
					case 11:
						paletteLength = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
						break;
					case 12:
						paletteLength = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
						break;
					default:
						paletteLength = 0;
						break;
					}
					position = headerSize + paletteLength;
				}
				ReadBuffer(paletteLength);

				// Only color space type 1 lets parsing continue; types 0 and 2 store their values
				// and then throw, and any other value falls through.
				switch (colorSpaceType)
				{
				case 0:
					properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
					properties[PdfNamedAction.b("", 7)] = redX;
					properties[PdfNamedAction.b("", 7)] = redY;
					properties[PdfNamedAction.b("", 7)] = redZ;
					properties[PdfNamedAction.b("", 7)] = greenX;
					properties[PdfNamedAction.b("", 7)] = greenY;
					properties[PdfNamedAction.b("", 7)] = greenZ;
					properties[PdfNamedAction.b("", 7)] = blueX;
					properties[PdfNamedAction.b("", 7)] = blueY;
					properties[PdfNamedAction.b("", 7)] = blueZ;
					properties[PdfNamedAction.b("", 7)] = gammaRed;
					properties[PdfNamedAction.b("", 7)] = gammaGreen;
					properties[PdfNamedAction.b("", 7)] = gammaBlue;
					throw new Exception(PdfNamedAction.b("", 7));
				case 1:
					properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
					break;
				case 2:
					properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
					throw new Exception(PdfNamedAction.b("", 7));
				}
			}
			else
			{
				// Header sizes other than 12, 40, 52, 56 and 108 end parsing with an exception.
				properties[PdfNamedAction.b("", 7)] = PdfNamedAction.b("", 7);
				throw new Exception(PdfNamedAction.b("", 7));
			}
		}

		// A positive height sets isCompressed, which makes every reader reverse the row order. A
		// zero or negative height is made positive, and its rows are kept in stored order.
		if (pixelHeight <= 0)
		{
			isCompressed = false;
			pixelHeight = Math.Abs(pixelHeight);
		}
		else
		{
			isCompressed = true;
		}

		// phase follows the bit depth: 1 for 1, 4 and 8 bits, 3 for 16 bits and unlisted depths,
		// and for 32 bits 4 only when filter is nonzero.
		if (bitsPerComponent == 1 || bitsPerComponent == 4 || bitsPerComponent == 8)
		{
			phase = 1;
			return;
		}
		if (bitsPerComponent == 16)
		{
			phase = 3;
			return;
		}
		if (bitsPerComponent == 32)
		{
			phase = filter == 0 ? 3 : 4;
			return;
		}
		phase = 3;
	}

	/// <summary>
	/// Turns the stored palette into three-byte entries by reversing each entry's first three bytes
	/// and dropping the rest; entry 10,20,30,0 with entrySize 4 becomes 30,20,10. Returns null when
	/// no palette was read.
	/// </summary>
	private byte[] BuildPalette(int entrySize)
	{
		if (buffer == null)
		{
			return null;
		}
		byte[] palette = new byte[buffer.Length / entrySize * 3];
		int count = buffer.Length / entrySize;
		for (int i = 0; i < count; i++)
		{
			int source = i * entrySize;
			int target = i * 3;
			palette[target + 2] = buffer[source++];
			palette[target + 1] = buffer[source++];
			palette[target] = buffer[source];
		}
		return palette;
	}

	/// <summary>
	/// Chooses the reader from mode, and for palette modes 5, 6, 11 and 12 also from the
	/// compression code. Code 0 reads plain rows, code 1 (8-bit) or 2 (4-bit) decodes RLE, and
	/// anything else throws. Mode values outside 0–15 write nothing.
	/// </summary>
	private void WritePixelData()
	{
		byte[] pixels = null;
		switch (mode)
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
			pixels = new byte[pixelWidth * pixelHeight * 3];
			Read24BitImage(pixels);
			return;
		case 4:
			Read1BitImage(4);
			return;
		case 5:
			switch (colorSpaceCode)
			{
			case 0:
				Read4BitImage(4);
				return;
			case 2:
				ReadRle4Image();
				return;
			default:
				throw new Exception(PdfNamedAction.b("", 17));
			}
		case 6:
			switch (colorSpaceCode)
			{
			case 0:
				Read8BitImage(4);
				return;
			case 1:
				ReadRle8Image();
				return;
			default:
				throw new Exception(PdfNamedAction.b("", 17));
			}
		case 7:
			pixels = new byte[pixelWidth * pixelHeight * 3];
			Read24BitImage(pixels);
			return;
		case 8:
			ReadBitfieldImage(false);
			return;
		case 9:
			ReadBitfieldImage(true);
			return;
		case 10:
			Read1BitImage(4);
			return;
		case 11:
			switch (colorSpaceCode)
			{
			case 0:
				Read4BitImage(4);
				return;
			case 2:
				ReadRle4Image();
				return;
			default:
				throw new Exception(PdfNamedAction.b("", 17));
			}
		case 12:
			switch (colorSpaceCode)
			{
			case 0:
				Read8BitImage(4);
				return;
			case 1:
				ReadRle8Image();
				return;
			default:
				throw new Exception(PdfNamedAction.b("", 17));
			}
		case 13:
			ReadBitfieldImage(false);
			return;
		case 14:
			pixels = new byte[pixelWidth * pixelHeight * 3];
			Read24BitImage(pixels);
			return;
		case 15:
			ReadBitfieldImage(true);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Writes index data at the given bit depth with a palette color space. The BitHelper.Compress
	/// result is kept only when it is strictly shorter than the raw bytes, and the recorded length
	/// matches whichever is stored.
	/// </summary>
	private void WriteIndexedImage(byte[] data, int bitsPerComponentValue, int paletteEntrySize)
	{
		Stream.jrl(PdfNamedAction.b("", 19), new PdfNumber(bitsPerComponentValue));
		byte[] compressed = BitHelper.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.soj(data);
			Stream.jrl(PdfNamedAction.b("", 19), new PdfNumber(data.Length));
		}
		else
		{
			Stream.soj(compressed);
			Stream.jrl(PdfNamedAction.b("", 19), new PdfName(PdfNamedAction.b("", 19)));
			Stream.jrl(PdfNamedAction.b("", 19), new PdfNumber(compressed.Length));
		}

		// The color space array holds two names, the highest palette index and the palette bytes;
		// a 256-entry palette of 768 bytes gives 255.
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 19)));
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 19)));
		byte[] palette = BuildPalette(paletteEntrySize);
		int paletteLength = palette.Length;
		colorSpace.Add(new PdfNumber(paletteLength / 3 - 1));
		colorSpace.Add(new PdfStringObject(palette));
		Stream.jrl(PdfNamedAction.b("", 19), colorSpace);
	}

	/// <summary>
	/// Makes the same storage choice as WriteIndexedImage; components 1 or 3 add a color space
	/// name, and other counts add none.
	/// </summary>
	private void WriteImage(int components, int bitsPerComponentValue, byte[] data)
	{
		Stream.jrl(PdfNamedAction.b("", 4), new PdfNumber(bitsPerComponentValue));
		byte[] compressed = BitHelper.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.soj(data);
			Stream.jrl(PdfNamedAction.b("", 4), new PdfNumber(data.Length));
		}
		else
		{
			Stream.soj(compressed);
			Stream.jrl(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
			Stream.jrl(PdfNamedAction.b("", 4), new PdfNumber(compressed.Length));
		}

		switch (components)
		{
		case 1:
			Stream.jrl(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
			break;
		case 3:
			Stream.jrl(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
			break;
		}
	}

	/// <summary>
	/// Reads exactly count bytes into buffer and throws IOException if the stream ends first.
	/// </summary>
	private void ReadBuffer(int count)
	{
		if (count == 0)
		{
			return;
		}
		buffer = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = dataStream.Read(buffer, offset, count - offset);
			if (read <= 0)
			{
				throw new IOException(PdfNamedAction.b("", 9));
			}
			offset += read;
		}
		properties[PdfNamedAction.b("", 9)] = buffer;
	}

	/// <summary>
	/// Rows hold ceil(width / 8) bytes padded to four, so width 10 gives 2 bytes plus 2 padding. A
	/// short stream stops the read early and the rest stays zero. Padding is dropped so output rows
	/// are packed tight, and with isCompressed the last stored row becomes the first output row.
	/// </summary>
	private void Read1BitImage(int paletteEntrySize)
	{
		byte[] pixels = new byte[(pixelWidth + 7) / 8 * pixelHeight];
		int padding = 0;
		int rowBytes = (int)Math.Ceiling(pixelWidth / 8d);
		int remainder = rowBytes % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (rowBytes + padding) * pixelHeight;
		byte[] data = new byte[size];
		int read = 0;
		while (read < size)
		{
			int chunk = dataStream.Read(data, read, size - read);
			if (chunk <= 0)
			{
				break;
			}
			read += chunk;
		}
		if (isCompressed)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, size - (row + 1) * (rowBytes + padding), pixels, row * rowBytes, rowBytes);
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, row * (rowBytes + padding), pixels, row * rowBytes, rowBytes);
			}
		}
		WriteIndexedImage(pixels, 1, paletteEntrySize);
	}

	/// <summary>
	/// Works like Read1BitImage with two pixels per byte: width 5 needs 3 bytes and 1 padding byte
	/// per row.
	/// </summary>
	private void Read4BitImage(int paletteEntrySize)
	{
		byte[] pixels = new byte[(pixelWidth + 1) / 2 * pixelHeight];
		int padding = 0;
		int rowBytes = (int)Math.Ceiling(pixelWidth / 2d);
		int remainder = rowBytes % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (rowBytes + padding) * pixelHeight;
		byte[] data = new byte[size];
		int read = 0;
		while (read < size)
		{
			int chunk = dataStream.Read(data, read, size - read);
			if (chunk <= 0)
			{
				break;
			}
			read += chunk;
		}
		if (isCompressed)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, size - (row + 1) * (rowBytes + padding), pixels, row * rowBytes, rowBytes);
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, row * (rowBytes + padding), pixels, row * rowBytes, rowBytes);
			}
		}
		WriteIndexedImage(pixels, 4, paletteEntrySize);
	}

	/// <summary>
	/// Padding is computed in bits, then bytes. Width 5 is 40 bits, rounded up to 64, so 24 bits or
	/// 3 bytes of padding and an 8-byte stride.
	/// </summary>
	private void Read8BitImage(int paletteEntrySize)
	{
		byte[] pixels = new byte[pixelWidth * pixelHeight];
		int padding = 0;
		int rowBits = pixelWidth * 8;
		if (rowBits % 32 != 0)
		{
			padding = (rowBits / 32 + 1) * 32 - rowBits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (pixelWidth + padding) * pixelHeight;
		byte[] data = new byte[size];
		int read = 0;
		while (read < size)
		{
			int chunk = dataStream.Read(data, read, size - read);
			if (chunk <= 0)
			{
				break;
			}
			read += chunk;
		}
		if (isCompressed)
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, size - (row + 1) * (pixelWidth + padding), pixels, row * pixelWidth, pixelWidth);
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(data, row * (pixelWidth + padding), pixels, row * pixelWidth, pixelWidth);
			}
		}
		WriteIndexedImage(pixels, 8, paletteEntrySize);
	}

	/// <summary>
	/// Reads rows of BGR triples into pixels as RGB. Width 5 gives 15 bytes plus 1 padding byte,
	/// matching the 16-byte stride used for size.
	/// </summary>
	private void Read24BitImage(byte[] pixels)
	{
		int padding = 0;
		int rowBits = pixelWidth * 24;
		if (rowBits % 32 != 0)
		{
			padding = (rowBits / 32 + 1) * 32 - rowBits;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (pixelWidth * 3 + 3) / 4 * 4 * pixelHeight;
		byte[] data = new byte[size];
		int offset = 0;
		while (offset < size)
		{
			int read = dataStream.Read(data, offset, size - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}

		int target = 0;
		if (!isCompressed)
		{
			// Starting at minus padding lets the skip before each row cover the previous row's
			// padding, while the first row starts at zero.
			int source = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				source += padding;
				for (int x = 0; x < pixelWidth; x++)
				{
					pixels[target + 2] = data[source++];
					pixels[target + 1] = data[source++];
					pixels[target] = data[source++];
					target += 3;
				}
			}
		}
		else
		{
			// Stored rows fill the output from the bottom: row r lands at (pixelHeight - 1 - r) *
			// pixelWidth * 3, so with height 2 and width 1 the first stored row goes to offset 3.
			int last = pixelWidth * pixelHeight * 3 - 1;
			int source = -padding;
			for (int row = 0; row < pixelHeight; row++)
			{
				target = last - (row + 1) * pixelWidth * 3 + 1;
				source += padding;
				for (int x = 0; x < pixelWidth; x++)
				{
					pixels[target + 2] = data[source++];
					pixels[target + 1] = data[source++];
					pixels[target] = data[source++];
					target += 3;
				}
			}
		}
		WriteImage(3, 8, pixels);
	}

	/// <summary>
	/// Shifts the mask right until its lowest set bit reaches bit 0, giving the channel's maximum
	/// value; 31744 becomes 31. A zero mask stays zero.
	/// </summary>
	private int NormalizeMask(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				return mask;
			}
			mask = BitHelper.LogicalShiftRight(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the shift that NormalizeMask applies: 10 for 31744, and 32 for a zero mask.
	/// </summary>
	private int GetMaskShift(int mask)
	{
		int shift = 0;
		for (; shift < 32; shift++)
		{
			if ((mask & 1) == 1)
			{
				return shift;
			}
			mask = BitHelper.LogicalShiftRight(mask, 1);
		}
		return shift;
	}

	/// <summary>
	/// Extracts each channel with its mask and scales it to 8 bits as value * 256 / (max + 1); a
	/// 5-bit 31 becomes 248, and an 8-bit 255 stays 255.
	/// </summary>
	private void ReadBitfieldImage(bool is32Bit)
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
		byte[] pixels = new byte[pixelWidth * pixelHeight * 3];
		int padding = 0;

		// Only 16-bit rows need padding, because 32-bit pixels already end on four-byte
		// boundaries. Width 3 gives 48 bits, so 2 padding bytes per row.
		if (!is32Bit)
		{
			int rowBits = pixelWidth * 16;
			if (rowBits % 32 != 0)
			{
				padding = (rowBits / 32 + 1) * 32 - rowBits;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}

		int offset = 0;
		if (isCompressed)
		{
			// Stored rows are written from the last output row upward, with offset reset at the
			// start of each row.
			for (int row = pixelHeight - 1; row >= 0; row--)
			{
				offset = pixelWidth * 3 * row;
				for (int x = 0; x < pixelWidth; x++)
				{
					int value = is32Bit ? (int)ReadDWord(dataStream) : ReadWord(dataStream);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, redShift) & redMax) * 256 / redDivisor);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, greenShift) & greenMax) * 256 / greenDivisor);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, blueShift) & blueMax) * 256 / blueDivisor);
				}
				for (int i = 0; i < padding; i++)
				{
					dataStream.ReadByte();
				}
			}
		}
		else
		{
			for (int row = 0; row < pixelHeight; row++)
			{
				for (int x = 0; x < pixelWidth; x++)
				{
					int value = is32Bit ? (int)ReadDWord(dataStream) : ReadWord(dataStream);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, redShift) & redMax) * 256 / redDivisor);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, greenShift) & greenMax) * 256 / greenDivisor);
					pixels[offset++] = (byte)((BitHelper.LogicalShiftRight(value, blueShift) & blueMax) * 256 / blueDivisor);
				}
				for (int i = 0; i < padding; i++)
				{
					dataStream.ReadByte();
				}
			}
		}
		WriteImage(3, 8, pixels);
	}

	/// <summary>
	/// Reads colorSpaceParam bytes of RLE data, or the bytes from the pixel offset to dataLength
	/// when that is zero. It decodes one index per byte and flips the rows when isCompressed.
	/// </summary>
	private void ReadRle8Image()
	{
		int size = (int)colorSpaceParam;
		if (size == 0)
		{
			size = (int)(dataLength - position);
		}
		byte[] encoded = new byte[size];
		int read = 0;
		while (read < size)
		{
			int chunk = dataStream.Read(encoded, read, size - read);
			if (chunk <= 0)
			{
				break;
			}
			read += chunk;
		}
		byte[] pixels = DecodeRle(true, encoded);
		size = pixelWidth * pixelHeight;
		if (isCompressed)
		{
			byte[] flipped = new byte[pixels.Length];
			int rowLength = pixelWidth;
			for (int row = 0; row < pixelHeight; row++)
			{
				Array.Copy(pixels, size - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
			}
			pixels = flipped;
		}
		WriteIndexedImage(pixels, 8, 4);
	}

	/// <summary>
	/// Decodes to one index per byte, flips the rows when needed, then repacks two indexes per
	/// byte, high nibble first, in rows of (pixelWidth + 1) / 2 bytes. Width 3 puts its third pixel
	/// in the high nibble of the row's second byte.
	/// </summary>
	private void ReadRle4Image()
	{
		int size = (int)colorSpaceParam;
		if (size == 0)
		{
			size = (int)(dataLength - position);
		}
		byte[] encoded = new byte[size];
		int read = 0;
		while (read < size)
		{
			int chunk = dataStream.Read(encoded, read, size - read);
			if (chunk <= 0)
			{
				break;
			}
			read += chunk;
		}
		byte[] pixels = DecodeRle(false, encoded);
		if (isCompressed)
		{
			byte[] source = pixels;
			pixels = new byte[pixelWidth * pixelHeight];
			int target = 0;
			for (int row = pixelHeight - 1; row >= 0; row--)
			{
				int sourceIndex = row * pixelWidth;
				int rowEnd = target + pixelWidth;
				while (target != rowEnd)
				{
					pixels[target++] = source[sourceIndex++];
				}
			}
		}

		int rowLength = (pixelWidth + 1) / 2;
		byte[] packed = new byte[rowLength * pixelHeight];
		int index = 0;
		int rowOffset = 0;
		for (int row = 0; row < pixelHeight; row++)
		{
			for (int x = 0; x < pixelWidth; x++)
			{
				if ((x & 1) == 0)
				{
					packed[rowOffset + x / 2] = (byte)(pixels[index++] << 4);
				}
				else
				{
					packed[rowOffset + x / 2] |= (byte)(pixels[index++] & 15);
				}
			}
			rowOffset += rowLength;
		}
		WriteIndexedImage(packed, 4, 4);
	}

	/// <summary>
	/// Expands RLE into one index per output pixel. A nonzero count repeats the next byte; in 4-bit
	/// mode it alternates high and low nibbles, so 3 with 0x12 gives 1, 2, 1. A zero count is an
	/// escape: 0 ends the line, 1 ends the image, 2 moves by two offset bytes, and larger values
	/// copy that many literal pixels.
	/// </summary>
	private byte[] DecodeRle(bool is8Bit, byte[] data)
	{
		byte[] result = new byte[pixelWidth * pixelHeight];
		try
		{
			int index = 0;
			int column = 0;
			int offset = 0;
			int row = 0;
			while (row < pixelHeight && index < data.Length)
			{
				int count = data[index++] & 255;
				if (count != 0)
				{
					int value = data[index++] & 255;
					if (is8Bit)
					{
						for (int remaining = count; remaining != 0; remaining--)
						{
							result[offset++] = (byte)value;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							result[offset++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
						}
					}
					column += count;
					continue;
				}

				count = data[index++] & 255;
				if (count == 1)
				{
					break;
				}

				switch (count)
				{
				case 0:
					column = 0;
					row++;
					offset = row * pixelWidth;
					break;
				case 2:
					column += data[index++] & 255;
					row += data[index++] & 255;
					offset = row * pixelWidth + column;
					break;
				default:
					if (is8Bit)
					{
						for (int remaining = count; remaining != 0; remaining--)
						{
							result[offset++] = (byte)(data[index++] & 255);
						}
					}
					else
					{
						int packed = 0;
						for (int i = 0; i < count; i++)
						{
							if ((i & 1) == 0)
							{
								packed = data[index++] & 255;
							}
							result[offset++] = (byte)((i & 1) == 1 ? packed & 15 : packed >> 4 & 15);
						}
					}
					// Literal runs end on a 16-bit boundary. 8-bit runs of odd length skip one
					// byte, and so do 4-bit runs whose byte total ceil(count / 2) is odd, that is
					// count mod 4 of 1 or 2; count 5 uses 3 bytes and skips one.
					column += count;
					if (is8Bit)
					{
						if ((count & 1) == 1)
						{
							index++;
						}
					}
					else if ((count & 3) == 1 || (count & 3) == 2)
					{
						index++;
					}
					break;
				}
			}
		}
		catch
		{
		}
		// Any exception inside the loop, such as running off either array, ends decoding and
		// returns the pixels decoded so far, with the rest left zero.
		return result;
	}

	/// <summary>
	/// Stream.ReadByte returns -1 at end of stream, which the mask turns into 255, so reads past
	/// the end yield 255 bytes rather than an error.
	/// </summary>
	private int ReadByteValue(Stream stream)
	{
		return stream.ReadByte() & 255;
	}

	/// <summary>
	/// Little-endian: bytes 0x34 then 0x12 give 0x1234.
	/// </summary>
	private int ReadUInt16(Stream stream)
	{
		int low = ReadByteValue(stream);
		int high = ReadByteValue(stream);
		return (high << 8 | low) & 65535;
	}

	private int ReadWord(Stream stream)
	{
		return ReadUInt16(stream);
	}

	/// <summary>
	/// Little-endian unsigned. byte3 &lt;&lt; 24 can make the int negative, which sign-extends into
	/// the long, so the final mask restores the 0 to 4294967295 range; bytes 0,0,0,128 give
	/// 2147483648.
	/// </summary>
	private long ReadUInt32(Stream stream)
	{
		int byte0 = ReadByteValue(stream);
		int byte1 = ReadByteValue(stream);
		int byte2 = ReadByteValue(stream);
		int byte3 = ReadByteValue(stream);
		long value = byte3 << 24 | byte2 << 16 | byte1 << 8 | byte0;
		return value & 4294967295L;
	}

	/// <summary>
	/// The signed counterpart of ReadUInt32, used for dimensions and endpoint values so that a
	/// negative height survives.
	/// </summary>
	private int ReadInt32(Stream stream)
	{
		int byte0 = ReadByteValue(stream);
		int byte1 = ReadByteValue(stream);
		int byte2 = ReadByteValue(stream);
		int byte3 = ReadByteValue(stream);
		return byte3 << 24 | byte2 << 16 | byte1 << 8 | byte0;
	}

	private long ReadDWord(Stream stream)
	{
		return ReadUInt32(stream);
	}

	private int ReadLong(Stream stream)
	{
		return ReadInt32(stream);
	}

	/// <summary>
	/// Runs once, because isSaved makes repeat calls do nothing. The pixel readers need dataStream,
	/// so WritePixelData must come before ReleaseResources, which disposes it and drops the
	/// properties and palette buffer.
	/// </summary>
	internal override void Save()
	{
		if (!isSaved)
		{
			Stream.jrl(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
			Stream.jrl(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
			Stream.jrl(PdfNamedAction.b("", 8), new PdfNumber(pixelWidth));
			Stream.jrl(PdfNamedAction.b("", 8), new PdfNumber(pixelHeight));
			WritePixelData();
			isSaved = true;
			Stream.soh(false);
			ReleaseResources();
		}
	}

	/// <summary>
	/// The index is ignored; the image is written once however it is called.
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}

	/// <summary>
	/// Disposes dataStream, including a stream handed to the internal constructor for embedded
	/// data, so that stream cannot be used afterwards.
	/// </summary>
	private void ReleaseResources()
	{
		if (dataStream != null)
		{
			dataStream.Dispose();
			dataStream = null;
		}
		if (properties != null)
		{
			properties.Clear();
			properties = null;
		}
		if (buffer != null)
		{
			buffer = null;
		}
	}
}
