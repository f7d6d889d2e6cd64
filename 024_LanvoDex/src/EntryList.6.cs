/*
 * Holds a list of ElementReader entries. ReadItems fills it by reading entries until the stream
 * ends, and WriteItems writes them back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class EntryList : RecordBase
{
	public ArrayList Items()
	{
		return puz;
	}

	public EntryList()
	{
		puz = new ArrayList();
	}

	protected override void ReadItems(BinaryReader reader)
	{
		// Any exception ends the loop silently and keeps the entries already added.
		try
		{
			while (reader.BaseStream.Position != reader.BaseStream.Length)
			{
				ElementReader entry = new ElementReader();
				entry.__n5feceb66ffc86f38d952786c(reader);
				Items().Add(entry);
			}
		}
		catch (Exception)
		{
		}
	}

	protected override void WriteItems(BinaryWriter writer)
	{
		foreach (ElementReader entry in Items())
		{
			entry.__n353767b239099863e13ca954(writer);
		}
	}
}
