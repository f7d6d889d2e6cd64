/*
 * Copies a variable-length block from a SourceReader to a TargetWriter unchanged. ReadFrom saves
 * the stream position, lets GetLength read a layout marker (and, for ranged layouts, the range
 * entries) to measure the block, rewinds, and then reads that many bytes, which WriteTo writes out
 * as they are.
 */
using System;

internal class EncodedBlock
{
    private byte[] data;

    private EncodedBlock()
    {
    }

    public int GetLength()
    {
        return data.Length;
    }

    public static EncodedBlock ReadFrom(SourceReader reader, int count)
    {
        EncodedBlock block = new EncodedBlock();
        long position = reader.aelo().Position;
        int num = EncodedBlock.GetLength(reader, count);
        // Measuring moved the stream past the marker and ranges, so without this rewind the read
        // would start too late.
        reader.aelo().Position = position;
        block.data = reader.aelp(num);
        return block;
    }

    private static int GetLength(SourceReader reader, int count)
    {
        int glength;
        switch (reader.aelq())
        {
            case 0:
                glength = GetGLength(count);
                break;
            case 1:
                glength = GetGLength(reader, count, true);
                break;
            case 2:
                glength = GetGLength(reader, count, false);
                break;
            default:
                throw new InvalidOperationException("Invalid CFF DICT glength-structure marker.");
        }
        return glength;
    }

    private static int GetGLength(int count)
    {
        // Fixed layout: for count 5 this gives 1 + 2*4 = 9.
        return 1 + 2 * (count - 1);
    }

    private static int GetGLength(SourceReader reader, int count, bool shortRanges)
    {
        int num = 1;
        int i = 0;
        // i adds each range's second value plus one, so ranges are read until they cover count -
        // 1; e.g. count 10 with one short range whose second value is 8 stops at i = 9 with num =
        // 4.
        while (i < count - 1)
        {
            // Only the stream position matters here, so the first field of each range is read and
            // its value is dropped.
            reader.aelr();
            int num2 = shortRanges ? reader.aelq() : reader.aelr();
            i += num2 + 1;
            num += 2 + (shortRanges ? 1 : 2);
        }
        return num;
    }

    public void WriteTo(TargetWriter writer)
    {
        writer.aelk(data);
    }
}
