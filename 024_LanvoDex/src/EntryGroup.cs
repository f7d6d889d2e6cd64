/*
 * Reads and writes a length-prefixed run of PrlEntry records whose byte span is held in Total.
 * Reading takes the length value and then entries until Total bytes from the start are used.
 * Writing emits the length unless omitLength is set, then every entry. Recalculate rebuilds Total
 * from the entry sizes, and Equals5 compares entries in order, then Length and Total.
 */
using System.Collections;
using System.IO;

internal class EntryGroup : RecordBase
{
	private ArrayList entries;
	internal bool omitLength;
	private int length;
	private int total;

	internal ArrayList Entries
	{
		get
		{
			return this.entries;
		}
	}

	internal int Length
	{
		get
		{
			return this.length;
		}
		set
		{
			this.length = value;
		}
	}

	internal int Total
	{
		get
		{
			return this.total;
		}
		set
		{
			this.total = value;
		}
	}

	protected override void ReadEntries(BinaryReader A_0)
	{
		// Total must be set before this call; the end is fixed before the length value is read, so
		// Total covers that value too.
		var posEnd = A_0.BaseStream.Position + this.Total;
		this.Length = BinaryHelper.ReadIntValue(A_0);
		while (A_0.BaseStream.Position < posEnd)
		{
			var amd = new PrlEntry();
			amd.Deserialize(A_0);
			this.Entries.Add(amd);
		}
	}

	protected override void WriteEntries(BinaryWriter A_0)
	{
		if (!this.omitLength)
		{
			BinaryHelper.WriteValue(A_0, this.Length);
		}
		foreach (PrlEntry tablexAutoFmtItem in this.Entries)
		{
			tablexAutoFmtItem.Serialize(A_0);
		}
	}

	public override bool Equals5(object A_0)
	{
		var other = A_0 as EntryGroup;

		if (other == null)
		{
			return false;
		}

		if (this.Entries.Count != other.Entries.Count)
		{
			return false;
		}

		for (var i = 0; i < this.Entries.Count; i++)
		{
			if (!((PrlEntry)this.Entries[i]).Equals((PrlEntry)other.Entries[i]))
			{
				return false;
			}
		}

		if (this.Length != other.Length)
		{
			return false;
		}

		if (this.Total != other.Total)
		{
			return false;
		}

		return true;
	}

	internal void Recalculate()
	{
		// With entries of sizes 3, 4 and 5, Total becomes 2 + 12 = 14.
		this.Total = 2;
		foreach (PrlEntry entry in this.Entries)
		{
			this.Total = this.Total + entry.Size;
		}
	}

	public EntryGroup()
	{
		this.entries = new ArrayList();
	}
}
