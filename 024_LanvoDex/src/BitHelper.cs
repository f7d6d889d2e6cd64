/// <summary>
/// Reads fixed-width integers and four-character tags from a stream, and compresses or decompresses
/// byte arrays through the deflate stream classes. The integer readers take one byte per ReadByte
/// call and combine them by shifting, high byte first or low byte first depending on the method.
/// Decompress first runs Inflate in strict mode, which returns null when decoding throws. It then
/// falls back to a lenient pass that returns whatever was decoded before the error.
/// </summary>
internal class BitHelper
{
    public static int ReadUInt16BigEndian(System.IO.Stream stream)
    {
        // High byte first: bytes 0x12, 0x34 give 0x1234 = 4660.
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadUInt16LittleEndian(System.IO.Stream stream)
    {
        // Low byte first: bytes 0x12, 0x34 give 0x3412 = 13330.
        return stream.ReadByte() + (stream.ReadByte() << 8);
    }

    public static int ReadInt32BigEndian(System.IO.Stream stream)
    {
        // The shift by 24 is done in int arithmetic, so a first byte of 0x80 or more makes the
        // result negative, e.g. 0xFF 0x00 0x00 0x00 gives -16777216.
        return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static long ReadUInt32BigEndian(System.IO.Stream stream)
    {
        // Casting the first byte to long before shifting keeps the result non-negative: 0xFF 0x00
        // 0x00 0x00 gives 4278190080.
        return ((long)stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadInt16BigEndian(System.IO.Stream stream)
    {
        // Computed exactly like ReadUInt16BigEndian, so 0xFF 0xFF gives 65535 rather than a
        // sign-extended -1.
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadWordBigEndian(System.IO.Stream stream)
    {
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static string ReadTag(System.IO.Stream stream)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int index = 0; index < 4; index++)
        {
            // Each byte becomes one char of the same numeric value, with no text decoding.
            stringBuilder.Append((char)stream.ReadByte());
        }
        return stringBuilder.ToString();
    }

    public static void SkipBytes(System.IO.Stream stream, int count)
    {
        // Moves Position without reading, so the stream must support seeking.
        stream.Position += count;
    }

    private static void ReadFully(System.IO.Stream stream, byte[] buffer, int offset, int count)
    {
        // Read may return fewer bytes than requested, so this loops until count bytes are filled.
        // A return of 0 means the stream ended early and raises IOException.
        while (count > 0)
        {
            int num = stream.Read(buffer, offset, count);
            if (num <= 0)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 19));
            }
            count -= num;
            offset += num;
        }
    }

    public static int LogicalShiftRight(int value, int shift)
    {
        // A shift below 1 returns the value unchanged. Otherwise the uint cast fills from the left
        // with zeros: -8 shifted by 1 gives 2147483644.
        if (shift < 1)
        {
            return value;
        }
        return (int)((uint)value >> shift);
    }

    public static byte[] Compress(byte[] data)
    {
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            byte[] result;
            DeflateOutputStream vx = new DeflateOutputStream(memoryStream, 9);
            vx.Write(data, 0, data.Length);
            // Finish writes out the remaining compressed data so that ToArray sees the complete
            // output.
            vx.Finish();
            result = memoryStream.ToArray();
            return result;
        }
    }

    public static byte[] Decompress(byte[] data)
    {
        // The lenient pass runs only when the strict pass returned null.
        return BitHelper.Inflate(data, true) ?? BitHelper.Inflate(data, false);
    }

    public static byte[] Inflate(byte[] data, bool strict)
    {
        byte[] result = null;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data))
        {
            using (InflateStream vx = new InflateStream(memoryStream))
            {
                using (System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream())
                {
                    int num;
                    // Lenient mode reads one byte at a time, so when a read throws, memoryStream2
                    // already holds every byte decoded before the failure.
                    byte[] buffer = new byte[strict ? 4092 : 1];
                    try
                    {
                        while ((num = vx.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            memoryStream2.Write(buffer, 0, num);
                        }
                        vx.Close();
                        memoryStream2.Close();
                        // MemoryStream.ToArray still works after Close, so the output can be taken
                        // after both streams are closed.
                        result = memoryStream2.ToArray();
                    }
                    catch
                    {
                        if (strict)
                        {
                            result = null;
                        }
                        else
                        {
                            // In lenient mode the partial output is returned, possibly empty.
                            result = memoryStream2.ToArray();
                        }
                    }
                }
            }
        }
        return result;
    }
}
