/*
 * Parses a header followed by as many EntryItem records as the stream holds, and writes them back
 * in the same order.
 */
using System;
using System.Collections;
using System.IO;

internal class ContainerRecord : RecordBase
{
	private ActionDictionary2 header;

	private ArrayList entries;

	public ContainerRecord()
	{
		header = new ActionDictionary2();
		entries = new ArrayList();
	}

	protected override void Read(BinaryReader A_0)
	{
		Header().__n5feceb66ffc86f38d952786c(A_0);
		// The loop stops at end of stream or at the first entry whose read throws. That partial
		// entry is dropped, and the stream stays at the point where the read failed.
		while (true)
		{
			if (A_0.BaseStream.Position < A_0.BaseStream.Length)
			{
				try
				{
					EntryItem entryItem = new EntryItem();
					entryItem.__n5feceb66ffc86f38d952786c(A_0);
					Entries().Add(entryItem);
					continue;
				}
				catch (Exception)
				{
				}
			}
			break;
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		ActionDictionary2 actionDictionary = Header();
		actionDictionary.__n06de973bb45531d52cdbd483(A_0);
		// Entries must hold only EntryItem objects, because each one is cast here.
		foreach (EntryItem item in Entries())
		{
			item.__n06de973bb45531d52cdbd483(A_0);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ActionDictionary2 Header()
	{
		return header;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Entries()
	{
		return entries;
	}
}
