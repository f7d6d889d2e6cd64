/*
 * Keeps an ordered list of NamedItem objects that can be appended, replaced by index, removed,
 * cleared, enumerated or looked up by name. Add and SetItem reject null with
 * ArgumentNullException, and they are the only ways items are inserted, so every stored element
 * casts back to NamedItem.
 */
using System;
using System.Collections;
using WelriTec;

[System.Reflection.DefaultMember("Item")]
internal class NamedItemCollection : IEnumerable
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return this.items.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal NamedItem GetItem(int index)
	{
		return (NamedItem)this.items[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetItem(int index, NamedItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("䧐ⵓㅕ憗摙࡛ٝݟࡡݣᥥݧᥩݫݭ߯ऱճܵத੷׹㽻\u09fd௿䁁䵃唅", 17));
		}
		this.items[index] = item;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal NamedItem FindByName(string name)
	{
		// A linear scan that returns the first item whose name equals the argument, so with
		// duplicate names the earliest one added wins, and null when nothing matches.
		foreach (object obj in this.items)
		{
			NamedItem result = (NamedItem)obj;
			if (result.GetName() == name)
			{
				return result;
			}
		}
		return null;
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	internal int Add(NamedItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("䧐ⵓㅕ憗摙࡛ݝݟݡݣᥥݧᥩݫݭ߯ऱճܵத੷׹㽻\u09fd௿䁁䵃唅", 15));
		}
		return this.items.Add(item);
	}

	internal void Clear()
	{
		this.items.Clear();
	}

	internal void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
	}

	private readonly ArrayList items = new ArrayList();
}
