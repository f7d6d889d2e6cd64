/*
 * Expands a compressed byte array: the public entry reads a run-length flag and an output length
 * from the header, decodes the body, then undoes run-length encoding if the flag was set. The body
 * loop takes symbols from the literal tree of a HuffmanTables built for that length. Values below
 * 256 are literal bytes, three special codes copy one byte from 2, 4 or 6 back, and any other
 * value becomes a copy length and distance read through the other two trees. Copies read back into
 * the output written so far and, before its start, into the tables' preset byte table.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class LzDecompressor
{
    public static byte[] Decompress(byte[] packed)
    {
        // Only Version0 is passed, so the run-length flag is always read ahead of the length.
        return LzDecompressor.Decompress(packed, LzCompVersion.Version0);
    }

    private static byte[] Decompress(byte[] packed, LzCompVersion version)
    {
        if (packed == null || packed.Length == 0)
        {
            throw new ArgumentNullException("packed");
        }
        using (MemoryStream memoryStream = new MemoryStream(packed))
        {
            BitReader2 reader = new BitReader2(memoryStream, true);
            bool runLengthEncoded = false;
            if (version == LzCompVersion.Version0)
            {
                runLengthEncoded = reader.afsz();
            }
            int length = (int)reader.afta(24);
            byte[] data = LzDecompressor.Decompress(reader, length);
            if (runLengthEncoded)
            {
                return RleDecompressor.DecodeRle(data);
            }
            return data;
        }
    }

    private static byte[] Decompress(BitReader2 reader, int length)
    {
        // Zero length returns ArrayHelper.aftc without building any tables.
        if (length == 0)
        {
            return ArrayHelper.aftc;
        }
        using (MemoryStream output = new MemoryStream(length))
        {
            HuffmanTables tables = new HuffmanTables(length);
            while (output.Position < length)
            {
                int symbol = tables.LiteralTree().ujg(reader);
                if (symbol < 256)
                {
                    output.WriteByte((byte)symbol);
                }
                else if (symbol == tables.FirstDistanceCode())
                {
                    byte value = LzDecompressor.CopyByte(tables, output, 2);
                    output.WriteByte(value);
                }
                else if (symbol == tables.SecondDistanceCode())
                {
                    byte value = LzDecompressor.CopyByte(tables, output, 4);
                    output.WriteByte(value);
                }
                else if (symbol == tables.ThirdDistanceCode())
                {
                    byte value = LzDecompressor.CopyByte(tables, output, 6);
                    output.WriteByte(value);
                }
                else
                {
                    int count = LzDecompressor.ReadCopyLength(tables, reader, symbol);
                    int distance = LzDecompressor.ReadCopyDistance(tables, reader, symbol);
                    // Distances of 512 or more copy one extra byte.
                    if (distance >= 512)
                    {
                        count++;
                    }
                    // The start offset is distance + count - 1, so distance measures back to the
                    // last copied byte; distance 11 with count 5 starts 15 bytes back.
                    byte[] bytes = LzDecompressor.CopyFromHistory(tables, output, distance + count - 1, count);
                    output.Write(bytes, 0, bytes.Length);
                }
            }
            return output.ToArray();
        }
    }

    private static byte CopyByte(HuffmanTables tables, Stream output, int distance)
    {
        byte[] bytes = LzDecompressor.CopyFromHistory(tables, output, distance, 1);
        return bytes[0];
    }

    private static byte[] CopyFromHistory(HuffmanTables tables, Stream output, int distance, int count)
    {
        int tableLength = tables.Table().Length;
        // Rejects a start further back than the preset table reaches.
        if (output.Position - distance < -tableLength)
        {
            throw new InvalidOperationException();
        }
        // Count may not exceed distance, so a copy never includes bytes that this same copy is
        // still producing.
        if (count > distance)
        {
            throw new InvalidOperationException();
        }
        byte[] result = new byte[count];
        long start = output.Position - distance;
        // A negative start falls in the preset table: with start -3 and count 5, result[0..2] come
        // from the last three table bytes.
        if (start < 0L)
        {
            long tableStart = tableLength + start;
            long tableCount = Math.Min(tableLength - tableStart, (long)count);
            Array.Copy(tables.Table(), tableStart, result, 0L, tableCount);
        }
        // The rest, from stream position 0 on, is read from the output and placed after the table
        // bytes; in the example above, two bytes land in result[3..4].
        if (start + count > 0L)
        {
            long streamStart = Math.Max(0L, start);
            int streamCount = (int)(start + count - streamStart);
            byte[] bytes = LzDecompressor.ReadAt(output, streamStart, streamCount);
            Array.Copy(bytes, 0, result, count - streamCount, streamCount);
        }
        return result;
    }

    /// <summary>
    /// Restoring the old position keeps the next write appending at the end of the output.
    /// </summary>
    private static byte[] ReadAt(Stream stream, long position, int count)
    {
        long oldPosition = stream.Position;
        byte[] buffer = new byte[count];
        stream.Position = position;
        stream.Read(buffer, 0, count);
        stream.Position = oldPosition;
        return buffer;
    }

    /// <summary>
    /// The length grows two bits at a time from the low bits of each code, continuing with codes
    /// from DistanceTree while the 4 bit is set; codes 6 then 1 give ((2 &lt;&lt; 2) + 1) + 2 = 11.
    /// </summary>
    private static int ReadCopyLength(HuffmanTables tables, BitReader2 reader, int symbol)
    {
        int code = (symbol - 256) % 8;
        int result = 0;
        while (true)
        {
            result <<= 2;
            result += code & 3;
            if ((code & 4) == 0)
            {
                break;
            }
            code = tables.DistanceTree().ujg(reader);
        }
        result += 2;
        return result;
    }

    /// <summary>
    /// Reads (symbol - 256) / 8 + 1 values from LengthTree, shifting the total left three bits
    /// before adding each, then adds one; symbol 267 with values 1 and 2 gives 8 + 2 + 1 = 11.
    /// </summary>
    private static int ReadCopyDistance(HuffmanTables tables, BitReader2 reader, int symbol)
    {
        int chunks = (symbol - 256) / 8 + 1;
        int result = 0;
        for (int i = 0; i < chunks; i++)
        {
            int value = tables.LengthTree().ujg(reader);
            result <<= 3;
            result += value;
        }
        result++;
        return result;
    }
}
