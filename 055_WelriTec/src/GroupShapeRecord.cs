/*
 * Stores a group rectangle as a position and a size. It converts to and from four Int32 edges,
 * which are read and written in the order left, top, right, bottom.
 */
using System.Drawing;

internal partial class GroupShapeRecord: EscherRecord2
{
    internal GroupShapeRecord(WelriTec.Document doc)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtSpgr, 1, doc)
    {
        // With empty defaults, a new record writes four zeros until its position or size is set.
        this.m_position = Point.Empty;
        this.m_size = Size.Empty;
    }

    protected override void ReadContents(System.IO.Stream stream)
    {
        this.m_left = EscherStreamHelper.ReadInt32(stream);
        this.m_top = EscherStreamHelper.ReadInt32(stream);
        this.m_right = EscherStreamHelper.ReadInt32(stream);
        this.m_bottom = EscherStreamHelper.ReadInt32(stream);
        this.m_position = new Point(m_left, m_top);
        // Example: edges 100, 50, 400 and 250 give position (100, 50) and size (300, 200).
        this.m_size = new Size(m_right - m_left, m_bottom - m_top);
    }

    protected override void WriteContents(System.IO.Stream stream)
    {
        EscherStreamHelper.WriteInt32(stream, this.m_position.X);
        EscherStreamHelper.WriteInt32(stream, this.m_position.Y);
        // Right and bottom are rebuilt from position plus size, so the values set through
        // SetPosition and SetSize are written, not the m_left to m_bottom fields read earlier.
        EscherStreamHelper.WriteInt32(stream, this.m_position.X + m_size.Width);
        EscherStreamHelper.WriteInt32(stream, this.m_position.Y + m_size.Height);
    }

    internal override EscherRecord2 CloneRecord()
    {
        // Point and Size are structs, so the clone gets its own position and size values.
        GroupShapeRecord clnt = (GroupShapeRecord)this.MemberwiseClone();
        clnt.m_doc = this.m_doc;
        return clnt;
    }

    internal Point GetPosition()
    {
        return m_position;
    }

    internal void SetPosition(Point value)
    {
        m_position = value;
    }

    internal Size GetSize()
    {
        return m_size;
    }

    internal void SetSize(Size value)
    {
        m_size = value;
    }

}
