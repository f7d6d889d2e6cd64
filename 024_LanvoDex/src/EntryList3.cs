/*
 * Holds a list of named entries and reads or writes it as a count, a zero field, then each entry
 * in order. A name lookup matches either of the two names each entry returns.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class EntryList3 : RecordBase
{
	private ArrayList entries;

	public EntryList3()
	{
		entries = new ArrayList();
	}

	internal ArrayList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	internal int AddEntry(EntryInfo info)
	{
		return Entries.Add(new NamedEntry(info));
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		Entries.Clear();
		short num = reader.ReadInt16();
		// The second 16-bit value must be zero. Any other value throws, and the list has already
		// been cleared by then.
		if (reader.ReadInt16() != 0)
		{
			throw new Exception(PdfNamedAction.b("盆儜䤟晍殏毑±", 12));
		}
		for (int i = 0; i < num; i++)
		{
			NamedEntry value = new NamedEntry();
			value.__n5feceb66ffc86f38d952786c(reader);
			Entries.Add(value);
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, Entries.Count);
		BinaryHelper.hxp(writer, 0);
		foreach (NamedEntry item in Entries)
		{
			item.__n06de973bb45531d52cdbd483(writer);
		}
	}

	internal int IndexOfName(string name)
	{
		foreach (NamedEntry entry in Entries)
		{
			if (entry.agaf() == name || entry.agag() == name)
			{
				// Gives the position of the first matching entry, or -1 when none matches or the
				// list is empty.
				return Entries.IndexOf(entry);
			}
		}
		return -1;
	}
}
