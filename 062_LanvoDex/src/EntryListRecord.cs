/*
 * Holds a counted list of ListEntry items: reading fills Items from a count header followed by
 * that many entries, and writing sets the header count from Items before writing the entries.
 */
using System.IO;
using System.Collections;

internal class EntryListRecord : RecordBase
{
	private readonly CountHeader kyx = new CountHeader();

	private ArrayList kyy = new ArrayList();

	internal ArrayList Items
	{
		get
		{
			return kyy;
		}
		set
		{
			kyy = value;
		}
	}

	protected override void ReadContent(BinaryReader A_0)
	{
		kyx.Read(A_0);
		if (kyx.Count == 0)
		{
			return;
		}
		for (int num = 0; num < kyx.Count; num++)
		{
			ListEntry value = new ListEntry();
			value.Read(A_0);
			kyy.Add(value);
		}
	}

	internal void WriteItemData(BinaryWriter A_0)
	{
		foreach (ListEntry item in Items)
		{
			item.WriteData(A_0);
		}
	}

	protected override void WriteContent(BinaryWriter A_0)
	{
		// Refreshing the count here keeps a later read taking exactly as many entries as are
		// written.
		kyx.Count = Items.Count;
		kyx.Write(A_0);
		foreach (ListEntry item in Items)
		{
			item.Write(A_0);
		}
	}
}
