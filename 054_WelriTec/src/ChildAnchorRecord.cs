/*
 * Holds a child shape's anchor rectangle as left, top, width and height, while the record body
 * stores it as four 32-bit integers: left, top, right and bottom. ReadBody turns the right and
 * bottom edges into a width and height, and WriteBody adds them back. The getters and setters work
 * on the stored width and height, so callers can move or resize the shape without recomputing
 * edges.
 */
using WelriTec.Core.Escher;
using System.IO;

internal class ChildAnchorRecord : OfficeArtRecord
{
	private int m_rcChild_Left;

	private int m_rcChild_Top;

	private int m_rcChild_Width;

	private int m_rcChild_Height;

	internal ChildAnchorRecord(WelriTec.Document doc) : base(MSOFBT.msofbtChildAnchor, 0, doc)
	{
	}

	protected override void ReadBody(Stream reader)
	{
		m_rcChild_Left = ReadInt32(reader);
		m_rcChild_Top = ReadInt32(reader);
		int right = ReadInt32(reader);
		// Worked example: a left of 100 and a right of 350 give a width of 250, which WriteBody
		// writes back as 100 + 250 = 350.
		SetWidth(right - m_rcChild_Left);
		int bottom = ReadInt32(reader);
		SetHeight(bottom - m_rcChild_Top);
	}

	protected override void WriteBody(Stream writer)
	{
		WriteInt32(writer, m_rcChild_Left);
		WriteInt32(writer, m_rcChild_Top);
		WriteInt32(writer, m_rcChild_Left + m_rcChild_Width);
		WriteInt32(writer, m_rcChild_Top + m_rcChild_Height);
	}

	internal override OfficeArtRecord Duplicate()
	{
		// MemberwiseClone copies the four ints but keeps the same header reference, so the copy is
		// given the header's Clone() result instead.
		ChildAnchorRecord copy = (ChildAnchorRecord)MemberwiseClone();
		copy.SetHeader(GetHeader().Clone());
		return copy;
	}

	internal int GetLeft()
	{
		return m_rcChild_Left;
	}

	internal void SetLeft(int value)
	{
		m_rcChild_Left = value;
	}

	internal int GetTop()
	{
		return m_rcChild_Top;
	}

	internal void SetTop(int value)
	{
		m_rcChild_Top = value;
	}

	internal int GetWidth()
	{
		return m_rcChild_Width;
	}

	internal void SetWidth(int value)
	{
		m_rcChild_Width = value;
	}

	internal int GetHeight()
	{
		return m_rcChild_Height;
	}

	internal void SetHeight(int value)
	{
		m_rcChild_Height = value;
	}
}
