/*
 * Packs a list of byte arrays into one contiguous buffer plus count + 1 offsets, and reads or
 * writes that layout: a count, then, for a non-empty table, an offset width, the offsets and the
 * data. Offsets are one-based, so offset i minus one is where item i starts. ComputeSize predicts
 * the written size from the item count and data length alone.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class PackedByteTable
{
    private int count;
    private byte[] data;
    private int[] offsets;

    private PackedByteTable
                ()
    {
    }

    public PackedByteTable(ArrayList items)
    {
        if (items.Count != 0)
        {
            using (MemoryStream stream = new MemoryStream
                        ())
            {
                count = items.Count;
                offsets = new int[count + 1];
                // Offsets start at 1, not 0, and every reader of the offsets subtracts one to get
                // a buffer position.
                offsets[0] = 1;

                for (int i = 0; i < count; i++)
                {
                    var item = (byte[])items[i];
                    stream.Write(item, 0, item.Length);
                    // Each entry is the stream position after the item plus one, so an item's
                    // length is the difference of neighbouring offsets. An empty byte array gives
                    // two equal offsets.
                    offsets[i + 1] = (int)stream.Position + 1;
                }

                data = stream.ToArray();
            }
        }
        else
        {
            // An empty list leaves an empty offset array rather than a single offset, the same
            // shape ReadFrom builds when the stored count is zero.
            data = new byte[0];
            offsets = new int[0];
            count = 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Size()
    {
        return ComputeSize(count, data.Length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int DataLength()
    {
        return data.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int[] Offsets()
    {
        return offsets;
    }

    public static PackedByteTable ReadFrom(ByteReader reader)
    {
        var table = new PackedByteTable();
        table.count = reader.afes();

        if (table.count == 0)
        {
            table.data = new byte[0];
            table.offsets = new int[0];
            return table;
        }

        short offsetSize = reader.afet();
        table.offsets = reader.afer(offsetSize, table.count + 1);
        // The data length is the last offset minus one, following the same one-based rule as the
        // constructor.
        table.data = reader.afer(table.offsets[table.count] - 1);
        return table;
    }

    public void WriteTo(ByteWriter writer)
    {
        // The count is cast to ushort, so a count above 65535 wraps in the written form.
        writer.afem((ushort)count);

        if (count == 0)
        {
            return;
        }

        // The offset width is recomputed from the data length rather than stored, so it always
        // agrees with ComputeSize.
        var offsetSize = GetOffsetSize(data.Length);
        writer.afen(offsetSize);
        writer.afem(offsets, offsetSize);
        writer.afem(data);
    }

    public static int ComputeSize(int itemCount, int dataLength)
    {
        if (itemCount == 0)
        {
            return 2;
        }

        int offsetSize = GetOffsetSize(dataLength);
        // The size is the count, the width byte, count + 1 offsets and the data. For example, two
        // items totalling 300 bytes need 2-byte offsets and give 3 + 2 * 3 + 300 = 309.
        return 3 + offsetSize * (itemCount + 1) + dataLength;
    }

    private static short GetOffsetSize(int dataLength)
    {
        // Because offsets are one-based, the largest offset is the data length plus one. So 255
        // data bytes give 256, which already needs two bytes.
        int largest = dataLength + 1;

        if (largest < 256)
        {
            return 1;
        }

        if (largest < 65536)
        {
            return 2;
        }

        if (largest < 16777216)
        {
            return 3;
        }

        return 4;
    }

    public byte[] GetBytes(int index)
    {
        if (index < 0 || index >= count)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b(
                        "\\`\x80ze\x8f|zh", 7));
        }

        int start = offsets[index] - 1;
        int length = offsets[index + 1] - offsets[index];
        byte[] result = new byte[length];

        for (int i = 0; i < length; i++)
        {
            result[i] = data[start + i];
        }

        return result;
    }
}
