/*
 * Holds one fixed-layout binary record and reads or writes it field by field in the same order:
 * row and column ints, a merge flag stored as a 16-bit value, then width, height and spacing ints.
 */
using System.IO;

internal class BinaryRecord2 : IBinaryRecord
{
	internal BinaryRecord2()
	{
	}

	internal BinaryRecord2(BinaryReader reader)
	{
		this.rowIndex = reader.ReadInt32();
		this.columnIndex = reader.ReadInt32();
		// Any nonzero 16-bit value reads as merged, and writing emits only 1 or 0.
		this.isMerged = (reader.ReadInt16() != 0);
		this.width = reader.ReadInt32();
		this.height = reader.ReadInt32();
		this.spacing = reader.ReadInt32();
	}

	void IBinaryRecord.__n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		writer.Write(this.rowIndex);
		writer.Write(this.columnIndex);
		writer.Write((short)(this.isMerged ? 1 : 0));
		writer.Write(this.width);
		writer.Write(this.height);
		writer.Write(this.spacing);
	}

	/// <summary>
	/// 22 bytes is five 4-byte ints plus the 2-byte merge flag.
	/// </summary>
	internal const int RecordSize = 22;

	internal int rowIndex;

	internal int columnIndex;

	internal bool isMerged;

	internal int width;

	internal int height;

	internal int spacing;

	internal static bool isLoaded;
}
