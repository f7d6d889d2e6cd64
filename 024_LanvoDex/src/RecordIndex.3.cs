/*
 * Pairs a list of long values (fiq) with a list of ObjectRecord entries (fis), each with a fixed
 * stride. Both constructors call fiv(26). FindRecord searches the values linearly and returns the
 * record at the matching position.
 */
using System.Collections;
using System.IO;

internal class RecordIndex : SerializableBase
{
	public RecordIndex(long A_0)
		: base(A_0)
	{
		this.fiv(26L);
	}

	public RecordIndex()
	{
		this.fiv(26L);
	}

	internal ArrayList Offsets
	{
		get
		{
			return this.fiq;
		}
	}

	internal ArrayList Records
	{
		get
		{
			return this.fis;
		}
	}

	protected override object ReadValue(BinaryReader A_0)
	{
		return BinaryCodec.fki(A_0);
	}

	protected override object ReadRecord(BinaryReader A_0)
	{
		long position = A_0.BaseStream.Position;
		ObjectRecord spr = new ObjectRecord();
		spr.__n5feceb66ffc86f38d952786c(A_0);
		// Moves the stream to a fixed stride of fiu() bytes from the record start, whatever the
		// record actually consumed.
		A_0.BaseStream.Position = position + (long)this.fiu();
		return spr;
	}

	protected override void WriteValue(BinaryWriter A_0, object A_1)
	{
		BinaryCodec.fkh(A_0, (long)A_1);
	}

	protected override void WriteRecord(BinaryWriter A_0, object A_1)
	{
		long position = A_0.BaseStream.Position;
		ObjectRecord spr = (ObjectRecord)A_1;
		spr.__n353767b239099863e13ca954(A_0);
		long num = A_0.BaseStream.Position - position;
		// A record shorter than 22 bytes is zero-padded to 22. A longer one is left as written.
		if (num < 22L)
		{
			A_0.Write(new byte[22L - num]);
		}
	}

	internal ObjectRecord FindRecord(long A_0)
	{
		int num = -1;
		int i = 0;
		while (i < this.fiq.Count)
		{
			if ((long)this.fiq[i] != A_0)
			{
				i++;
			}
			else
			{
				num = i;
				break;
			}
		}
		// Returns null when no value matches. With duplicate values, the first match wins.
		if (num == -1)
		{
			return null;
		}
		return this.Records[num] as ObjectRecord;
	}
}
