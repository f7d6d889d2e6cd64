/// <summary>
/// Holds SprmRecord items stored as a byte-length prefix followed by the records back to back, and
/// compares two lists element by element in order.
/// </summary>
internal class RecordList : RecordBase
{
	private System.Collections.ArrayList records;

	public System.Collections.ArrayList Records
	{
		get
		{
			return records;
		}
		set
		{
			records = value;
		}
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		int length = BinaryHelper.hnw(reader);
		// The prefix counts bytes, not records, so parsing runs until the position reaches the end
		// of the block. Records are appended to the current list, which is not cleared first.
		long end = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < end)
		{
			SprmRecord record = new SprmRecord();
			record.__n5feceb66ffc86f38d952786c(reader);
			Records.Add(record);
		}
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		// Sums GetSize first so the prefix equals what the second loop writes; record sizes 3 and
		// 5 give 8.
		int length = 0;
		foreach (SprmRecord record in Records)
		{
			length += record.GetSize();
		}
		BinaryHelper.hnu(writer, length);
		foreach (SprmRecord record in Records)
		{
			record.__n353767b239099863e13ca954(writer);
		}
	}

	public override bool Equals2(object obj)
	{
		RecordList other = obj as RecordList;
		if (other == null)
		{
			return false;
		}
		// Lists of different length are unequal; otherwise pairs are compared with Equals, so
		// order matters.
		if (Records.Count != other.Records.Count)
		{
			return false;
		}
		for (int i = 0; i < Records.Count; i++)
		{
			if (!Records[i].Equals(other.Records[i]))
			{
				return false;
			}
		}
		return true;
	}

	public RecordList()
	{
		records = new System.Collections.ArrayList();
	}
}
