/*
 * Buffers decoded scanlines as BMP rows and, on Finish, writes a complete Windows or OS/2 BMP
 * file. The constructor chooses an 8-bit paletted or 24-bit layout, pads each row to a multiple of
 * four bytes and allocates a buffer for all rows. Each WriteScanline copies the row in iez into
 * the next buffer row, reversing the color byte order or copying index bytes unchanged. Finish
 * writes the header and colormap, then the buffered rows from last to first, since a BMP with
 * positive height stores its bottom row first.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

namespace LanvoDex.General.Render.Decode.Jpeg.External
{
	internal class BmpImageWriter : ImageWriterBase
	{
		private JpegDecoder decoder;
		private bool isPaletted;
		private bool isOs2;
		private ScanlineBuffer<byte> imageBuffer;
		private int dataWidth;
		private int rowWidth;
		private int padding;
		/// <summary>
		/// Next buffer row to fill; both row writers advance it and do not use their row argument.
		/// </summary>
		private int currentRow;
		public BmpImageWriter(JpegDecoder jpegDecoder, bool writeOs2)
		{
			decoder = jpegDecoder;
			isOs2 = writeOs2;
			if (jpegDecoder.ᜑ() == J_COLOR_SPACE.JCS_GRAYSCALE)
			{
				isPaletted = true;
			}
			else if (jpegDecoder.ᜑ() == J_COLOR_SPACE.JCS_RGB)
			{
				if (jpegDecoder.ᜩ())
				{
					isPaletted = true;
				}
				else
				{
					isPaletted = false;
				}
			}
			else
			{
				jpegDecoder.ᜀ(1005);
			}
			jpegDecoder.gbu();

			rowWidth = jpegDecoder.gbg() * jpegDecoder.gbj();
			dataWidth = rowWidth;
			// Rounds up to a multiple of four bytes, as BMP rows require: 30 data bytes become 32,
			// with a padding of 2.
			while ((rowWidth & 3) != 0)
			{
				rowWidth++;
			}
			padding = rowWidth - dataWidth;
			imageBuffer = JpegErrorHandler.ᜃ(rowWidth, jpegDecoder.gbh());
			imageBuffer.ᜀ((JpegErrorHandler)jpegDecoder);
			currentRow = 0;
			if (jpegDecoder.fyj() != null)
			{
				JpegComponent progress = jpegDecoder.fyj() as JpegComponent;
				if (progress != null)
				{
					progress.ᜁ++;
				}
			}
			iez = JpegErrorHandler.ᜁ(rowWidth, 1);
			base.ᜂ = 1;
		}
		public override void Start()
		{
		}
		public override void WriteScanline(int row)
		{
			if (isPaletted)
			{
				this.WritePalettedRow(row);
			}
			else
			{
				WriteColorRow(row);
			}
		}

		public override void Finish()
		{
			// The header and colormap must come before the pixel data, so they are written first.
			if (isOs2)
			{
				WriteOs2Header();
			}
			else
			{
				WriteWindowsHeader();
			}
			JpegComponent progress = decoder.fyj() as JpegComponent;
			int row = decoder.gbh();
			// With gbh() of 3 this writes buffer rows 2, 1 and 0, each rowWidth bytes long
			// including its zero padding.
			while (row > 0)
			{
				if (progress != null)
				{
					progress.ᜀ(decoder.gbh() - row);
					progress.ᜁ(decoder.gbh());
					progress.ᜀ();
				}
				byte[][] rows = imageBuffer.ᜀ(row - 1, 1);
				int index = 0;
				for (int count = rowWidth; count > 0; count--)
				{
					iey.WriteByte(rows[0][index]);
					index++;
				}
				row--;
			}
			if (progress != null)
			{
				progress.ᜀ++;
			}
			iey.Flush();
		}
		private void WriteColorRow(int row)
		{
			byte[][] target = imageBuffer.ᜀ(currentRow, 1);
			currentRow++;
			int sourceIndex = 0;
			int targetIndex = 0;
			int remaining = decoder.gbg();
			// Source bytes 0, 1 and 2 of each pixel land at 2, 1 and 0, giving the blue-green-red
			// order of 24-bit BMP pixels.
			while (remaining > 0)
			{
				target[0][targetIndex + 2] = iez[0][sourceIndex];
				sourceIndex++;
				target[0][targetIndex + 1] = iez[0][sourceIndex];
				sourceIndex++;
				target[0][targetIndex] = iez[0][sourceIndex];
				sourceIndex++;
				targetIndex += 3;
				remaining--;
			}
			int pad = padding;
			// Decrementing before the check writes exactly padding zero bytes, and none when
			// padding is 0.
			while (true)
			{
				pad--;
				if (pad < 0)
				{
					break;
				}
				target[0][targetIndex] = 0;
				targetIndex++;
			}
		}
		private void WritePalettedRow(int row)
		{
			byte[][] target = imageBuffer.ᜀ(currentRow, 1);
			currentRow++;
			int index = 0;
			int remaining = decoder.gbg();
			while (remaining > 0)
			{
				target[0][index] = iez[0][index];
				index++;
				remaining--;
			}
			int pad = padding;
			while (true)
			{
				pad--;
				if (pad < 0)
				{
					break;
				}
				target[0][index] = 0;
				index++;
			}
		}
		private void WriteWindowsHeader()
		{
			int bitsPerPixel;
			int colormapSize;
			// Colormapped RGB and grayscale use 8 bits with a 256-entry palette, while plain RGB
			// uses 24 bits and no palette.
			if (decoder.ᜑ() == J_COLOR_SPACE.JCS_RGB)
			{
				if (decoder.ᜩ())
				{
					bitsPerPixel = 8;
					colormapSize = 256;
				}
				else
				{
					bitsPerPixel = 24;
					colormapSize = 0;
				}
			}
			else
			{
				bitsPerPixel = 8;
				colormapSize = 256;
			}
			// The 14-byte file header and 40-byte info header come first, then four bytes per
			// palette entry, so 256 entries put the pixels at 1078.
			int dataOffset = 54 + colormapSize * 4;
			int fileSize = dataOffset + rowWidth * decoder.gbh();
			byte[] fileHeader = new byte[14];
			byte[] infoHeader = new byte[40];
			fileHeader[0] = 66;
			fileHeader[1] = 77;
			PutInt32(fileHeader, 2, fileSize);
			PutInt32(fileHeader, 10, dataOffset);
			// The arrays start zeroed, so unset fields such as compression stay zero, as do the
			// high bytes of these 16-bit writes into 32-bit fields.
			PutInt16(infoHeader, 0, 40);
			PutInt32(infoHeader, 4, decoder.gbg());
			PutInt32(infoHeader, 8, decoder.gbh());
			PutInt16(infoHeader, 12, 1);
			PutInt16(infoHeader, 14, bitsPerPixel);
			// Resolution is stored per meter, so dots per centimeter are multiplied by 100; other
			// units leave these fields zero.
			if (decoder.gbm() == DensityUnit.DotsCm)
			{
				PutInt32(infoHeader, 24, decoder.ᜭ() * 100);
				PutInt32(infoHeader, 28, decoder.gbn() * 100);
			}
			PutInt16(infoHeader, 32, colormapSize);
            // A failed write is passed to the decoder with the exception message rather than
            // thrown from here.
            try
            {
              iey.Write(fileHeader, 0, 14);
            }
            catch (Exception ex)
            {
              decoder.ᜀ(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex.Message);
              ((JpegErrorHandler)decoder).ᜀ(J_MESSAGE_CODE.JERR_FILE_WRITE);

            }
            try
            {
              iey.Write(infoHeader, 0, 40);
            }
            catch (Exception ex)
            {
              decoder.ᜀ(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex.Message);
              ((JpegErrorHandler)decoder).ᜀ(J_MESSAGE_CODE.JERR_FILE_WRITE);

            }
			if (colormapSize > 0)
			{
				this.WriteColormap(colormapSize, 4);
			}
        }
		private void WriteOs2Header()
		{
			int bitsPerPixel;
			int colormapSize;
			if (decoder.ᜑ() == J_COLOR_SPACE.JCS_RGB)
			{
				if (decoder.ᜩ())
				{
					bitsPerPixel = 8;
					colormapSize = 256;
				}
				else
				{
					bitsPerPixel = 24;
					colormapSize = 0;
				}
			}
			else
			{
				bitsPerPixel = 8;
				colormapSize = 256;
			}
			// The 14-byte file header and 12-byte core header come first, and palette entries take
			// three bytes, so 256 entries put the pixels at 794.
			int dataOffset = 26 + colormapSize * 3;
			int fileSize = dataOffset + rowWidth * decoder.gbh();
			byte[] fileHeader = new byte[14];
			byte[] infoHeader = new byte[12];
			fileHeader[0] = 66;
			fileHeader[1] = 77;
			PutInt32(fileHeader, 2, fileSize);
			PutInt32(fileHeader, 10, dataOffset);
			PutInt16(infoHeader, 0, 12);
			// The core header holds width and height in 16 bits, and PutInt16 keeps only their low
			// 16 bits.
			PutInt16(infoHeader, 4, decoder.gbg());
			PutInt16(infoHeader, 6, decoder.gbh());
			PutInt16(infoHeader, 8, 1);
			PutInt16(infoHeader, 10, bitsPerPixel);
			try
			{
				iey.Write(fileHeader, 0, 14);
			}
            catch (Exception ex)
            {
              decoder.ᜀ(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex.Message);
              ((JpegErrorHandler)decoder).ᜀ(J_MESSAGE_CODE.JERR_FILE_WRITE);

            }
			try
			{
				iey.Write(infoHeader, 0, 12);
			}
			catch (Exception ex)
			{
				decoder.ᜀ(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex.Message);
				((JpegErrorHandler)decoder).ᜀ(J_MESSAGE_CODE.JERR_FILE_WRITE);
			}
			if (colormapSize > 0)
			{
				this.WriteColormap(colormapSize, 3);
			}
		}
		private void WriteColormap(int mapColors, int entrySize)
		{
			byte[][] colormap = decoder.ᜠ();
			int colorCount = decoder.gbl();
			int index = 0;
			if (colormap != null)
			{
				// Three arrays are written in the order 2, 1, 0 for blue-green-red; otherwise
				// array 0 is repeated three times as a gray entry.
				if (decoder.gbi() == 3)
				{
					for (index = 0; index < colorCount; index++)
					{
						iey.WriteByte(colormap[2][index]);
						iey.WriteByte(colormap[1][index]);
						iey.WriteByte(colormap[0][index]);
						if (entrySize == 4)
						{
							iey.WriteByte((byte)0);
						}
					}
				}
				else
				{
					for (index = 0; index < colorCount; index++)
					{
						iey.WriteByte(colormap[0][index]);
						iey.WriteByte(colormap[0][index]);
						iey.WriteByte(colormap[0][index]);
						if (entrySize == 4)
						{
							iey.WriteByte((byte)0);
						}
					}
				}
			}
			else
			{
				// Without a colormap a gray ramp is written, with entry n having all three bytes
				// equal to n.
				for (index = 0; index < 256; index++)
				{
					iey.WriteByte((byte)index);
					iey.WriteByte((byte)index);
					iey.WriteByte((byte)index);
					if (entrySize == 4)
					{
						iey.WriteByte((byte)0);
					}
				}
			}
			if (index > mapColors)
			{
				decoder.ᜀ(1026, index);
			}
			// Fills the palette up to mapColors with zero entries: 200 colors in a 256-entry map
			// add 56 of them.
			for (; index < mapColors; index++)
			{
				iey.WriteByte((byte)0);
				iey.WriteByte((byte)0);
				iey.WriteByte((byte)0);
				if (entrySize == 4)
				{
					iey.WriteByte((byte)0);
				}
			}
		}
		/// <summary>
		/// Little-endian, low byte first: PutInt32 with 1078 (0x436) stores 0x36, 0x04, 0, 0.
		/// </summary>
		private static void PutInt16(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value & 0xFF);
			buffer[offset + 1] = (byte)((value >> 8) & 0xFF);
		}

		private static void PutInt32(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value & 0xFF);
			buffer[offset + 1] = (byte)((value >> 8) & 0xFF);
			buffer[offset + 2] = (byte)((value >> 16) & 0xFF);
			buffer[offset + 3] = (byte)((value >> 24) & 0xFF);
		}
	}
}
