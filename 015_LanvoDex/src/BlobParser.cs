/*
 * Unpacks a version-3 container: after a one-byte version and three header values read with
 * ReadBigEndianInt24, it splits the rest of the data at two offsets into three segments. Each
 * segment goes through LzDecoder.Decompress, and the three results are handed to
 * FontTableCodec.RebuildTables in order.
 */
using System;
using System.IO;

internal class BlobParser
{
    /// <summary>
    /// Reads the three compressed blocks and rebuilds the tables from them.
    /// </summary>
    /// <param name="data">The packed data.</param>
    /// <returns>Returns the rebuilt data.</returns>
    public static byte[] ParseBlocks(byte[] data)
    {
        byte[] result;
        using (MemoryStream stream = new MemoryStream(data))
        {
            BigEndianReader3 reader = new BigEndianReader3(stream);
            short version = reader.ReadUInt8();
            if (version != 3)
            {
                throw new InvalidOperationException();
            }

            // This first header value is read only to move past it and is discarded.
            reader.ReadBigEndianInt24();
            int firstOffset = reader.ReadBigEndianInt24();
            int secondOffset = reader.ReadBigEndianInt24();
            // The offsets are absolute positions in data, so the first may not come after the
            // second, and the second must lie inside the array.
            if (firstOffset > secondOffset || secondOffset >= data.Length)
            {
                throw new InvalidOperationException();
            }

            // Each segment runs from the current position to the next offset. For example, the
            // header ends at 10; with offsets 40 and 90 in 150 bytes, the segments are 30, 50 and
            // 60 bytes long.
            byte[] first = LzDecoder.Decompress(reader.ReadBytes(firstOffset - (int)stream.Position));
            byte[] second = LzDecoder.Decompress(reader.ReadBytes(secondOffset - (int)stream.Position));
            byte[] third = LzDecoder.Decompress(reader.ReadBytes(data.Length - (int)stream.Position));
            result = FontTableCodec.RebuildTables(first, second, third);
        }

        return result;
    }
}
