using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using System.IO;

internal class ChildAnchorRecord : EscherRecordBase
{
	private int m_rcChild_Left;

	private int m_rcChild_Top;

	private int m_rcChild_Width;

	private int m_rcChild_Height;

	internal ChildAnchorRecord() : base(EscherRecordType.ChildAnchor, 0)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		m_rcChild_Left = reader.ReadInt32();
		m_rcChild_Top = reader.ReadInt32();
		int right = reader.ReadInt32();
		SetWidth(right - m_rcChild_Left);
		int bottom = reader.ReadInt32();
		SetHeight(bottom - m_rcChild_Top);
	}

	protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		writer.Write(m_rcChild_Left);
		writer.Write(m_rcChild_Top);
		writer.Write(m_rcChild_Left + m_rcChild_Width);
		writer.Write(m_rcChild_Top + m_rcChild_Height);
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
