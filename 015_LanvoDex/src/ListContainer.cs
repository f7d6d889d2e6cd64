/*
 * Reads a header, then ValueReader2 items until the stream ends.
 */
using System;
using System.Collections;
using System.IO;

internal class ListContainer : SerializableBase
{
	private TaggedObjectList header;

	private ArrayList items;

	public TaggedObjectList GetHeader()
	{
		return header;
	}

	public ArrayList GetItems()
	{
		return items;
	}

	public ListContainer()
	{
		header = new TaggedObjectList();
		items = new ArrayList();
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		GetHeader().Read(reader);
		// The loop stops at the end of the stream or at the first item that throws. Items read
		// before that point are kept, the failing item is dropped, and the stream may be left in
		// the middle of it.
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			try
			{
				ValueReader2 item = new ValueReader2();
				item.Read(reader);
				GetItems().Add(item);
			}
			catch (Exception)
			{
				return;
			}
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		GetHeader().Write(writer);
		// The writer emits every held item after the header, with no count, so the reader must
		// rely on the stream length.
		foreach (ValueReader2 item in GetItems())
		{
			item.Write(writer);
		}
	}
}
