using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Writes decoded PDF image samples as a PNG file, for the image decoders to hand to Image.FromStream (062
/// ImageDecoder.LoadImage, 024 ImageDecoder2; 015 PdfImageDecoder names the arguments): WriteHeader(width, height,
/// bits per component, PNG colour type), then the optional ICC profile (iCCP) and palette (PLTE, RGB triples),
/// WriteCompressData(samples, bytes per row) (each row gets filter byte 0, the whole is zlib-compressed into IDAT),
/// WriteEnd (IEND). The PNG signature is written on construction.
/// </summary>
internal class PngWriter
{
    private static uint[] crcTable;

    private readonly Stream output;

    public PngWriter(Stream stream)
    {
        output = stream;
        byte[] signature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        output.Write(signature, 0, signature.Length);
    }

    public void WriteHeader(int width, int height, int bitsPerComponent, int colorType)
    {
        byte[] header = new byte[13];
        PutInt(header, 0, width);
        PutInt(header, 4, height);
        header[8] = (byte)bitsPerComponent;
        header[9] = (byte)colorType;
        WriteChunk("IHDR", header);
    }

    public void WriteIccProfile(byte[] profile)
    {
        MemoryStream body = new MemoryStream();
        // Profile name "ICC", the null separator, compression method 0, then the zlib-compressed profile.
        body.Write(new byte[] { 0x49, 0x43, 0x43, 0, 0 }, 0, 5);
        byte[] compressed = Compress(profile);
        body.Write(compressed, 0, compressed.Length);
        WriteChunk("iCCP", body.ToArray());
    }

    public void WritePalette(byte[] palette)
    {
        WriteChunk("PLTE", palette);
    }

    public void WriteCompressData(byte[] samples, int rowLength)
    {
        int rows = rowLength > 0 ? samples.Length / rowLength : 0;
        byte[] scanlines = new byte[rows * (rowLength + 1)];
        for (int row = 0; row < rows; row++)
        {
            Buffer.BlockCopy(samples, row * rowLength, scanlines, row * (rowLength + 1) + 1, rowLength);
        }
        WriteChunk("IDAT", Compress(scanlines));
    }

    public void WriteEnd()
    {
        WriteChunk("IEND", new byte[0]);
        output.Flush();
    }

    private static byte[] Compress(byte[] data)
    {
        MemoryStream result = new MemoryStream();
        result.WriteByte(0x78);
        result.WriteByte(0x9C);
        using (DeflateStream deflate = new DeflateStream(result, CompressionMode.Compress, true))
        {
            deflate.Write(data, 0, data.Length);
        }
        uint a = 1, b = 0;
        for (int i = 0; i < data.Length; i++)
        {
            a = (a + data[i]) % 65521;
            b = (b + a) % 65521;
        }
        byte[] checksum = new byte[4];
        PutInt(checksum, 0, (int)((b << 16) | a));
        result.Write(checksum, 0, 4);
        return result.ToArray();
    }

    private void WriteChunk(string type, byte[] body)
    {
        byte[] length = new byte[4];
        PutInt(length, 0, body.Length);
        output.Write(length, 0, 4);
        byte[] typeBytes = new byte[] { (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
        output.Write(typeBytes, 0, 4);
        output.Write(body, 0, body.Length);
        uint crc = UpdateCrc(0xFFFFFFFFu, typeBytes);
        crc = UpdateCrc(crc, body) ^ 0xFFFFFFFFu;
        byte[] crcBytes = new byte[4];
        PutInt(crcBytes, 0, (int)crc);
        output.Write(crcBytes, 0, 4);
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
