/*
 * Packs six column, level, spacing and flag values into one 32-bit integer and unpacks them again.
 * The constructors and SerializeBody(BinaryReader) go through Unpack, and
 * SerializeBody(BinaryWriter) rebuilds the integer. ToDescriptor copies the unpacked fields onto a
 * BorderRecord.
 */
using System.IO;

internal partial class PackedFlagsRecord : SerializableBase
{
	#region Properties

	internal short StartColumn
	{
		get { return tsf; }
		set { tsf = value; }
	}

	internal short EndColumn
	{
		get { return tsg; }
		set { tsg = value; }
	}

	internal ColorRecord Border
	{
		get { return tsh; }
		set { tsh = value; }
	}

	internal byte Spacing
	{
		get { return tsi; }
		set { tsi = value; }
	}

	internal bool IsHidden
	{
		get { return tsj; }
		set { tsj = value; }
	}

	internal bool IsSummary
	{
		get { return tsk; }
		set { tsk = value; }
	}
	#endregion

	#region Overrides

	protected override void SerializeBody(BinaryReader reader)
	{
		Unpack(reader.ReadInt32());
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		// The layout is start in bits 0–7, end in 8–15, level in 16–23, spacing from bit 24,
		// hidden as bit 29 and summary as bit 30. For example, start 1, end 10, level 5, spacing 0
		// and hidden give 0x20050A01. Values are not masked here.
		int value = StartColumn | EndColumn << 8 | Border.Level << 16 | Spacing << 24 | (IsHidden ? 536870912 : 0) | (IsSummary ? 1073741824 : 0);
		writer.Write(value);
	}
	#endregion

	#region Constructors

	internal PackedFlagsRecord()
	{
		tsh = new ColorRecord();
	}

	internal PackedFlagsRecord(short startColumn, short endColumn, short level, byte spacing, bool isHidden, bool isSummary)
	{
		tsh = new ColorRecord();
		tsf = startColumn;
		tsg = endColumn;
		tsh.Level = (byte)level;
		tsi = spacing;
		tsj = isHidden;
		tsk = isSummary;
	}

	internal PackedFlagsRecord(int value)
	{
		tsh = new ColorRecord();
		Unpack(value);
	}
	#endregion

	#region Methods

	private void Unpack(int value)
	{
		StartColumn = (short)(value & 255);
		EndColumn = (short)(value >> 8 & 255);
		Border.Level = (byte)(value >> 16 & 255);
		// Only five spacing bits (24–28) are kept, so spacing reads back in the range 0–31.
		Spacing = (byte)(value >> 24 & 31);
		IsHidden = (value >> 29 & 1) == 1;
		IsSummary = (value >> 30 & 1) == 1;
	}

	/// <summary>
	/// The palette header comes from the Border record's BuildPalette, and the other fields copy
	/// straight across.
	/// </summary>
	internal BorderRecord ToDescriptor()
	{
		return new BorderRecord
		{
			ColorIndex = StartColumn,
			LineStyle = (BorderRecord.BrcType)EndColumn,
			LineWidth = Spacing,
			IsSolid = IsHidden,
			IsPatterned = IsSummary,
			Header = Border.BuildPalette()
		};
	}
	#endregion
}
