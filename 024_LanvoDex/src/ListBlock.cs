/*
 * Reads and writes a list block laid out as 511 bytes of extras, items and zero padding, followed
 * by the item count. Reading fetches that count first, since it decides how many entries follow.
 */
using System;
using System.Collections;
using System.IO;

internal partial class ListBlock : RecordBase
{
	internal ArrayList Items
	{
		get
		{
			return items;
		}
	}

	internal ArrayList Extras
	{
		get
		{
			return extras;
		}
	}

	internal short ItemLength
	{
		get
		{
			return itemLength;
		}
		set
		{
			itemLength = value;
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		reader.BaseStream.Position += 511L;
		ItemLength = BinaryHelper.iqh(reader);
		reader.BaseStream.Position -= 512L;
		// Uses <= so one more extra than items is read: a count of 3 gives 4 extras and 3 items.
		for (int i = 0; i <= ItemLength; i++)
		{
			Extras.Add(BinaryHelper.iqi(reader));
		}
		for (int i = 0; i < ItemLength; i++)
		{
			ListItem item = new ListItem();
			item.__n5feceb66ffc86f38d952786c(reader);
			Items.Add(item);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		int key = 14;
		// Both checks must pass before anything is written, so a failing block leaves the stream
		// untouched.
		if (Extras.Count - 1 != Items.Count)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		if (Items.Count != ItemLength)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		long start = writer.BaseStream.Position;
		foreach (long extra in Extras)
		{
			BinaryHelper.iqh(writer, extra);
		}
		foreach (ListItem item in Items)
		{
			item.__n06de973bb45531d52cdbd483(writer);
		}
		short written = (short)(writer.BaseStream.Position - start);
		// Content must fit inside the 511 bytes. The rest is zero-filled so the count lands where
		// reading seeks to it.
		if (written >= 511)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		writer.Write(new byte[511 - written]);
		BinaryHelper.iqh(writer, ItemLength);
	}

	public ListBlock()
	{
		items = new ArrayList();
		extras = new ArrayList();
	}
}
