/*
 * Reads four values through ByteSegment.ᜁ in a fixed order and derives a location and a size from
 * them, which callers can read or replace. Write emits the four stored values in the same order
 * Read consumed them.
 */
using System.IO;
using System.Drawing;
using WelriTec;
using WelriTec.Core.Escher;

internal class GroupShapeRecord : EscherRecord
{
    internal GroupShapeRecord(Document document)
            : base(MSOFBT.msofbtSpgr, 1, document)
    {
        ᜄ = Point.Empty;
        ᜅ = Size.Empty;
    }
    protected override void Read(Stream stream)
    {
        bju = ByteSegment.ᜁ(stream);
        bjv = ByteSegment.ᜁ(stream);
        bjw = ByteSegment.ᜁ(stream);
        ᜃ = ByteSegment.ᜁ(stream);
        // The first two values give the location, and the differences give the size: values 10,
        // 20, 110, 70 yield location (10, 20) and size (100, 50).
        ᜄ = new Point(bju, bjv);
        ᜅ = new Size(bjw - bju, ᜃ - bjv);
    }

    protected override void Write(Stream stream)
    {
        ByteSegment.ᜁ(stream, bju);
        ByteSegment.ᜁ(stream, bjv);
        ByteSegment.ᜁ(stream, bjw);
        ByteSegment.ᜁ(stream, ᜃ);
    }
    internal override EscherRecord Clone()
    {
        GroupShapeRecord clone = (GroupShapeRecord)MemberwiseClone();
        clone.bjt = this.bjt;
        return clone;
    }
    internal Point GetLocation()
    {
        return ᜄ;
    }
    internal void SetLocation(Point location)
    {
        ᜄ = location;
    }
    internal Size GetSize()
    {
        return ᜅ;
    }
    internal void SetSize(Size size)
    {
        ᜅ = size;
    }
}
