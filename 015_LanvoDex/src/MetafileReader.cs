/*
 * Extends BinaryReader with helpers that decode metafile record parts such as counted arrays,
 * points, sizes, rectangles, colors, matrices and point groups. Parameterless array readers read a
 * 32-bit count and pass it to the overload that takes a count. Array readers check the count with
 * CheckCount before allocating, so a negative count, or one needing more bytes than a seekable
 * stream has left, raises EndOfStreamException instead of allocating a large array.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;
using System.Drawing;
using System.IO;
using System.Text;

class MetafileReader : BinaryReader
{
    internal MetafileReader(Stream stream)
        : base(stream)
    {
    }

    /// <summary>
    /// Disposes the reader and then the underlying stream, if BaseStream still returns one
    /// afterwards.
    /// </summary>
    public void DisposeStreams()
    {
        base.Dispose(true);
        if (BaseStream != null)
        {
            BaseStream.Dispose();
        }
    }

    internal int[] ReadInt32Array()
    {
        // The 32-bit count prefix sits directly before the elements.
        int count = base.ReadInt32();
        return this.ReadInt32Array(count);
    }

    internal int[] ReadInt32Array(int count)
    {
        // Four bytes per element, so a count of 10 needs at least 40 bytes left.
        this.CheckCount(count, 4);
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = base.ReadInt32();
        }
        return array;
    }

    internal int[] ReadInt16Array(int count)
    {
        this.CheckCount(count, 2);
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            // Each 16-bit value is sign-extended into an int element.
            array[i] = (int)base.ReadInt16();
        }
        return array;
    }

    internal float[] ReadSingleArray()
    {
        int count = base.ReadInt32();
        return this.ReadSingleArray(count);
    }

    internal float[] ReadSingleArray(int count)
    {
        this.CheckCount(count, 4);
        float[] array = new float[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = base.ReadSingle();
        }
        return array;
    }

    internal string ReadUnicodeString(int length)
    {
        // Length is in UTF-16 code units, so 5 characters read 10 bytes.
        this.CheckCount(length, 2);
        byte[] bytes = base.ReadBytes(length * 2);
        return Encoding.Unicode.GetString(bytes);
    }

    internal PointF ReadPointFromInts()
    {
        int num = base.ReadInt32();
        int num2 = base.ReadInt32();
        // The coordinates are stored as two Int32 values and converted to float.
        return new PointF((float)num, (float)num2);
    }

    internal PointF ReadPointF()
    {
        float x = base.ReadSingle();
        float y = base.ReadSingle();
        return new PointF(x, y);
    }

    internal SizeF ReadSizeFromInts()
    {
        int num = base.ReadInt32();
        int num2 = base.ReadInt32();
        return new SizeF((float)num, (float)num2);
    }

    internal RectangleF ReadRectangleFromInts()
    {
        int num = this.ReadInt32();
        int num2 = this.ReadInt32();
        int num3 = this.ReadInt32();
        int num4 = this.ReadInt32();
        // Min and max put the corners in order, e.g. left 10 and right 2 give x 2 and width 8.
        return RectangleF.FromLTRB((float)Math.Min(num, num3), (float)Math.Min(num2, num4), (float)Math.Max(num, num3), (float)Math.Max(num2, num4));
    }

    public RectangleF ReadRectangleF()
    {
        // C# evaluates the arguments left to right, so the singles are read as x, y, width,
        // height.
        return new RectangleF(this.ReadSingle(), this.ReadSingle(), this.ReadSingle(), this.ReadSingle());
    }

    internal ArgbColor ReadRgbColor()
    {
        // Stored as red, green, blue, then a fourth byte that is read and discarded to keep the
        // stream aligned.
        int red = (int)base.ReadByte();
        int green = (int)base.ReadByte();
        int blue = (int)base.ReadByte();
        base.ReadByte();
        return new ArgbColor(red, green, blue);
    }

    internal ArgbColor ReadArgbColor()
    {
        // This layout is in the opposite order to ReadRgbColor: blue, green, red, alpha.
        int blue = (int)base.ReadByte();
        int green = (int)base.ReadByte();
        int red = (int)base.ReadByte();
        int alpha = (int)base.ReadByte();
        return new ArgbColor(alpha, red, green, blue);
    }

    internal PointF[] ReadPointFArray(int count)
    {
        // Eight bytes per point: two singles.
        this.CheckCount(count, 8);
        PointF[] array = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = this.ReadPointF();
        }
        return array;
    }

    internal PointF[] ReadPointsInt32()
    {
        int count = base.ReadInt32();
        return this.ReadPointsInt32(count);
    }

    internal PointF[] ReadPointsInt32(int count)
    {
        // Two Int32 values per point, eight bytes each.
        this.CheckCount(count, 8);
        PointF[] array = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            int num = base.ReadInt32();
            int num2 = base.ReadInt32();
            array[i] = new PointF((float)num, (float)num2);
        }
        return array;
    }

    internal PointF[] ReadPointsInt16()
    {
        int count = base.ReadInt32();
        return this.ReadPointsInt16(count);
    }

    internal PointF[] ReadPointsInt16(int count)
    {
        // Two Int16 values per point, four bytes each.
        this.CheckCount(count, 4);
        PointF[] array = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            int num = (int)base.ReadInt16();
            int num2 = (int)base.ReadInt16();
            array[i] = new PointF((float)num, (float)num2);
        }
        return array;
    }

    internal PointF[][] ReadPointGroupsInt32()
    {
        // Layout: group count, one 32-bit value that is skipped, one Int32 point count per group,
        // then all points; e.g. groups of 3 and 4 read 7 points.
        int num = base.ReadInt32();
        base.ReadInt32();
        // Checks that the per-group count array fits before it is read; each group's points are
        // checked again in ReadPointsInt32.
        this.CheckCount(num, 4);
        PointF[][] array = new PointF[num][];
        int[] array2 = this.ReadInt32Array(num);
        for (int i = 0; i < num; i++)
        {
            array[i] = this.ReadPointsInt32(array2[i]);
        }
        return array;
    }

    internal PointF[][] ReadPointGroupsInt16()
    {
        int num = base.ReadInt32();
        // Same layout as the Int32 version, but each point is stored as two Int16 values.
        base.ReadInt32();
        this.CheckCount(num, 4);
        PointF[][] array = new PointF[num][];
        int[] array2 = this.ReadInt32Array(num);
        for (int i = 0; i < num; i++)
        {
            array[i] = this.ReadPointsInt16(array2[i]);
        }
        return array;
    }

    internal TransformMatrix ReadMatrix()
    {
        float num = this.ReadSingle();
        float num2 = this.ReadSingle();
        float num3 = this.ReadSingle();
        float num4 = this.ReadSingle();
        float num5 = this.ReadSingle();
        float num6 = this.ReadSingle();
        // Six singles are read and passed on in stream order.
        return new TransformMatrix(num, num2, num3, num4, num5, num6);
    }

    internal GdiPolyPointType[] ReadPolyPointTypes(int count)
    {
        // Point types are one byte each.
        this.CheckCount(count, 1);
        GdiPolyPointType[] array = new GdiPolyPointType[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = (GdiPolyPointType)base.ReadByte();
        }
        return array;
    }

    internal IntRect ReadIntRect()
    {
        int num = this.ReadInt32();
        int num2 = this.ReadInt32();
        int num3 = this.ReadInt32();
        int num4 = this.ReadInt32();
        // Unlike ReadRectangleFromInts, the four values are passed through as read, without
        // reordering.
        return new IntRect(num, num2, num3, num4);
    }

    private void CheckCount(int count, int elementSize)
    {
        if (count < 0)
        {
            throw new EndOfStreamException();
        }
        Stream stream = this.BaseStream;
        // Uses long multiplication so a large count cannot overflow, e.g. 1,000,000,000 times 4
        // exceeds int range. Non-seekable streams skip this length test.
        if (stream != null && stream.CanSeek && (long)count * elementSize > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
    }
}
