/*
 * Reads and writes a record as text, an Int32 version, text, then a data block. ReadFields and
 * WriteFields must keep the same field order, or written records will not read back correctly.
 */
using System.IO;

internal partial class RevisionRecord : RecordBase2
{
	internal int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		firstText = BinaryHelper.ReadText(reader);
		Version = reader.ReadInt32();
		secondText = BinaryHelper.ReadText(reader);
		extraData = BinaryHelper.ReadData(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, firstText);
		writer.Write(Version);
		BinaryHelper.Write(writer, secondText);
		BinaryHelper.Write(writer, extraData);
	}
}
