/*
 * Holds an ordered list of stored items, loads them from a binary section, writes them back as an
 * Int32 count followed by each item, and maps names to list indices.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using WelriTec.Core.DataStreamParser.Escher;

[DefaultMember("Item")]
internal class ObjectCollection : IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	/// <summary>
	/// A zero mtu skips reading; otherwise the reader seeks to mtt, reads the count, then appends
	/// that many items after any already held.
	/// </summary>
	internal void ReadItems(BinaryReader reader, DataSection section)
	{
		if (section.mtu == 0)
		{
			return;
		}
		reader.BaseStream.Position = section.mtt;
		int count = reader.ReadInt32();
		int index = 0;
		while (true)
		{
			if (index >= count)
			{
				return;
			}
			items.Add(new StoredItem(reader));
			index++;
		}
	}

	/// <summary>
	/// Returns a section built from the start position and the number of bytes written.
	/// </summary>
	internal DataSection WriteItems(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		writer.Write(items.Count);
		foreach (StoredItem item in items)
		{
			item.hyg(writer);
		}
		return new DataSection(start, (int)(writer.BaseStream.Position - start));
	}

	[SpecialName]
	public StoredItem GetItem(int index)
	{
		return (StoredItem)items[index];
	}

	internal void AddItem(ItemBase item)
	{
		items.Add(item);
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	[SpecialName]
	internal int Count()
	{
		return items.Count;
	}

	/// <summary>
	/// Linear search by name; with three items and no match, a new StoredItem is appended and 3 is
	/// returned.
	/// </summary>
	internal int IndexOfName(string name)
	{
		int i = 0;
		while (i < items.Count)
		{
			StoredItem item = (StoredItem)items[i];
			if (item.hyh() == name)
			{
				return i;
			}
			i++;
		}
		StoredItem newItem = new StoredItem(name);
		items.Add(newItem);
		return items.Count - 1;
	}
}
