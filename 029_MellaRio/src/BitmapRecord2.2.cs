/*
 * Turns encoded image bytes into a 20-byte header followed by 24-bit pixel rows, stored bottom row
 * first, each row in B, G, R order and padded to a multiple of four bytes. Small images go into
 * one data array; large ones keep only the header in data and split the pixels into a chunk list.
 * LoadBitmap must run before WriteTo, which checks whether the chunk list was created to choose
 * between the single and the chunked layout.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

internal class BitmapRecord2 : PacketBase
{
    private ArrayList chunks;
    internal BitmapRecord2()
    {
        Tag(233);
    }
    /// <summary>
    /// Fills fixed header bytes 0, 2, 8, 16 and 18, then writes size at bytes 4-7, width at 12-13
    /// and height at 14-15, using BitConverter's machine byte order.
    /// </summary>
    internal static byte[] BuildHeader(int size,
        ushort width, ushort height)
    {
        byte[] header = new byte[20];
        header[0] = 9;
        header[2] = 1;
        Array.Copy(BitConverter.GetBytes(size), 0, header, 4, 4);
        int offset = 8;
        header[offset] = 12;
        offset += 4;
        Array.Copy(BitConverter.GetBytes(width), 0, header, offset, 2);
        Array.Copy(BitConverter.GetBytes(height), 0, header, offset + 2, 2);
        offset += 4;
        header[offset] = 1;
        header[offset + 2] = 24;
        offset += 4;
        return header;
    }
    internal void LoadBitmap(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        Image image = Image.FromStream(stream);
        Bitmap bitmap = new Bitmap(image);
        image.Dispose();
        ushort width = (ushort)bitmap.Width, height = (ushort)bitmap.Height;
        // Rows are padded to four bytes: width 5 gives 15 bytes, 15 % 4 = 3, padding 1, so rowSize
        // is 16.
        int rowSize = width * 3;
        int padding = rowSize % 4;
        if (padding != 0)
        {
            padding = 4 - padding;
            rowSize += padding;
        }
        // Counts the pixel bytes plus 12; with width 5 and height 2 this is 16 * 2 + 12 = 44.
        int remaining = rowSize * height + 12;
        int chunkLimit = 8212;
        int offset = 20;
        bool continued = remaining >= chunkLimit;
        byte[] chunk = null;
        if (continued)
        {
            // Chunked path: data holds only the header, the first chunk takes 8200 bytes, and
            // remaining then counts pixel bytes only.
            data = BuildHeader(remaining, width, height);
            Size(20);
            chunks = new ArrayList();
            chunk = new byte[chunkLimit - 12];
            remaining -= 12;
            offset = 0;
        }
        else
        {
            // Single path: 20 header bytes plus the pixel bytes, since remaining already includes
            // 12 and 12 + 8 = 20.
            data = new byte[remaining + 8];
            Size((short)data.Length);
            Array.Copy(BuildHeader(remaining, width, height), 0, data, 0, 20);
        }
        // Rows are emitted bottom to top.
        for (int row = height - 1; row >= 0; row--)
        {
            byte[] line = new byte[rowSize];
            int position = 0;
            for (int column = 0; column < width; column++)
            {
                Color pixel = bitmap.GetPixel(column, row);
                // Pixels whose ARGB value is zero are written as white.
                if (pixel.ToArgb() == 0)
                {
                    pixel = Color.White;
                }
                line[position++] = pixel.B;
                line[position++] = pixel.G;
                line[position++] = pixel.R;
            }
            if (!continued)
            {
                Array.Copy(line, 0, data, offset, rowSize);
                offset += rowSize;
                continue;
            }
            foreach (byte value in line)
            {
                chunk[offset++] = value;
                if (offset == chunk.Length)
                {
                    chunks.Add(chunk);
                    remaining -= chunk.Length;
                    // Each later chunk holds the lesser of the pixels left and 8212 bytes.
                    chunk = new byte[remaining > chunkLimit ? chunkLimit : remaining];
                    offset = 0;
                }
            }
        }
        if (continued)
        {
            // Adds the partly filled last chunk, which the loop never adds itself.
            chunks.Add(chunk);
        }
        bitmap.Dispose();
    }
    internal override void WriteTo(BinaryStreamWriter writer)
    {
        if (chunks != null)
        {
            byte[] chunk;
            writer.Write(Tag());
            // The declared size covers the 20-byte header and the first chunk; each later chunk
            // goes out with its own 60 and length prefix.
            writer.Write((short)(Size() + ((byte[])chunks[0]).Length));
            writer.Write(data);
            chunk = (byte[])chunks[0];
            writer.Write(chunk);
            for (int index = 1; index < chunks.Count; index++)
            {
                writer.Write((short)60);
                chunk = (byte[])chunks[index];
                writer.Write((short)chunk.Length);
                writer.Write(chunk);
            }
        }
        else
        {
            writer.Write(Tag());
            writer.Write(Size());
            writer.Write(data);
        }
    }
}
