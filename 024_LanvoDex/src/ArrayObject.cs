/*
 * Reads and writes a record body made of a length field, a short count, a list of shorts and a run
 * of Record entries, kept in two ArrayLists. ReadContent rebuilds both lists from the stream, and
 * WriteContent emits them with a length derived from their current sizes.
 */
using System.Collections;
using System.IO;

internal class ArrayObject : RecordBase
{
	internal short ShortCount
	{
		get
		{
			return this.shortCount;
		}
		set
		{
			this.shortCount = value;
		}
	}

	internal ArrayList ShortValues
	{
		get
		{
			return this.shortValues;
		}
		set
		{
			this.shortValues = value;
		}
	}

	internal ArrayList Records
	{
		get
		{
			return this.records;
		}
		set
		{
			this.records = value;
		}
	}

	private int RecordLength
	{
		get
		{
			// Bytes counted by the length field are 3 fixed bytes, 2 per short and 20 per record,
			// so 2 shorts and 1 record give 27, and 26 is written.
			return 3 + this.ShortValues.Count * 2 + this.Records.Count * 20;
		}
	}

	protected override void ReadContent(BinaryReader A_0)
	{
		// Clearing first lets the same object be read again without keeping earlier entries.
		this.ShortValues.Clear();
		this.Records.Clear();
		int num2 = StreamHelper.fgg(A_0);
		// Records are read until the stream reaches this end position, which is computed from the
		// length field.
		long num3 = A_0.BaseStream.Position + (long)num2 - 1L;
		this.ShortCount = StreamHelper.fge(A_0);
		// The inclusive bound reads ShortCount + 1 values, so a count of 0 still reads one short.
		for (int i = 0; i <= (int)this.ShortCount; i++)
		{
			this.ShortValues.Add(A_0.ReadInt16());
		}
		while (num3 > A_0.BaseStream.Position)
		{
			Record spr = new Record();
			spr.__n19581e27de7ced00ff1ce50b(A_0);
			this.Records.Add(spr);
		}
	}

	protected override void WriteContent(BinaryWriter A_0)
	{
		StreamHelper.fge(A_0, this.RecordLength - 1);
		StreamHelper.fge(A_0, this.ShortCount);
		foreach (object obj in this.ShortValues)
		{
			short value = (short)obj;
			A_0.Write(value);
		}
		foreach (object obj2 in this.Records)
		{
			Record spr = (Record)obj2;
			spr.__n19581e27de7ced00ff1ce50b(A_0);
		}
	}

	public ArrayObject()
	{
		this.shortValues = new ArrayList();
		this.records = new ArrayList();
	}

	private short shortCount;

	private ArrayList shortValues;

	private ArrayList records;
}
