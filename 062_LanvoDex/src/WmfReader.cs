/*
 * Reads metafile record fields from a stream as little-endian 16-bit values and builds int arrays,
 * points, sizes, rectangles, colors and point lists from them. The counted readers take a 16-bit
 * length prefix first. Each read advances the shared stream position, so callers must read fields
 * in record order.
 */
using System.Text;
using System.IO;
using System.Drawing;

internal class WmfReader : BinaryReader
{
    // Methods
    internal WmfReader(Stream stream) : base(stream)
    {
    }

    internal int[] ReadCountedShortArray()
    {
        // The count is unsigned, so it ranges from 0 to 65535, and each value is sign-extended
        // from a 16-bit short.
        ushort count = base.ReadUInt16();
        return this.ReadShortArray(count);
    }

    internal int[] ReadShortArray(int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = base.ReadInt16();
        }
        return values;
    }

    internal int[] ReadShortArrayChecked(int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = base.ReadInt16();
        }
        return values;
    }

    internal string ReadEncodedString(int length, Encoding encoding)
    {
        // ReadBytes can return fewer than length bytes at the end of the stream, and those bytes
        // are decoded as they are.
        byte[] buffer = base.ReadBytes(length);
        return encoding.GetString(buffer);
    }

    internal PointF ReadPointF()
    {
        // Y is read before x, the reverse of ReadPointArray; the bytes 01 00 02 00 give point
        // (2,1).
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new PointF((float) x, (float) y);
    }

    internal Point ReadPoint()
    {
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new Point(x, y);
    }

    internal SizeF ReadSizeF()
    {
        // Height is stored before width.
        short height = base.ReadInt16();
        short width = base.ReadInt16();
        return new SizeF((float) width, (float) height);
    }

    internal RectangleF ReadRectangleLtrb()
    {
        int[] values = this.ReadShortArray(4);
        return RectangleF.FromLTRB((float) values[0], (float) values[1], (float) values[2], (float) values[3]);
    }

    internal RectangleF ReadRectangleReversed()
    {
        // The values are stored as bottom, right, top, left; for example, 40,30,10,5 gives left 5,
        // top 10, right 30, bottom 40.
        int[] values = this.ReadShortArray(4);
        return RectangleF.FromLTRB((float) values[3], (float) values[2], (float) values[1], (float) values[0]);
    }

    internal RectangleF ReadRectangleWithSize()
    {
        int[] values = this.ReadShortArray(4);
        // Same reversed order, but the first two stored values become height and width instead of
        // bottom and right.
        return new RectangleF((float) values[3], (float) values[2], (float) values[1], (float) values[0]);
    }

    internal ArgbColor ReadColorRef()
    {
        // Three color bytes are read in red, green, blue order, then a fourth byte is read and
        // discarded to move past the 4-byte value.
        int red = base.ReadByte();
        int green = base.ReadByte();
        int blue = base.ReadByte();
        base.ReadByte();
        return new ArgbColor(red, green, blue);
    }

    internal PointF[] ReadCountedPointArray()
    {
        return this.ReadPointArray(base.ReadUInt16());
    }

    internal PointF[] ReadPointArray(int count)
    {
        PointF[] points = new PointF[count];
        for (int index = 0; index < count; index++)
        {
            int x = base.ReadInt16();
            int y = base.ReadInt16();
            points[index] = new PointF((float) x, (float) y);
        }
        return points;
    }

    internal PointF[][] ReadPolyPointArrays()
    {
        // The layout is a polygon count, then every per-polygon point count, then each polygon's
        // points back to back; a count of 2 with point counts 3 and 4 reads 7 points.
        ushort count = base.ReadUInt16();
        PointF[][] polygons = new PointF[count][];
        int[] pointCounts = this.ReadShortArray(count);
        for (int index = 0; index < count; index++)
        {
            polygons[index] = this.ReadPointArray(pointCounts[index]);
        }
        return polygons;
    }

    internal SizeScaler ReadMetaRect()
    {
        // The four shorts go to SizeScaler in stored order, without reordering.
        int first = base.ReadInt16();
        int second = base.ReadInt16();
        int third = base.ReadInt16();
        int fourth = base.ReadInt16();
        return new SizeScaler(first, second, third, fourth);
    }
}
