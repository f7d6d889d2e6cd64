/*
 * Reads and writes a list of RecordEntry objects preceded by a 32-bit total byte size. Reading
 * keeps taking entries until the stream reaches the position after the size field plus that size.
 * Writing first sums every entry's GetSize so the prefix matches the bytes that follow.
 */
using System;
using System.Collections;
using System.IO;

internal partial class RecordList : Record
{
	public ArrayList Records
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
	protected override void ReadBody(BinaryReader reader)
	{
		int size = NumberIo.ReadInt32(reader);
		long end = reader.BaseStream.Position + size;
		while (reader.BaseStream.Position < end)
		{
			RecordEntry entry = new RecordEntry();
			entry.Read(reader);
			Records.Add(entry);
		}
	}
	protected override void WriteBody(BinaryWriter writer)
	{
		int size = 0;
		foreach (RecordEntry entry in Records)
		{
			size += entry.GetSize();
		}
		NumberIo.Write(writer, size);
		foreach (RecordEntry entry in Records)
		{
			entry.Write(writer);
		}
	}
	/// <summary>
	/// Two lists are equal only when they have the same number of entries and each pair, taken in
	/// order, is equal by Equals.
	/// </summary>
	public override bool Equals2(object obj)
	{
		RecordList other = obj as RecordList;
		if (other == null)
		{
			return false;
		}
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
		records = new ArrayList();
	}
}
