/*
 * Reads metafile record fields from a stream as little-endian Int16 values and bytes, building
 * arrays, strings, points, sizes, rectangles, colors and PageBounds from them. Counted readers
 * first take a UInt16 length and then delegate to the fixed-count readers. Field order differs
 * between methods, so each must match its record layout.
 */
using System.Text;
using System.Drawing;

internal class MetafileReader2 : System.IO.BinaryReader {
    internal MetafileReader2(System.IO.Stream input) : base(input) {
    }

    internal int[] ReadCountedInt16Array() {
        // A prefix of 3 reads three Int16 values, each widened to int; a prefix of 0 yields an
        // empty array.
        ushort count = base.ReadUInt16();
        return ReadInt16Array((int)count);
    }

    internal int[] ReadInt16Array(int count) {
        int[] values = new int[count];
        for (int i = 0; i < count; i++) {
            values[i] = base.ReadInt16();
        }
        return values;
    }

    internal int[] ReadInt16ArrayVariant(int count) {
        int[] values = new int[count];
        for (int i = 0; i < count; i++) {
            values[i] = base.ReadInt16();
        }
        return values;
    }

    internal string ReadString(int count, Encoding encoding) {
        // At end of stream ReadBytes returns fewer bytes instead of throwing, so the string can be
        // shorter than count implies.
        byte[] bytes = base.ReadBytes(count);
        return encoding.GetString(bytes);
    }

    internal PointF ReadPointF() {
        // Y is read before X here and in ReadPoint, unlike ReadPointFArray, which reads X first.
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new PointF((float)x, (float)y);
    }

    internal Point ReadPoint() {
        short y = base.ReadInt16();
        short x = base.ReadInt16();
        return new Point((int)x, (int)y);
    }

    internal SizeF ReadSizeF() {
        // Height comes first, so stored shorts 20 then 50 give a size 50 wide and 20 high.
        short height = base.ReadInt16();
        short width = base.ReadInt16();
        return new SizeF((float)width, (float)height);
    }

    internal RectangleF ReadRectangleLtrb() {
        int[] values = ReadInt16Array(4);
        return RectangleF.FromLTRB((float)values[0], (float)values[1], (float)values[2], (float)values[3]);
    }

    internal RectangleF ReadRectangleReversed() {
        int[] values = ReadInt16Array(4);
        // The values are used in reverse: shorts a, b, c, d give left d, top c, right b, bottom a.
        return RectangleF.FromLTRB((float)values[3], (float)values[2], (float)values[1], (float)values[0]);
    }

    internal RectangleF ReadRectangleXywh() {
        int[] values = ReadInt16Array(4);
        // Reversed as in ReadRectangleReversed, but b and a become width and height.
        return new RectangleF((float)values[3], (float)values[2], (float)values[1], (float)values[0]);
    }

    internal ArgbColor ReadColor() {
        int red = base.ReadByte();
        int green = base.ReadByte();
        int blue = base.ReadByte();
        // The fourth byte is read only to advance past it and is discarded.
        base.ReadByte();
        return new ArgbColor(red, green, blue);
    }

    internal PointF[] ReadCountedPointFArray() {
        ushort count = base.ReadUInt16();
        return ReadPointFArray((int)count);
    }

    internal PointF[] ReadPointFArray(int count) {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++) {
            int x = base.ReadInt16();
            int y = base.ReadInt16();
            points[i] = new PointF((float)x, (float)y);
        }
        return points;
    }

    internal PointF[][] ReadPointFJaggedArray() {
        // The layout is a polygon count, then one Int16 point count per polygon, then each
        // polygon's points in turn.
        ushort count = base.ReadUInt16();
        PointF[][] polygons = new PointF[(int)count][];
        int[] counts = ReadInt16Array((int)count);
        for (int i = 0; i < count; i++) {
            polygons[i] = ReadPointFArray(counts[i]);
        }
        return polygons;
    }

    internal PageBounds ReadRectangle() {
        int left = ReadInt16();
        int top = ReadInt16();
        int right = ReadInt16();
        int bottom = ReadInt16();
        return new PageBounds(left, top, right, bottom);
    }
}
