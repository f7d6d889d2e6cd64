/*
 * Reads and writes a run of PrlEntry records padded to an even byte count. When reading, Flags
 * holds the byte count of the entries.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordList : RecordBase
{
	private ArrayList records;
	private ushort flags;

	public ArrayList Records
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

	internal ushort Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	protected override void ReadEntries(BinaryReader A_0)
	{
		// Flags is a byte count here. With Flags 7, entries are read through 7 bytes and then one
		// pad byte follows, 8 in all.
		var endPos = A_0.BaseStream.Position + this.Flags;

		while(A_0.BaseStream.Position < endPos)
		{
			var nd = new PrlEntry();
			nd.Deserialize(A_0);
			this.records.Add(nd);
		}

		if (this.Flags % 2 != 0)
		{
			A_0.ReadByte();
		}
	}

	protected override void WriteEntries(BinaryWriter A_0)
	{
		// An odd number of written bytes is padded with a trailing zero byte.
		var pos = A_0.BaseStream.Position;

		foreach (PrlEntry tablexAutoFmtItem in this.records)
		{
			tablexAutoFmtItem.Serialize(A_0);
		}

		if ((A_0.BaseStream.Position - pos) % 2 == 1)
		{
			A_0.Write((byte)0);
		}
	}

	public RecordList()
	{
		this.records = new ArrayList();
	}
}
