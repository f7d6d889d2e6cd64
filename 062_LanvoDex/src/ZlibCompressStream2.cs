using System;
using System.IO;

/// <summary>
/// The PNG file BitmapCanvas.ToMemoryStream reads back: its pixel data is already laid out as the zlib body of a
/// PNG (one uncompressed deflate block per row: block header, LEN/NLEN, the filter byte 0, then the row's pixels,
/// plus room for the checksum), so this stream wraps it in the signature, IHDR (bit depth 8, the colour type given:
/// 6 = RGBA), an optional PLTE, IDAT (zlib header, the blocks with the last one marked final, Adler-32) and IEND.
/// Built once in the constructor; read from position 0.
/// </summary>
internal class ZlibCompressStream2 : MemoryStream
{
    private const int BlockHeaderLength = 5;

    private static uint[] crcTable;

    public ZlibCompressStream2(byte[] rowBlocks, byte[] palette, int width, int height, int colorType)
    {
        byte[] signature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        Write(signature, 0, signature.Length);

        byte[] header = new byte[13];
        PutInt(header, 0, width);
        PutInt(header, 4, height);
        header[8] = 8;
        header[9] = (byte)colorType;
        WriteChunk("IHDR", header);
        if (palette != null && palette.Length > 0)
        {
            WriteChunk("PLTE", palette);
        }

        WriteChunk("IDAT", BuildZlibData(rowBlocks, height));
        WriteChunk("IEND", new byte[0]);
        Position = 0L;
    }

    private static byte[] BuildZlibData(byte[] rowBlocks, int height)
    {
        int rowLength = height > 0 ? (rowBlocks.Length - 4) / height : 0;
        int blocksLength = rowLength * height;
        MemoryStream data = new MemoryStream(blocksLength + 11);
        data.WriteByte(0x78);
        data.WriteByte(0x01);
        uint a = 1, b = 0;
        if (height > 0)
        {
            byte[] blocks = new byte[blocksLength];
            Buffer.BlockCopy(rowBlocks, 0, blocks, 0, blocksLength);
            blocks[(height - 1) * rowLength] = 1;
            data.Write(blocks, 0, blocks.Length);
            for (int row = 0; row < height; row++)
            {
                for (int i = row * rowLength + BlockHeaderLength; i < (row + 1) * rowLength; i++)
                {
                    a = (a + blocks[i]) % 65521;
                    b = (b + a) % 65521;
                }
            }
        }
        else
        {
            data.Write(new byte[] { 1, 0, 0, 0xFF, 0xFF }, 0, 5);
        }
        byte[] checksum = new byte[4];
        PutInt(checksum, 0, (int)((b << 16) | a));
        data.Write(checksum, 0, 4);
        return data.ToArray();
    }

    private void WriteChunk(string type, byte[] body)
    {
        byte[] length = new byte[4];
        PutInt(length, 0, body.Length);
        Write(length, 0, 4);
        byte[] typeBytes = new byte[] { (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
        Write(typeBytes, 0, 4);
        Write(body, 0, body.Length);
        uint crc = UpdateCrc(0xFFFFFFFFu, typeBytes);
        crc = UpdateCrc(crc, body) ^ 0xFFFFFFFFu;
        byte[] crcBytes = new byte[4];
        PutInt(crcBytes, 0, (int)crc);
        Write(crcBytes, 0, 4);
    }

    private static uint UpdateCrc(uint crc, byte[] bytes)
    {
        if (crcTable == null)
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            crcTable = table;
        }
        for (int i = 0; i < bytes.Length; i++)
        {
            crc = crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
        }
        return crc;
    }

    private static void PutInt(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }
}
