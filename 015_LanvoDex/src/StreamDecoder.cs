/*
 * Checks a version byte that must be 3, skips a 32-bit field, then reads two absolute offsets
 * splitting the remaining data into three compressed segments, which are decompressed and joined
 * in order by ArrayCombiner.
 */
using System;
using System.IO;

internal class StreamDecoder
{
    public static byte[] Decode(byte[] data)
    {
        byte[] result;
        using (MemoryStream stream = new MemoryStream(data))
        {
            DataReader reader = new DataReader(stream);
            short version = reader.ReadByte();
            if (version != 3)
            {
                throw new InvalidOperationException();
            }
            reader.ReadInt32();
            int firstOffset = reader.ReadInt32();
            int secondOffset = reader.ReadInt32();
            if (firstOffset > secondOffset || secondOffset >= data.Length)
            {
                throw new InvalidOperationException();
            }
            // The header takes 13 bytes, so offsets 20 and 50 in 80 bytes of data give segments of
            // 7, 30 and 30 bytes.
            byte[] first = LzDecompressor.Decompress(reader.ReadBytes(firstOffset - (int)stream.Position));
            byte[] second = LzDecompressor.Decompress(reader.ReadBytes(secondOffset - (int)stream.Position));
            byte[] third = LzDecompressor.Decompress(reader.ReadBytes(data.Length - (int)stream.Position));
            result = ArrayCombiner.Combine(first, second, third);
        }
        return result;
    }
}
