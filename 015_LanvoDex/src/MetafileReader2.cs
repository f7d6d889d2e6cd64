/*
 * Reads little-endian 16-bit metafile fields into drawing types on top of BinaryReader, widening
 * each value to int or float. Several readers take fields in reverse order (y before x, height
 * before width, or the four rectangle values last to first) so callers receive x-first values.
 * Counted readers read a UInt16 count, then that many elements.
 */
using PointF = System.Drawing.PointF;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using System.Drawing;
using System.IO;
using System.Text;

internal class MetafileReader2 : BinaryReader
{
    internal MetafileReader2(Stream input) :
        base(input)
    {
    }
    internal int[] ReadCountedInt16Array()
    {
        // The count is unsigned, up to 65535, while each element is read as a signed 16-bit value
        // and sign-extended.
        ushort count = base.ReadUInt16();
        return ReadInt16Array(count);
    }
    internal int[] ReadInt16Array(int count)
    {
        int[] values = new int[count];
        int index = 0;
        while (index < count)
        {
            values[index] = base.ReadInt16();
            index++;
        }
        return values;
    }
    internal int[] ReadInt16Values(int count)
    {
        int[] values = new int[count];
        int index = 0;
        while (index < count)
        {
            int value = base.ReadInt16();
            values[index] = value;
            index++;
        }
        return values;
    }
    internal string ReadString(int length, Encoding encoding)
    {
        // ReadBytes returns fewer bytes at the end of the stream, so the string can be shorter
        // than length.
        byte[] bytes = base.ReadBytes(length);
        return encoding.GetString(bytes);
    }
    internal PointF ReadPointF()
    {
        // Stored y first, then x.
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new PointF((float)x, (float)y);
    }
    internal Point ReadPoint()
    {
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new Point((int)x, (int)y);
    }
    internal SizeF ReadSizeF()
    {
        short height = base.ReadInt16();
        short width = base.ReadInt16();
        return new SizeF((float)width, (float)height);
    }
    internal RectangleF ReadRectangleLTRB()
    {
        int[] values = ReadInt16Array(4);
        return RectangleF.FromLTRB((float)values[0], (float)values[1], (float)values[2], (float)values[3]);
    }
    internal RectangleF ReadRectangleReversed()
    {
        // Stored as bottom, right, top, left: values 40,30,20,10 give FromLTRB(10,20,30,40), a
        // 20x20 rectangle at (10,20).
        int[] values = ReadInt16Array(4);
        return RectangleF.FromLTRB((float)values[3], (float)values[2], (float)values[1], (float)values[0]);
    }
    internal RectangleF ReadRectangle()
    {
        int[] values = ReadInt16Array(4);
        // Stored as height, width, y, x: values 40,30,20,10 give x 10, y 20, width 30, height 40.
        return new RectangleF((float)values[3], (float)values[2], (float)values[1], (float)values[0]);
    }
    internal ArgbColor ReadRgbColor()
    {
        int red = base.ReadByte();
        int green = base.ReadByte();
        int blue = base.ReadByte();
        // The fourth byte is consumed so the reader moves past the whole four-byte colour field.
        base.ReadByte();
        return new ArgbColor(red, green, blue);
    }
    internal PointF[] ReadPointFArray()
    {
        ushort count = base.ReadUInt16();
        return ReadPointFArray(count);
    }
    internal PointF[] ReadPointFArray(int count)
    {
        PointF[] points = new PointF[count];
        int index = 0;
        while (index < count)
        {
            // Unlike ReadPointF, these points are stored x first.
            int x = base.ReadInt16();
            int y = base.ReadInt16();
            points[index] = new PointF((float)x, (float)y);
            index++;
        }
        return points;
    }
    internal PointF[][] ReadPointFJaggedArray()
    {
        // The layout is a polygon count, then every per-polygon point count, then all points in
        // sequence. Point counts are read as signed Int16, so one above 32767 comes back negative
        // and the array allocation throws.
        ushort count = base.ReadUInt16();
        PointF[][] polygons = new PointF[count][];
        int[] counts = ReadInt16Array(count);
        int index = 0;
        while (index < count)
        {
            polygons[index] = ReadPointFArray(counts[index]);
            index++;
        }
        return polygons;
    }
    internal IntRect ReadIntRect()
    {
        // The four values are passed in stored order, unlike the rectangle readers.
        int first = ReadInt16();
        int second = ReadInt16();
        int third = ReadInt16();
        int fourth = ReadInt16();
        return new IntRect(first, second, third, fourth);
    }
}
