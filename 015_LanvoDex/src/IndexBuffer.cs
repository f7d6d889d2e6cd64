/*
 * Stores a counted list of byte strings as one concatenated data array plus a table of 1-based
 * offsets. The ArrayList constructor builds this table, and Read rebuilds and validates it from an
 * OffsetReader. Write emits the count, the offset width, the offsets and the data, and GetItem
 * slices one entry back out. An empty buffer writes only its count.
 */
using System;
using System.IO;
using System.Collections;

internal class IndexBuffer
{
    private int count;
    private byte[] data;
    private int[] offsets;

    private IndexBuffer()
    {
        
    }

    public IndexBuffer(ArrayList array)
    {
        if (array.Count == 0)
        {
            this.data = new byte[0];
            this.offsets = new int[0];
            this.count = 0;
            return;
        }

        using (MemoryStream vStream = new MemoryStream())
        {
            this.count = array.Count;
            this.offsets = new int[this.count + 1];
            // Offsets are 1-based. For items of lengths 3 and 2 the table is {1, 4, 6}, and the
            // last entry minus one is the data length.
            this.offsets[0] = 1;

            for (int vIndex = 0; vIndex < this.count; vIndex++)
            {
                byte[] vData = (byte[])array[vIndex];
                vStream.Write(vData, 0, vData.Length);
                this.offsets[vIndex + 1] = (int)vStream.Position + 1;
            }

            this.data = vStream.ToArray();
        }
    }

    public int Size
    {
        get
        {
            return GetEncodedSize(this.count, this.data.Length);
        }
    }

    public int DataLength
    {
        get
        {
            return this.data.Length;
        }
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    internal int[] Offsets
    {
        get
        {
            return this.offsets;
        }
    }

    public static IndexBuffer Read(OffsetReader vIn)
    {
        IndexBuffer vDestination = new IndexBuffer();
        vDestination.count = vIn.ReadUInt16();

        if (vDestination.count == 0)
        {
            vDestination.data = new byte[0];
            vDestination.offsets = new int[0];
            return vDestination;
        }

        // The stored offset width precedes the offsets. Count + 1 offsets are read so that the
        // last one bounds the data.
        short vShort = vIn.ReadInt16Value();
        vDestination.offsets = vIn.ReadIntArray(vShort, vDestination.count + 1);
        // Validation runs before the final offset sizes the data read. It rejects a first offset
        // below 1 and any decreasing step.
        ValidateOffsets(vDestination.offsets, vDestination.count);
        vDestination.data = vIn.ReadBytes(vDestination.offsets[vDestination.count] - 1);
        return vDestination;
    }

    private static void ValidateOffsets(int[] vOffsets, int vCount)
    {
        if (vOffsets == null || vOffsets.Length < vCount + 1 || vOffsets[0] < 1)
        {
            throw new InvalidDataException("offsets");
        }

        for (int vIndex = 0; vIndex < vCount; vIndex++)
        {
            if (vOffsets[vIndex + 1] < vOffsets[vIndex])
            {
                throw new InvalidDataException("offsets");
            }
        }
    }

    public void Write(DataWriter vOut)
    {
        vOut.abnz((ushort)this.count);

        if (this.count == 0)
        {
            return;
        }

        short vOffSize = GetOffsetSize(this.data.Length);
        vOut.abnz(vOffSize);
        vOut.abnz(this.offsets, vOffSize);
        vOut.abnz(this.data);
    }

    public static int GetEncodedSize(int vCount, int vLen)
    {
        if (vCount == 0)
        {
            return 2;
        }

        int vOff = GetOffsetSize(vLen);
        // The layout is two bytes of count, one byte of offset width, then the offsets and the
        // data. For example, 3 items in 300 bytes use 2-byte offsets, giving 3 + 2*4 + 300 = 311.
        return 3 + vOff * (vCount + 1) + vLen;
    }

    static short GetOffsetSize(int vOffset)
    {
        // The largest offset is the data length plus one, and that value picks the width. So 255
        // bytes of data already need two-byte offsets.
        int vValue = vOffset + 1;

        if (vValue < 256)
        {
            return 1;
        }

        if (vValue < 65536)
        {
            return 2;
        }

        if (vValue < 16777216)
        {
            return 3;
        }

        return 4;
    }

    public byte[] GetItem(int vIndex)
    {
        if (vIndex < 0 || vIndex >= this.count)
        {
            throw new ArgumentOutOfRangeException("indexָ");
        }

        int vStart = this.offsets[vIndex] - 1;
        int vLength = this.offsets[vIndex + 1] - this.offsets[vIndex];

        // Guards the slice against offsets outside data and reports InvalidDataException rather
        // than an index error.
        if (vStart < 0 || vLength < 0 || vStart > this.data.Length - vLength)
        {
            throw new InvalidDataException("offsets");
        }

        byte[] vResult = new byte[vLength];

        for (int vPosition = 0; vPosition < vLength; vPosition++)
        {
            vResult[vPosition] = this.data[vStart + vPosition];
        }

        return vResult;
    }
}
