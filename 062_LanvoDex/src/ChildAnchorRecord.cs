/*
 * Reads and writes a child shape's anchor as a record header followed by four 32-bit coordinates
 * in the order left, top, right, bottom. Both directions rely on the criteria from CreateHeader.
 * Read checks the stream against them before reading the header, and Write builds its header from
 * them through BuildHeader.
 */
using System.IO;

/// <summary>
/// Child anchor record: the rectangle [left, top, right, bottom] of a child shape.
/// </summary>
internal class ChildAnchorRecord : RecordBase
{
    private int _left;
    private int _right;
    private int _bottom;
    private int _top;
    private RecordHeader _header = new RecordHeader();

    internal RecordHeader Header
    {
        get { return _header; }
    }

    internal int Left
    {
        get { return _left; }
        set { _left = value; }
    }

    internal int Right
    {
        get { return _right; }
        set { _right = value; }
    }

    internal int Bottom
    {
        get { return _bottom; }
        set { _bottom = value; }
    }

    internal int Top
    {
        get { return _top; }
        set { _top = value; }
    }

    public static MatchCriteria CreateHeader()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.SetShortCode(0);
        criteria.SetIntId(0xF00F);
        // 16 equals the byte count of the four coordinates that follow the header.
        criteria.SetLongId(16);
        return criteria;
    }

    protected override void Read(BinaryReader reader)
    {
        MatchCriteria.Matches(CreateHeader(), reader);
        Header.ReadFrom(reader);
        Left = reader.ReadInt32();
        Top = reader.ReadInt32();
        Right = reader.ReadInt32();
        Bottom = reader.ReadInt32();
    }

    protected override void Write(BinaryWriter writer)
    {
        BuildHeader().WriteTo(writer);
        writer.Write(Left);
        writer.Write(Top);
        writer.Write(Right);
        writer.Write(Bottom);
    }

    /// <summary>
    /// Virtual so a derived record can write a different header. By default the header is built
    /// fresh from CreateHeader rather than taken from the Header that was read.
    /// </summary>
    protected virtual RecordHeader BuildHeader()
    {
        return CreateHeader().BuildEntry();
    }
}
