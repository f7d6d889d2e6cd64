/*
 * Reads and writes a fixed-layout border block: an index and a style as signed 16-bit values,
 * column and row spans as unsigned 16-bit values, 10 reserved bytes, four border records, then 4
 * trailing reserved bytes. Both directions walk the fields in the same order. The border records
 * are created once by the constructor and filled in place by the reader.
 */
using System.IO;

internal class BorderSet : SerializableBase
{
	private short index;

	private short style;

	private int columnSpan;

	private int rowSpan;

	private PackedFlagsRecord topBorder;

	private PackedFlagsRecord leftBorder;

	private PackedFlagsRecord bottomBorder;

	private PackedFlagsRecord rightBorder;

	internal short GetIndex()
	{
		return index;
	}

	internal void SetIndex(short value)
	{
		index = value;
	}

	internal short GetStyle()
	{
		return style;
	}

	internal void SetStyle(short value)
	{
		style = value;
	}

	internal int GetColumnSpan()
	{
		return columnSpan;
	}

	internal void SetColumnSpan(int value)
	{
		columnSpan = value;
	}

	internal int GetRowSpan()
	{
		return rowSpan;
	}

	internal void SetRowSpan(int value)
	{
		rowSpan = value;
	}

	internal PackedFlagsRecord GetTopBorder()
	{
		return topBorder;
	}

	internal void SetTopBorder(PackedFlagsRecord value)
	{
		topBorder = value;
	}

	internal PackedFlagsRecord GetLeftBorder()
	{
		return leftBorder;
	}

	internal void SetLeftBorder(PackedFlagsRecord value)
	{
		leftBorder = value;
	}

	internal PackedFlagsRecord GetBottomBorder()
	{
		return bottomBorder;
	}

	internal void SetBottomBorder(PackedFlagsRecord value)
	{
		bottomBorder = value;
	}

	internal PackedFlagsRecord GetRightBorder()
	{
		return rightBorder;
	}

	internal void SetRightBorder(PackedFlagsRecord value)
	{
		rightBorder = value;
	}

	/// <summary>
	/// The read order must stay in step with the writer's. The 10 and 4 skipped bytes are discarded
	/// here and written back as zeros, so their original contents do not survive a read and write
	/// round trip.
	/// </summary>
	protected override void SerializeBody(BinaryReader reader)
	{
		SetIndex(reader.ReadInt16());
		SetStyle(reader.ReadInt16());
		SetColumnSpan(BinaryHelper.ReadUInt16Value(reader));
		SetRowSpan(BinaryHelper.ReadUInt16Value(reader));
		reader.ReadBytes(10);
		// Read fills the existing border objects rather than creating new ones. If a setter has
		// replaced one with null, this call throws.
		GetTopBorder().Read(reader);
		GetLeftBorder().Read(reader);
		GetBottomBorder().Read(reader);
		GetRightBorder().Read(reader);
		reader.ReadBytes(4);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		writer.Write(GetIndex());
		writer.Write(GetStyle());
		// The spans are held as int but go through a 16-bit helper on the way out, matching the
		// 16-bit reads above.
		BinaryHelper.WriteInt16FromInt(writer, GetColumnSpan());
		BinaryHelper.WriteInt16FromInt(writer, GetRowSpan());
		writer.Write(new byte[10]);
		GetTopBorder().Write(writer);
		GetLeftBorder().Write(writer);
		GetBottomBorder().Write(writer);
		GetRightBorder().Write(writer);
		writer.Write(new byte[4]);
	}

	/// <summary>
	/// All four borders start non-null, so a freshly built set can be read into or written without
	/// further setup.
	/// </summary>
	public BorderSet()
	{
		topBorder = new PackedFlagsRecord();
		leftBorder = new PackedFlagsRecord();
		bottomBorder = new PackedFlagsRecord();
		rightBorder = new PackedFlagsRecord();
	}
}
