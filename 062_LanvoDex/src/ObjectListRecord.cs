/*
 * Specializes ArrayRecord so that entries are unsigned 32-bit values and blocks are CountRecords,
 * with an item size of 12 set at construction.
 */
using System.Collections;
using System.IO;
internal class ObjectListRecord:ArrayRecord
{
	public ArrayList Items()
	{
		return Entries;
	}
	public ArrayList Attachments()
	{
		return Blocks;
	}
	public ObjectListRecord(long A_0)
		:base(A_0)
	{
		SetItemSize(12L);
	}
	protected override object ReadEntry(BinaryReader A_0)
	{
		return ByteConverter.ReadUInt32(A_0);
	}
	protected override object ReadBlock(BinaryReader A_0)
	{
		long start = A_0.BaseStream.Position;
		CountRecord result = new CountRecord();
		result.Read(A_0);
		// The reader moves to start plus the item size (12), whatever CountRecord consumed, so
		// blocks are read on a fixed stride.
		A_0.BaseStream.Position = start + GetItemSize();
		return result;
	}
	protected override void WriteEntry(BinaryWriter A_0, object A_1)
	{
		ByteConverter.WriteUInt32(A_0, (long)A_1);
	}
	protected override void WriteBlock(BinaryWriter A_0, object A_1)
	{
		long start = A_0.BaseStream.Position;
		CountRecord obj = (CountRecord)A_1;
		obj.Write(A_0);
		long written = A_0.BaseStream.Position - start;
		// Short writes are padded with zeros up to 8 bytes; for example, a 5-byte CountRecord gets
		// 3 zero bytes.
		if (written < 8)
		{
			A_0.Write(new byte[8 - written]);
		}
	}
}
