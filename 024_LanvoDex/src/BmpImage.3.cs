/*
 * Reads a bitmap file header and pixel data from a stream and turns them into a PDF image stream.
 * The constructors funnel into Init, which buffers the input, reads the headers, and picks an
 * imageType code, the bit masks and the palette. Save later calls ReadImageData, which sends each
 * imageType to a reader for indexed, 24-bit, bit-field or run-length data. Each reader reorders
 * rows to top-down and hands its bytes to WriteIndexedImage or WriteImage. ReleaseResources then
 * drops the stream, palette and property table, so the image can be saved only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class BmpImage : PdfImage
{
	/// <summary>
	/// Set by Init and read by every reader. Save disposes it and clears it to null, so nothing may
	/// read pixels after Save.
	/// </summary>
	internal Stream inputStream;

	/// <summary>
	/// Total file length, taken from the file header, or from the constructor's length argument
	/// when the header is skipped. The run-length readers use it to size the data when imageSize is
	/// zero.
	/// </summary>
	internal long fileSize;

	/// <summary>
	/// Offset of the pixel data. When it is zero or equals headerSize, Init replaces it with
	/// headerSize plus a default palette size.
	/// </summary>
	internal long bitmapOffset;

	/// <summary>
	/// Compression code from the info header. Only 0 to 3 get past Init, and ReadImageData treats 1
	/// as 8-bit run-length and 2 as 4-bit run-length.
	/// </summary>
	internal long compression;

	/// <summary>
	/// Byte count of the compressed pixel data from the header. Zero means the run-length readers
	/// fall back to fileSize minus bitmapOffset.
	/// </summary>
	internal long imageSize;

	/// <summary>
	/// Raw palette bytes as stored in the file, three or four bytes per entry with blue first. It
	/// stays null when no palette is read, and ParsePalette then returns null.
	/// </summary>
	internal byte[] palette;

	/// <summary>
	/// Chosen by Init from header size and bit depth. Codes 0 to 3 come from the 12-byte header, 4
	/// to 9 from 40, 52 or 56-byte headers, and 10 to 15 from the 108-byte header.
	/// </summary>
	internal int imageType;

	/// <summary>
	/// Set at the end of Init: 1 for 1, 4 and 8 bits, 4 for 32 bits with a nonzero alpha mask,
	/// otherwise 3.
	/// </summary>
	internal int colorComponents;

	/// <summary>
	/// True when the stored height is positive, meaning rows run from the bottom up and the readers
	/// must reverse them.
	/// </summary>
	private bool isBottomUp;

	private int bitsPerPixel;

	/// <summary>
	/// Bit masks used only by ReadBitfieldsImage. They come from the header or from fixed defaults,
	/// depending on header size and compression.
	/// </summary>
	private int redMask;

	private int greenMask;

	private int blueMask;

	private int alphaMask;

	/// <summary>
	/// Header values stored by Init under looked-up keys. ReadPalette also writes to it, so it must
	/// not be cleared before Save, which is where it is discarded.
	/// </summary>
	private Dictionary<string, object> properties;

	private int xPelsPerMeter;

	private int yPelsPerMeter;

	/// <summary>
	/// Width and height in pixels. Init makes height positive and rejects sizes whose pixel buffers
	/// would pass int.MaxValue.
	/// </summary>
	private int width;

	private int height;

	/// <summary>
	/// Makes Save run only once, since the first call disposes the input stream.
	/// </summary>
	private bool isSaved;

	public override int Width
	{
		get
		{
			return width;
		}
	}

	public override int Height
	{
		get
		{
			return height;
		}
	}

	/// <summary>
	/// Reports the converter's fixed resolution, not the pixels-per-meter values read from the
	/// header.
	/// </summary>
	public override float HorizontalDpi
	{
		get
		{
			return PdfUnitConvertor.HorizontalResolution;
		}
	}

	public override float VerticalDpi
	{
		get
		{
			return PdfUnitConvertor.VerticalResolution;
		}
	}

	/// <summary>
	/// No preview bitmap is built for this image type.
	/// </summary>
	internal override Image Preview
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// With isClone true, the stream is used as given and the signature and file header are
	/// skipped, so Init starts at the info header's size field.
	/// </summary>
	internal BmpImage(Stream stream, bool isClone, int length)
	{
		properties = new Dictionary<string, object>();
		this.fileSize = length;
		bitmapOffset = 0;
		Init(stream, isClone);
	}

	/// <summary>
	/// Copies the caller's stream first, so the image owns the stream it later disposes.
	/// </summary>
	public BmpImage(Stream stream) : this((Stream)BinaryHelper.CopyStream(stream), false, 0)
	{
	}

	public BmpImage(string filepath) : this(File.ReadAllBytes(filepath))
	{
	}

	public BmpImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// Any unmatched check throws an Exception. Every read goes through inputStream in file order,
	/// so the steps below cannot be reordered.
	/// </summary>
	private void Init(Stream stream, bool isClone)
	{
		int key = 5;
		// Reuses a clone's stream or an existing BufferedStream; other streams are wrapped so the
		// many single-byte reads are buffered.
		if (isClone || stream is BufferedStream)
		{
			inputStream = stream;
		}
		else
		{
			inputStream = new BufferedStream(stream);
		}
		if (!isClone)
		{
			// Checks the two signature bytes one at a time, then reads file size, skips two
			// reserved words and reads the pixel-data offset.
			if (ReadUnsignedByte(inputStream) != 66)
			{
				throw new Exception(PdfNamedAction.GetString("", key));
			}
			if (ReadUnsignedByte(inputStream) != 77)
			{
				throw new Exception(PdfNamedAction.GetString("", key));
			}
			fileSize = ReadDWord(inputStream);
			ReadWord(inputStream);
			ReadWord(inputStream);
			bitmapOffset = ReadDWord(inputStream);
		}
		long headerSize = ReadDWord(inputStream);
		// The 12-byte header stores width and height as unsigned 16-bit words; larger headers
		// store them as signed 32-bit values.
		if (headerSize == 12)
		{
			width = ReadWord(inputStream);
			height = ReadWord(inputStream);
		}
		else
		{
			width = ReadLong(inputStream);
			height = ReadLong(inputStream);
		}
		int planes = ReadWord(inputStream);
		bitsPerPixel = ReadWord(inputStream);
		properties[PdfNamedAction.GetString("", key)] = planes;
		properties[PdfNamedAction.GetString("", key)] = bitsPerPixel;
		colorComponents = 3;
		// A zero offset (clone case) is temporarily set to headerSize, which is what makes the
		// bitmapOffset == headerSize default-palette branches below fire.
		if (bitmapOffset == 0)
		{
			bitmapOffset = headerSize;
		}
		if (headerSize == 12)
		{
			properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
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
			// Palette bytes lie between the 14-byte file header plus the info header and the pixel
			// data, rounded down to whole 3-byte entries. For example, an offset of 794 with a
			// 12-byte header gives (794-14-12)/3*3 = 768.
			int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 3) * 3;
			// Without a real offset, default sizes of 2, 16 or 256 three-byte entries are used,
			// and none for 24 bits.
			if (bitmapOffset == headerSize)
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
				bitmapOffset = headerSize + paletteSize;
			}
			ReadPalette(paletteSize);
		}
		else
		{
			compression = ReadDWord(inputStream);
			imageSize = ReadDWord(inputStream);
			xPelsPerMeter = ReadLong(inputStream);
			yPelsPerMeter = ReadLong(inputStream);
			long colorsUsed = ReadDWord(inputStream);
			long colorsImportant = ReadDWord(inputStream);
			// Caps the color count so colorsUsed * 4 in the palette sizing cannot overflow int.
			if (colorsUsed > int.MaxValue / 4)
			{
				throw new Exception(PdfNamedAction.GetString("", key));
			}
			switch ((int)compression)
			{
				case 0:
					properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
					break;
				case 1:
					properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
					break;
				case 2:
					properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
					break;
				case 3:
					properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
					break;
			}
			properties[PdfNamedAction.GetString("", key)] = xPelsPerMeter;
			properties[PdfNamedAction.GetString("", key)] = yPelsPerMeter;
			properties[PdfNamedAction.GetString("", key)] = colorsUsed;
			properties[PdfNamedAction.GetString("", key)] = colorsImportant;
			// 40, 52 and 56-byte headers share one path. 52 and 56 add explicit masks, and 56 also
			// adds an alpha mask.
			if (headerSize == 40 || headerSize == 52 || headerSize == 56)
			{
				switch ((int)compression)
				{
					case 0:
					case 1:
					case 2:
						// For uncompressed and run-length data, 16 and 32-bit images get fixed
						// default masks. A 52 or 56-byte header then overwrites them.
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
							redMask = 31744;
							greenMask = 992;
							blueMask = 31;
							properties[PdfNamedAction.GetString("", key)] = redMask;
							properties[PdfNamedAction.GetString("", key)] = greenMask;
							properties[PdfNamedAction.GetString("", key)] = blueMask;
						}
						else if (bitsPerPixel == 32)
						{
							imageType = 9;
							redMask = 16711680;
							greenMask = 65280;
							blueMask = 255;
							properties[PdfNamedAction.GetString("", key)] = redMask;
							properties[PdfNamedAction.GetString("", key)] = greenMask;
							properties[PdfNamedAction.GetString("", key)] = blueMask;
						}
						if (headerSize >= 52)
						{
							redMask = (int)ReadDWord(inputStream);
							greenMask = (int)ReadDWord(inputStream);
							blueMask = (int)ReadDWord(inputStream);
							properties[PdfNamedAction.GetString("", key)] = redMask;
							properties[PdfNamedAction.GetString("", key)] = greenMask;
							properties[PdfNamedAction.GetString("", key)] = blueMask;
						}
						if (headerSize == 56)
						{
							alphaMask = (int)ReadDWord(inputStream);
							properties[PdfNamedAction.GetString("", key)] = alphaMask;
						}
						// Same sizing as above with 4-byte entries. For example, offset 1078 with
						// a 40-byte header gives (1078-14-40)/4*4 = 1024 bytes, or 256 colors.
						int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 4) * 4;
						if (bitmapOffset == headerSize)
						{
							switch (imageType)
							{
								case 4:
									// When colorsUsed is zero, the full palette for the bit depth
									// is assumed; otherwise only colorsUsed entries are read.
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
							bitmapOffset = headerSize + paletteSize;
						}
						ReadPalette(paletteSize);
						properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
						break;
					// With compression 3, the three masks always follow the header, whatever its
					// size, and a palette is read only if colorsUsed is nonzero.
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
							properties[PdfNamedAction.GetString("", key)] = alphaMask;
						}
						properties[PdfNamedAction.GetString("", key)] = redMask;
						properties[PdfNamedAction.GetString("", key)] = greenMask;
						properties[PdfNamedAction.GetString("", key)] = blueMask;
						if (colorsUsed != 0)
						{
							ReadPalette((int)colorsUsed * 4);
						}
						properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
						break;
					default:
						throw new Exception(PdfNamedAction.GetString("", key));
				}
			}
			else if (headerSize == 108)
			{
				properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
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
					// Default masks are applied only to uncompressed 16 and 32-bit data, replacing
					// the masks just read.
					if ((int)compression == 0)
					{
						redMask = 31744;
						greenMask = 992;
						blueMask = 31;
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
						redMask = 16711680;
						greenMask = 65280;
						blueMask = 255;
					}
				}
				properties[PdfNamedAction.GetString("", key)] = redMask;
				properties[PdfNamedAction.GetString("", key)] = greenMask;
				properties[PdfNamedAction.GetString("", key)] = blueMask;
				properties[PdfNamedAction.GetString("", key)] = alphaMask;
				int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 4) * 4;
				if (bitmapOffset == headerSize)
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
					bitmapOffset = headerSize + paletteSize;
				}
				ReadPalette(paletteSize);
				// Only color-space type 1 completes. Types 0 and 2 record their properties and
				// then throw, and other values pass through without properties.
				switch ((int)colorSpaceType)
				{
					case 0:
						properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
						properties[PdfNamedAction.GetString("", key)] = redX;
						properties[PdfNamedAction.GetString("", key)] = redY;
						properties[PdfNamedAction.GetString("", key)] = redZ;
						properties[PdfNamedAction.GetString("", key)] = greenX;
						properties[PdfNamedAction.GetString("", key)] = greenY;
						properties[PdfNamedAction.GetString("", key)] = greenZ;
						properties[PdfNamedAction.GetString("", key)] = blueX;
						properties[PdfNamedAction.GetString("", key)] = blueY;
						properties[PdfNamedAction.GetString("", key)] = blueZ;
						properties[PdfNamedAction.GetString("", key)] = gammaRed;
						properties[PdfNamedAction.GetString("", key)] = gammaGreen;
						properties[PdfNamedAction.GetString("", key)] = gammaBlue;
						throw new Exception(PdfNamedAction.GetString("", key));
					case 1:
						properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
						break;
					case 2:
						properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
						throw new Exception(PdfNamedAction.GetString("", key));
				}
			}
			else
			{
				// Any other header size is recorded and rejected.
				properties[PdfNamedAction.GetString("", key)] = PdfNamedAction.GetString("", key);
				throw new Exception(PdfNamedAction.GetString("", key));
			}
		}
		// A negative height marks top-down rows and is made positive here, after all header
		// reading.
		if (height > 0)
		{
			isBottomUp = true;
		}
		else
		{
			isBottomUp = false;
			height = Math.Abs(height);
		}
		// Checks that width * 32 and (width * 4 + 4) * height fit in an int. This bounds the
		// largest buffer any reader allocates.
		if (width < 0 || height < 0 || (long)width * 32 > int.MaxValue || ((long)width * 4 + 4) * height > int.MaxValue)
		{
			throw new Exception(PdfNamedAction.GetString("", key));
		}
		if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
		{
			colorComponents = 1;
		}
		else if (bitsPerPixel == 32 && alphaMask != 0)
		{
			colorComponents = 4;
		}
		else
		{
			colorComponents = 3;
		}
	}

	/// <summary>
	/// Converts file palette entries of num bytes (blue, green, red, optionally a fourth byte) into
	/// packed RGB triples. For example, 1024 bytes with num 4 give 256 entries and a 768-byte
	/// table.
	/// </summary>
	private byte[] ParsePalette(int num)
	{
		if (palette == null)
		{
			return null;
		}
		byte[] result = new byte[palette.Length / num * 3];
		int plen = palette.Length / num;
		// The fourth byte of each 4-byte entry is skipped by stepping row by num.
		for (int index = 0; index < plen; index++)
		{
			int row = index * num;
			int i = index * 3;
			result[i + 2] = palette[row++];
			result[i + 1] = palette[row++];
			result[i] = palette[row];
		}
		return result;
	}

	/// <summary>
	/// Sends the decode to the reader for imageType. Palette entry size is 3 for codes 0 to 2 and 4
	/// otherwise. An unsupported compression throws, and an unset or unknown type writes nothing.
	/// </summary>
	private void ReadImageData()
	{
		int key = 17;
		byte[] data = null;
		switch (imageType)
		{
			case 0:
				Read1BitImage(3);
				break;
			case 1:
				Read4BitImage(3);
				break;
			case 2:
				Read8BitImage(3);
				break;
			case 3:
				data = new byte[width * height * 3];
				Read24BitImage(data);
				break;
			case 4:
				Read1BitImage(4);
				break;
			case 5:
				switch ((int)compression)
				{
					case 0:
						Read4BitImage(4);
						break;
					case 2:
						ReadRle4Image();
						break;
					default:
						throw new Exception(PdfNamedAction.GetString("", key));
				}
				break;
			case 6:
				switch ((int)compression)
				{
					case 0:
						Read8BitImage(4);
						break;
					case 1:
						ReadRle8Image();
						break;
					default:
						throw new Exception(PdfNamedAction.GetString("", key));
				}
				break;
			case 7:
				data = new byte[width * height * 3];
				Read24BitImage(data);
				break;
			case 8:
				ReadBitfieldsImage(false);
				break;
			case 9:
				ReadBitfieldsImage(true);
				break;
			case 10:
				Read1BitImage(4);
				break;
			case 11:
				switch ((int)compression)
				{
					case 0:
						Read4BitImage(4);
						break;
					case 2:
						ReadRle4Image();
						break;
					default:
						throw new Exception(PdfNamedAction.GetString("", key));
				}
				break;
			case 12:
				switch ((int)compression)
				{
					case 0:
						Read8BitImage(4);
						break;
					case 1:
						ReadRle8Image();
						break;
					default:
						throw new Exception(PdfNamedAction.GetString("", key));
				}
				break;
			case 13:
				ReadBitfieldsImage(false);
				break;
			case 14:
				data = new byte[width * height * 3];
				Read24BitImage(data);
				break;
			case 15:
				ReadBitfieldsImage(true);
				break;
		}
	}

	/// <summary>
	/// Writes the bit depth, then stores the data Flate-compressed only if that is smaller,
	/// recording its length and, when compressed, the filter name.
	/// </summary>
	private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
	{
		int key = 13;
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(bitsPerComponent));
		byte[] compressed = BitUtil.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(compressed.Length));
		}
		// Builds an indexed color-space array: two names, the highest index (table length / 3 - 1,
		// e.g. 255 for 768 bytes) and the RGB lookup string.
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(PdfNamedAction.GetString("", key)));
		colorSpace.Add(new PdfName(PdfNamedAction.GetString("", key)));
		// ParsePalette returns null when no palette was read, so the Length access below needs a
		// palette to be present.
		byte[] lookup = ParsePalette(paletteEntrySize);
		int length = lookup.Length;
		colorSpace.Add(new PdfNumber(length / 3 - 1));
		colorSpace.Add(new PdfString(lookup));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), colorSpace);
	}

	/// <summary>
	/// Same smaller-of-two storage as WriteIndexedImage. Only 1 and 3 components set a color-space
	/// name.
	/// </summary>
	private void WriteImage(int components, int bitsPerComponent, byte[] data)
	{
		int key = 6;
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(bitsPerComponent));
		byte[] compressed = BitUtil.Compress(data);
		if (compressed.Length >= data.Length)
		{
			Stream.SetData(data);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(data.Length));
		}
		else
		{
			Stream.SetData(compressed);
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
			((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(compressed.Length));
		}
		switch (components)
		{
			case 1:
				((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
				break;
			case 3:
				((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
				break;
		}
	}

	/// <summary>
	/// A zero size reads nothing and leaves palette unchanged. A negative size, or fewer bytes than
	/// requested, throws an IOException.
	/// </summary>
	private void ReadPalette(int size)
	{
		int key = 19;
		if (size == 0)
		{
			return;
		}
		if (size < 0)
		{
			throw new IOException(PdfNamedAction.GetString("", key));
		}
		byte[] entries = ReadAvailable(size);
		if (entries.Length < size)
		{
			throw new IOException(PdfNamedAction.GetString("", key));
		}
		palette = entries;
		properties[PdfNamedAction.GetString("", key)] = palette;
	}

	/// <summary>
	/// Reads up to size bytes in 8 KB chunks and stops early at end of stream, so the result may be
	/// shorter than requested.
	/// </summary>
	private byte[] ReadAvailable(long size)
	{
		MemoryStream buffer = new MemoryStream();
		byte[] chunk = new byte[8192];
		long remaining = size;
		while (remaining > 0)
		{
			int count = inputStream.Read(chunk, 0, (int)Math.Min(chunk.Length, remaining));
			if (count <= 0)
			{
				break;
			}
			buffer.Write(chunk, 0, count);
			remaining -= count;
		}
		return buffer.ToArray();
	}

	/// <summary>
	/// Rows in the file are padded to 4-byte boundaries. For example, width 10 gives 2 data bytes
	/// plus 2 padding bytes per row.
	/// </summary>
	private void Read1BitImage(int paletteEntrySize)
	{
		byte[] bits = new byte[(width + 7) / 8 * height];
		int padding = 0;
		int bytesPerRow = (int)Math.Ceiling(width / 8d);
		int remainder = bytesPerRow % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (bytesPerRow + padding) * height;
		byte[] buffer = new byte[size];
		int read = 0;
		// Loops because Stream.Read may return fewer bytes than asked. A short stream leaves the
		// rest of the buffer zero.
		while (read < size)
		{
			int count = inputStream.Read(buffer, read, size - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		// Bottom-up files store the last row first, so output row r comes from buffer row
		// height-1-r. Padding is dropped while copying.
		if (isBottomUp)
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (bytesPerRow + padding), bits, row * bytesPerRow, bytesPerRow);
			}
		}
		else
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, row * (bytesPerRow + padding), bits, row * bytesPerRow, bytesPerRow);
			}
		}
		WriteIndexedImage(bits, 1, paletteEntrySize);
	}

	private void Read4BitImage(int paletteEntrySize)
	{
		// Two pixels per byte, so width 5 gives 3 data bytes plus 1 padding byte per row.
		byte[] bits = new byte[(width + 1) / 2 * height];
		int padding = 0;
		int bytesPerRow = (int)Math.Ceiling(width / 2d);
		int remainder = bytesPerRow % 4;
		if (remainder != 0)
		{
			padding = 4 - remainder;
		}
		int size = (bytesPerRow + padding) * height;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int count = inputStream.Read(buffer, read, size - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		if (isBottomUp)
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (bytesPerRow + padding), bits, row * bytesPerRow, bytesPerRow);
			}
		}
		else
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, row * (bytesPerRow + padding), bits, row * bytesPerRow, bytesPerRow);
			}
		}
		WriteIndexedImage(bits, 4, paletteEntrySize);
	}

	private void Read8BitImage(int paletteEntrySize)
	{
		byte[] bits = new byte[width * height];
		int padding = 0;
		// Padding is the gap to the next 32-bit boundary, in bytes. For example, width 5 is 40
		// bits, padded to 64, which gives 3 bytes and a stride of 8.
		int bitsPerRow = width * 8;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		int size = (width + padding) * height;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int count = inputStream.Read(buffer, read, size - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		if (isBottomUp)
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, size - (row + 1) * (width + padding), bits, row * width, width);
			}
		}
		else
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(buffer, row * (width + padding), bits, row * width, width);
			}
		}
		WriteIndexedImage(bits, 8, paletteEntrySize);
	}

	/// <summary>
	/// Fills rgb with top-down RGB triples from rows of blue-green-red triples. The caller
	/// allocates rgb as width * height * 3.
	/// </summary>
	private void Read24BitImage(byte[] rgb)
	{
		int padding = 0;
		int bitsPerRow = width * 24;
		if (bitsPerRow % 32 != 0)
		{
			padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
			padding = (int)Math.Ceiling(padding / 8d);
		}
		// Stride is width*3 rounded up to a multiple of 4. For example, width 5 gives 16 bytes per
		// row, matching padding 1.
		int size = (width * 3 + 3) / 4 * 4 * height;
		byte[] buffer = new byte[size];
		int read = 0;
		while (read < size)
		{
			int count = inputStream.Read(buffer, read, size - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		int target = 0;
		if (isBottomUp)
		{
			int last = width * height * 3 - 1;
			// Source starts at -padding so that adding padding before each row skips the previous
			// row's padding and lands on 0 for the first row.
			int source = -padding;
			for (int row = 0; row < height; row++)
			{
				// In bottom-up mode, the target begins at the start of output row height-1-row, so
				// rows are written from the bottom while reading forward.
				target = last - (row + 1) * width * 3 + 1;
				source += padding;
				for (int col = 0; col < width; col++)
				{
					rgb[target + 2] = buffer[source++];
					rgb[target + 1] = buffer[source++];
					rgb[target] = buffer[source++];
					target += 3;
				}
			}
		}
		else
		{
			int source = -padding;
			for (int row = 0; row < height; row++)
			{
				source += padding;
				for (int col = 0; col < width; col++)
				{
					rgb[target + 2] = buffer[source++];
					rgb[target + 1] = buffer[source++];
					rgb[target] = buffer[source++];
					target += 3;
				}
			}
		}
		WriteImage(3, 8, rgb);
	}

	/// <summary>
	/// Shifts the mask right until its lowest bit is set and returns what is left. For example,
	/// 31744 becomes 31 after ten shifts, and a zero mask stays 0.
	/// </summary>
	private int GetMaskValue(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = BitUtil.UnsignedShiftRight(mask, 1);
		}
		return mask;
	}

	/// <summary>
	/// Counts the trailing zero bits of mask, e.g. 10 for 31744, or 32 for a zero mask.
	/// </summary>
	private int GetMaskShift(int mask)
	{
		int shift = 0;
		for (; shift < 32; shift++)
		{
			if ((mask & 1) == 1)
			{
				break;
			}
			mask = BitUtil.UnsignedShiftRight(mask, 1);
		}
		return shift;
	}

	/// <summary>
	/// Reads each pixel as a 16-bit word or 32-bit double word, isolates each channel with its
	/// shift and mask, and scales it to 0 to 255.
	/// </summary>
	private void ReadBitfieldsImage(bool is32Bit)
	{
		int redMax = GetMaskValue(redMask);
		int redShift = GetMaskShift(redMask);
		int redRange = redMax + 1;
		int greenMax = GetMaskValue(greenMask);
		int greenShift = GetMaskShift(greenMask);
		int greenRange = greenMax + 1;
		int blueMax = GetMaskValue(blueMask);
		int blueShift = GetMaskShift(blueMask);
		int blueRange = blueMax + 1;
		byte[] rgb = new byte[width * height * 3];
		int padding = 0;
		// Only 16-bit rows need padding (2 bytes for odd widths), since 32-bit pixels already end
		// on a 4-byte boundary.
		if (!is32Bit)
		{
			int bitsPerRow = width * 16;
			if (bitsPerRow % 32 != 0)
			{
				padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
				padding = (int)Math.Ceiling(padding / 8d);
			}
		}
		int index = 0;
		int pixel;
		if (isBottomUp)
		{
			// Bottom-up rows are read in file order but written from the last output row upward,
			// so the result is top-down.
			for (int row = height - 1; row >= 0; row--)
			{
				index = width * 3 * row;
				for (int col = 0; col < width; col++)
				{
					if (!is32Bit)
					{
						pixel = ReadWord(inputStream);
					}
					else
					{
						pixel = (int)ReadDWord(inputStream);
					}
					// Scaling multiplies by 256 and divides by the channel range. For example, a
					// 5-bit value of 31 becomes 31*256/32 = 248.
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, redShift) & redMax) * 256 / redRange);
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, greenShift) & greenMax) * 256 / greenRange);
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int i = 0; i < padding; i++)
				{
					inputStream.ReadByte();
				}
			}
		}
		else
		{
			for (int row = 0; row < height; row++)
			{
				for (int col = 0; col < width; col++)
				{
					if (!is32Bit)
					{
						pixel = ReadWord(inputStream);
					}
					else
					{
						pixel = (int)ReadDWord(inputStream);
					}
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, redShift) & redMax) * 256 / redRange);
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, greenShift) & greenMax) * 256 / greenRange);
					rgb[index++] = (byte)((BitUtil.UnsignedShiftRight(pixel, blueShift) & blueMax) * 256 / blueRange);
				}
				for (int i = 0; i < padding; i++)
				{
					inputStream.ReadByte();
				}
			}
		}
		WriteImage(3, 8, rgb);
	}

	/// <summary>
	/// Decodes 8-bit run-length data into one index byte per pixel, flips it to top-down if needed,
	/// and writes it with 4-byte palette entries.
	/// </summary>
	private void ReadRle8Image()
	{
		// The data length is imageSize, or the bytes from the pixel offset to the end of the file
		// when imageSize is zero.
		long length = imageSize;
		if (length == 0)
		{
			length = fileSize - bitmapOffset;
		}
		byte[] data = ReadAvailable(length);
		byte[] pixels = DecodeRle(true, data);
		int size = width * height;
		if (isBottomUp)
		{
			byte[] flipped = new byte[pixels.Length];
			int bytesPerRow = width;
			for (int row = 0; row < height; row++)
			{
				Array.Copy(pixels, size - (row + 1) * bytesPerRow, flipped, row * bytesPerRow, bytesPerRow);
			}
			pixels = flipped;
		}
		WriteIndexedImage(pixels, 8, 4);
	}

	/// <summary>
	/// Decodes 4-bit run-length data to one nibble value per byte, flips rows if bottom-up, then
	/// packs two pixels per byte for 4-bit output.
	/// </summary>
	private void ReadRle4Image()
	{
		long length = imageSize;
		if (length == 0)
		{
			length = fileSize - bitmapOffset;
		}
		byte[] data = ReadAvailable(length);
		byte[] pixels = DecodeRle(false, data);
		if (isBottomUp)
		{
			byte[] decoded = pixels;
			pixels = new byte[width * height];
			int pos = 0;
			// Output row 0 takes decoded row height-1, reversing the row order.
			for (int row = height - 1; row >= 0; row--)
			{
				int source = row * width;
				int end = pos + width;
				while (pos != end)
				{
					pixels[pos++] = decoded[source++];
				}
			}
		}
		int bytesPerRow = (width + 1) / 2;
		byte[] bits = new byte[bytesPerRow * height];
		int index = 0;
		int offset = 0;
		for (int row = 0; row < height; row++)
		{
			for (int col = 0; col < width; col++)
			{
				// Even columns go in the high nibble and odd columns are ORed into the low nibble.
				// For example, pixels 3 and 5 become the byte 0x35.
				if ((col & 1) != 0)
				{
					bits[offset + col / 2] |= (byte)(pixels[index++] & 15);
				}
				else
				{
					bits[offset + col / 2] = (byte)(pixels[index++] << 4);
				}
			}
			offset += bytesPerRow;
		}
		WriteIndexedImage(bits, 4, 4);
	}

	/// <summary>
	/// Expands run-length data to one byte per pixel in file row order. A nonzero count repeats the
	/// next byte, while a zero count starts an escape: 0 ends the line, 1 ends the bitmap, 2 moves
	/// by a dx,dy pair, and larger values give a literal run.
	/// </summary>
	private byte[] DecodeRle(bool is8Bit, byte[] data)
	{
		byte[] pixels = new byte[width * height];
		// An exception raised while decoding is caught, and whatever has been decoded so far is
		// returned.
		try
		{
			int index = 0;
			int x = 0;
			int pos = 0;
			int y = 0;
			while (y < height && index < data.Length)
			{
				int count = data[index++] & 255;
				if (count != 0)
				{
					int value = data[index++] & 255;
					if (is8Bit)
					{
						for (int i = count; i != 0; i--)
						{
							pixels[pos++] = (byte)value;
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							// In 4-bit mode, a run alternates the high and low nibbles of the
							// value byte, starting with the high one.
							pixels[pos++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
						}
					}
					x += count;
				}
				else
				{
					count = data[index++] & 255;
					if (count == 1)
					{
						break;
					}
					switch (count)
					{
						case 0:
							x = 0;
							y++;
							pos = y * width;
							break;
						case 2:
							x += data[index++] & 255;
							y += data[index++] & 255;
							pos = y * width + x;
							break;
						default:
							if (is8Bit)
							{
								for (int i = count; i != 0; i--)
								{
									pixels[pos++] = (byte)(data[index++] & 255);
								}
							}
							else
							{
								int value = 0;
								for (int i = 0; i < count; i++)
								{
									if ((i & 1) == 0)
									{
										value = data[index++] & 255;
									}
									pixels[pos++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
								}
							}
							x += count;
							// Literal runs are padded to an even byte count. In 8-bit mode an odd
							// count skips one byte; in 4-bit mode, counts with count&3 of 1 or 2
							// use an odd number of bytes, e.g. 5 pixels use 3 bytes, so one byte
							// is skipped.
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
		}
		catch
		{
		}
		return pixels;
	}

	private int ReadUnsignedByte(Stream stream)
	{
		return stream.ReadByte() & 255;
	}

	private int ReadUnsignedShort(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		// Little-endian: the first byte is the low byte, e.g. bytes 0x34, 0x12 give 0x1234.
		return (b2 << 8 | b1) & 65535;
	}

	private int ReadWord(Stream stream)
	{
		return ReadUnsignedShort(stream);
	}

	private long ReadUnsignedInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		// The int result is widened and masked to 32 bits, so a set top bit gives a large positive
		// long rather than a negative one.
		long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
		return value & 4294967295L;
	}

	private int ReadInt(Stream stream)
	{
		int b1 = ReadUnsignedByte(stream);
		int b2 = ReadUnsignedByte(stream);
		int b3 = ReadUnsignedByte(stream);
		int b4 = ReadUnsignedByte(stream);
		// Same little-endian order as ReadUnsignedInt, but kept as a signed int, so a set top bit
		// gives a negative value. Init relies on this to detect top-down heights.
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
	/// Writes four name and size entries to the image stream, decodes the pixels, marks the stream
	/// as not to be compressed again and frees the input. Later calls return at once.
	/// </summary>
	internal override void Save()
	{
		int key = 15;
		if (isSaved)
		{
			return;
		}
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfName(PdfNamedAction.GetString("", key)));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(width));
		((PdfDictionary)Stream).SetProperty(PdfNamedAction.GetString("", key), new PdfNumber(height));
		ReadImageData();
		isSaved = true;
		Stream.SetCompressed(false);
		// Must come after ReadImageData, because it disposes the input stream and drops the
		// palette the readers use.
		ReleaseResources();
	}

	/// <summary>
	/// The flags argument is ignored; it behaves exactly like Save().
	/// </summary>
	internal override void Save(int flags)
	{
		Save();
	}

	/// <summary>
	/// Disposes and nulls the input stream and empties the property table, so the parsed header
	/// details are no longer kept after saving.
	/// </summary>
	private void ReleaseResources()
	{
		if (inputStream != null)
		{
			inputStream.Dispose();
			inputStream = null;
		}
		if (properties != null)
		{
			properties.Clear();
			properties = null;
		}
		if (palette != null)
		{
			palette = null;
		}
	}
}
