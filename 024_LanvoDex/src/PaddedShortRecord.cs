/*
 * Stores one short that takes eight bytes on disk: two for the value and six of padding, zeros on
 * write and skipped on read.
 */
using System.IO;

internal partial class PaddedShortRecord : RecordBase2
{
	internal short GetValue()
	{
		return ibh;
	}

	internal void SetValue(short value)
	{
		ibh = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		SetValue(reader.ReadInt16());
		reader.ReadBytes(6);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(GetValue());
		writer.Write(new byte[6]);
	}

	public PaddedShortRecord()
	{
	}
}
