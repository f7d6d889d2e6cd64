/*
 * Parses and re-serializes simple outline data made of a contour count and bounding box, contour
 * end-point indices, an instruction byte block, then run-length packed flags and delta-coded X and
 * Y values. Read expands these into GlyphPoint entries that carry both the deltas and running
 * absolute positions. Write emits the same sections in the same order, but with unpacked flags and
 * full 16-bit deltas. ComputeBounds refreshes the box from the points' positions.
 */
using System;

class Table2 : Block2
{
    private const byte OnCurvePoint = 1;

    private const byte XShortVector = 2;

    private const byte YShortVector = 4;

    private const byte RepeatFlag = 8;

    private const byte XIsSameOrPositive = 16;

    private const byte YIsSameOrPositive = 32;

    public byte[] Data;

    public GlyphPoint[] Entries;

    public static Table2 Read(FontStreamReader A_0)
    {
        Table2 table2 = new Table2();
        table2.ContourCount = A_0.ReadInt16();
        if (table2.ContourCount < 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18));
        }
        table2.XMin = A_0.ReadInt16();
        table2.YMin = A_0.ReadInt16();
        table2.XMax = A_0.ReadInt16();
        table2.YMax = A_0.ReadInt16();
        // An outline that IsEmpty judges empty returns with Data and Entries still null; Write
        // makes the same check, so nothing beyond the box is touched.
        if (table2.IsEmpty())
        {
            return table2;
        }
        IntList2 endPoints = new IntList2((int)table2.ContourCount);
        int num2 = 0;
        while (num2 < table2.ContourCount)
        {
            endPoints.Add((int)A_0.ReadUInt16());
            num2++;
        }
        // After sorting, the last end point is the largest, so the point count is one more than
        // it; end points 3 and 9 give 10 points.
        endPoints.Sort();
        int num = 1 + endPoints.Get(table2.ContourCount - 1);
        int len = A_0.ReadUInt16();
        table2.Data = A_0.ReadBytes(len);
        byte[] array = new byte[num];
        for (int i = 0; i < num; i++)
        {
            byte flag = (byte)A_0.ReadByte();
            array[i] = flag;
            // With the repeat bit set, the next byte says how many more points reuse this flag:
            // flag 0x09 followed by 2 fills three slots. The i + 1 < num test keeps a repeat from
            // running past the point count.
            if (Bits.IsSet(array[i], (byte)8))
            {
                int repeat = A_0.ReadByte();
                for (int r = 0; r < repeat && i + 1 < num; r++)
                {
                    array[++i] = flag;
                }
            }
        }
        byte[] flags = array;
        short[] array2 = new short[num];
        for (int j = 0; j < num; j++)
        {
            array2[j] = ReadCoordinate(A_0, Bits.IsSet(flags[j], (byte)2), Bits.IsSet(flags[j], (byte)16));
        }
        short[] array3 = array2;
        short[] array4 = new short[num];
        for (int k = 0; k < num; k++)
        {
            array4[k] = ReadCoordinate(A_0, Bits.IsSet(flags[k], (byte)4), Bits.IsSet(flags[k], (byte)32));
        }
        short[] array5 = array4;
        table2.Entries = new GlyphPoint[num];
        short num3 = 0;
        short num4 = 0;
        int num5 = 0;
        // Running sums turn deltas into absolute positions, so deltas 10 and -3 give 10 and then
        // 7. A point ends a contour when its index is in the end-point list.
        while (num5 < num)
        {
            num3 = (short)(num3 + array3[num5]);
            num4 = (short)(num4 + array5[num5]);
            GlyphPoint point = new GlyphPoint(array3[num5], array5[num5], num3, num4, Bits.IsSet(flags[num5], (byte)1), endPoints.Contains(num5));
            table2.Entries[num5] = point;
            num5++;
        }
        return table2;
    }

    /// <summary>
    /// In the short form, one unsigned byte is read and made negative unless the sign bit is set,
    /// so byte 5 with the bit clear gives -5. In the long form, a set same bit means a zero delta
    /// with no bytes read; otherwise a signed 16-bit delta is read.
    /// </summary>
    private static short ReadCoordinate(FontStreamReader A_0, bool A_1, bool A_2)
    {
        if (A_1)
        {
            return (short)(A_0.ReadByte() * (A_2 ? 1 : -1));
        }
        if (A_2)
        {
            return 0;
        }
        return A_0.ReadInt16();
    }

    public void ComputeBounds()
    {
        // The first point seeds all four bounds and each later point widens them; an empty Entries
        // array leaves the box as it was.
        if (this.Entries.Length != 0)
        {
            this.XMin = (short)this.Entries[0].GetX();
            base.XMax = (short)this.Entries[0].GetX();
            base.YMin = (short)this.Entries[0].GetY();
            base.YMax = (short)this.Entries[0].GetY();
            for (int i = 1; i < this.Entries.Length; i++)
            {
                this.XMin = Math.Min(this.XMin, (short)this.Entries[i].GetX());
                base.XMax = Math.Max(base.XMax, (short)this.Entries[i].GetX());
                base.YMin = Math.Min(base.YMin, (short)this.Entries[i].GetY());
                base.YMax = Math.Max(base.YMax, (short)this.Entries[i].GetY());
            }
        }
    }

    public override void Write(FontDataWriter A_0)
    {
        if (!this.IsEmpty())
        {
            base.Write(A_0);
            this.WriteEndPoints(A_0);
            this.WriteInstructions(A_0);
            this.WritePoints(A_0);
        }
    }

    /// <summary>
    /// End-point indices are rebuilt from the IsEndOfContour marks in point order, so they come out
    /// ascending.
    /// </summary>
    private void WriteEndPoints(FontDataWriter A_0)
    {
        int i = 0;
        while (i < this.Entries.Length)
        {
            if (this.Entries[i].IsEndOfContour())
            {
                A_0.WriteUInt16(i);
            }
            i++;
        }
    }

    private void WriteInstructions(FontDataWriter A_0)
    {
        A_0.WriteUInt16(this.Data.Length);
        A_0.Write(this.Data, 0, this.Data.Length);
    }

    private void WritePoints(FontDataWriter A_0)
    {
        byte[] byte_ = this.BuildFlags();
        this.WriteFlags(A_0, byte_);
        this.WriteXCoordinates(A_0, byte_);
        this.WriteYCoordinates(A_0, byte_);
    }

    /// <summary>
    /// Only the on-curve bit is ever set and the short, same and repeat bits stay clear, which
    /// tells a reader to expect one flag per point and a full 16-bit delta for every coordinate.
    /// </summary>
    private byte[] BuildFlags()
    {
        byte b = 0;
        byte[] array = new byte[this.Entries.Length];
        for (int i = 0; i < this.Entries.Length; i++)
        {
            b = 0;
            if (this.Entries[i].IsOnCurve())
            {
                b += 1;
            }
            array[i] = b;
        }
        return array;
    }

    private void WriteFlags(FontDataWriter A_0, byte[] A_1)
    {
        A_0.Write(A_1, 0, A_1.Length);
    }

    private void WriteXCoordinates(FontDataWriter A_0, byte[] A_1)
    {
        for (int i = 0; i < this.Entries.Length; i++)
        {
            // Deltas, not absolute positions, are written, matching what Read stored for each
            // point.
            A_0.WriteInt16(this.Entries[i].GetDeltaX());
        }
    }

    private void WriteYCoordinates(FontDataWriter A_0, byte[] A_1)
    {
        for (int i = 0; i < this.Entries.Length; i++)
        {
            A_0.WriteInt16(this.Entries[i].GetDeltaY());
        }
    }
}
