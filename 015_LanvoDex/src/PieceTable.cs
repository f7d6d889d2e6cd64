/*
 * Serializes a list of 32-bit values and a list of metadata records. After each record is read,
 * the stream moves to the record's start plus the length from GetVersion, which the constructor
 * sets to 12.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;


internal class PieceTable : ListRecord2
{
	public PieceTable(long A_0) : base(A_0)
	{
		this.SetVersion(12L);
	}

	[SpecialName]
	public ArrayList Entries()
	{
		return this.entries;
	}

	[SpecialName]
	public ArrayList Items()
	{
		return this.items;
	}

	protected override object ReadEntry(BinaryReader A_0)
	{
		return BinaryHelper.ReadUInt32AsLong(A_0);
	}

	protected override object ReadRecord(BinaryReader A_0)
	{
		long position = A_0.BaseStream.Position;
		MetadataRecord result = new MetadataRecord();
		result.Read(A_0);
		A_0.BaseStream.Position = position + this.GetVersion();
		return result;
	}

	protected override void WriteValue(BinaryWriter A_0, object A_1)
	{
		// A_1 must be a boxed long, or the cast throws.
		BinaryHelper.WriteInt32FromLong(A_0, (long)A_1);
	}

	protected override void WriteRecord(BinaryWriter A_0, object A_1)
	{
		long position = A_0.BaseStream.Position;
		MetadataRecord record = (MetadataRecord)A_1;
		record.Write(A_0);
		long num = A_0.BaseStream.Position - position;
		if (num < 8L)
		{
			// Records shorter than 8 bytes are padded with zero bytes up to 8.
			A_0.Write(new byte[8L - num]);
		}
	}
}
