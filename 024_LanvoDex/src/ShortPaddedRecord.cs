/*
 * Serializes one 16-bit value as an 8-byte block: two value bytes, then six bytes that are skipped
 * on read and written as zeros.
 */
using System.IO;

internal partial class ShortPaddedRecord : RecordBase2
{
	internal short Value
	{
		get
		{
			return this.ldd;
		}
		set
		{
			this.ldd = value;
		}
	}

	protected override void Read(BinaryReader reader)
	{
		this.Value = reader.ReadInt16();
		reader.ReadBytes(6);
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(this.Value);
		writer.Write(new byte[6]);
	}
}
