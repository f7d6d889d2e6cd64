/*
 * A two-byte boolean record: any nonzero 16-bit value reads as true, and writing emits 1 or 0.
 */
using System.IO;

internal class FlagRecord : IBinaryRecord
{
	internal const int RecordSize = 2;

	internal bool Value;

	internal FlagRecord()
	{
	}

	internal FlagRecord(BinaryReader reader)
	{
		this.Value = (reader.ReadInt16() != 0);
	}

	void IBinaryRecord.Write(BinaryWriter writer)
	{
		writer.Write((short)(this.Value ? 1 : 0));
	}
}
