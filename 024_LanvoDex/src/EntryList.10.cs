/*
 * Holds a list of ItemRecord entries in an ArrayList. The list is filled by reading records one
 * after another until the end of the stream, and written back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class EntryList : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Entries()
	{
		return qlz;
	}

	public EntryList()
	{
		qlz = new ArrayList();
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		// Any exception ends reading without an error. An entry is added only after its read
		// finishes, so the records parsed before the failure are kept.
		try
		{
			while (true)
			{
				if (reader.BaseStream.Position == reader.BaseStream.Length)
				{
					break;
				}
				ItemRecord entry = new ItemRecord();
				entry.__n19581e27de7ced00ff1ce50b(reader);
				Entries().Add(entry);
			}
		}
		catch (Exception)
		{
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		foreach (ItemRecord item in Entries())
		{
			item.__n19581e27de7ced00ff1ce50b(writer);
		}
	}
}
