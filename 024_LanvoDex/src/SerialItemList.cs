/*
 * Holds a list of SerialItem entries read until the stream position reaches its length and written
 * back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class SerialItemList : EntryBase
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public ArrayList Items()
	{
		return vuz;
	}

	public SerialItemList()
	{
		vuz = new ArrayList();
	}

	protected override void ReadItems(BinaryReader reader)
	{
		// Any exception ends reading quietly, keeping the items added so far.
		try
		{
			while (reader.BaseStream.Position != reader.BaseStream.Length)
			{
				SerialItem item = new SerialItem();
				item.__n5feceb66ffc86f38d952786c(reader);
				Items().Add(item);
			}
		}
		catch (Exception)
		{
		}
	}

	protected override void WriteItems(BinaryWriter writer)
	{
		foreach (SerialItem item in Items())
		{
			item.__n353767b239099863e13ca954(writer);
		}
	}
}
