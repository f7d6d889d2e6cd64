/*
 * Decodes and encodes runs of 16-bit values, each run introduced by a marker. ReadIntArray reads
 * markers with qir and adds each run's values to an IntListBuilder. When it meets a marker outside
 * the known ranges, it moves the stream back one position and returns builder.aeab.
 * WriteShortArray emits only the 0x41 explicit-count form.
 */
using System;

class IntArrayCodec
{
    private const short ByteRunMarker = 0x40;
    private const short ShortRunMarker = 0x41;

    private const short ByteRunFirst = 0xb0;
    private const short ByteRunLast = 0xb7;

    private const short ShortRunFirst = 0xb8;
    private const short ShortRunLast = 0xbf;

    internal static int[] ReadIntArray(BinaryReaderSource reader)
    {
        var builder = new IntListBuilder();

        while (true)
        {
            short marker = reader.qir();
            bool isShortRun;
            int count;

            // 0x40 and 0x41 are followed by an explicit count. Values in 0x40 runs are read with
            // qir, and values in 0x41 runs with qin.
            if (marker == ByteRunMarker)
            {
                isShortRun = false;
                count = reader.qir();
            }
            else if (marker == ShortRunMarker)
            {
                isShortRun = true;
                count = reader.qir();
            }
            else if (marker >= ByteRunFirst && marker <= ByteRunLast)
            {
                isShortRun = false;
                // Compact markers hold the count in the marker itself: 0xb0 gives 1 value, 0xb3
                // gives 4 and 0xb7 gives 8, and 0xb8 to 0xbf likewise give 1 to 8.
                count = marker - ByteRunFirst + 1;
            }
            else if (marker >= ShortRunFirst && marker <= ShortRunLast)
            {
                isShortRun = true;
                count = marker - ShortRunFirst + 1;
            }
            else
            {
                // An unrecognized marker ends the array, and the rewind leaves it unread for the
                // next reader.
                reader.qik().Position -= 1L;
                return builder.aeab();
            }

            for (int i = 0; i < count; i++)
            {
                short value;
                if (isShortRun)
                {
                    value = reader.qin();
                }
                else
                {
                    value = reader.qir();
                }
                builder.adzv(value);
            }
        }
    }

    public static void WriteShortArray(ByteWriter writer, short[] values)
    {
        int index = 0;
        // An empty array writes no header at all.
        while (index < values.Length)
        {
            // The count is capped at 255 to fit the single count byte, so 600 values become runs
            // of 255, 255 and 90.
            int count = Math.Min(0xff, values.Length - index);
            WriteShortRunHeader(writer, count);
            for (int i = 0; i < count; i++)
            {
                writer.qii(values[index++]);
            }
        }
    }

    private static void WriteShortRunHeader(ByteWriter writer, int count)
    {
        writer.qif(0x41);
        writer.qif((byte)count);
    }
}
