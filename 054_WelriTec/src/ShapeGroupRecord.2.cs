/*
 * Holds a group's bounding box as a top-left point and a size, converting them to and from the
 * four Int32 edges left, top, right and bottom in the record data.
 */
using System.Drawing;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class ShapeGroupRecord : EscherRecord
{
    private Point topLeft = Point.Empty;
    private Size size = Size.Empty;

    internal ShapeGroupRecord() : base(EscherRecordType.ShapeGroup, 1)
    {
    }

    protected override void ReadData(BinaryReader reader)
    {
        int left = reader.ReadInt32();
        int top = reader.ReadInt32();
        int right = reader.ReadInt32();
        int bottom = reader.ReadInt32();
        topLeft = new Point(left, top);
        // Size is the difference between edges, e.g. left 100 and right 400 give width 300;
        // WriteData adds the size back, so a read followed by a write yields the same four edges.
        size = new Size(right - left, bottom - top);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        writer.Write(topLeft.X);
        writer.Write(topLeft.Y);
        writer.Write(topLeft.X + size.Width);
        writer.Write(topLeft.Y + size.Height);
    }

    internal Point TopLeft
    {
        get { return topLeft; }
        set { topLeft = value; }
    }

    internal Size Size
    {
        get { return size; }
        set { size = value; }
    }
}
