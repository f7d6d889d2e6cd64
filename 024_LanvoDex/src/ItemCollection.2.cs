/*
 * Wraps an untyped ArrayList of NamedItem objects, providing indexed access, a count, and linear
 * scans that test or match items by their atqp(), atqm and atqn members.
 */
using System;
using System.Collections;

[global::System.Reflection.DefaultMember("Item")]
internal class ItemCollection
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public NamedItem GetItem(int index)
	{
		// The cast throws if a non-NamedItem is stored; an out-of-range index throws from
		// ArrayList.
		return (NamedItem)this.items[index];
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetItem(int index, NamedItem item)
	{
		this.items[index] = item;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return this.items.Count;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool AnyPending()
	{
		// Stops at the first item whose atqp() is true, so the remaining items are not tested; an
		// empty collection gives false.
		int num = 0;
		while (num < this.items.Count)
		{
			if (this.GetItem(num).atqp())
			{
				return true;
			}
			num++;
		}
		return false;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int CountPending()
	{
		// Unlike AnyPending, this tests every item and counts the true results.
		int num = 0;
		int num2 = 0;
		while (num2 < this.items.Count)
		{
			if (this.GetItem(num2).atqp())
			{
				num++;
			}
			num2++;
		}
		return num;
	}

	public void Add(NamedItem item)
	{
		this.items.Add(item);
	}

	public NamedItem FindByKind(int kind)
	{
		int num = 0;
		while (num < this.items.Count)
		{
			// Returns the first match in insertion order, or null when no item matches.
			if (this.GetItem(num).atqm == kind)
			{
				return this.GetItem(num);
			}
			num++;
		}
		return null;
	}

	public NamedItem FindByName(string name)
	{
		int num = 0;
		while (num < this.items.Count)
		{
			// String equality here is ordinal and case-sensitive, and a null name matches an item
			// whose atqn is null.
			if (this.GetItem(num).atqn == name)
			{
				return this.GetItem(num);
			}
			num++;
		}
		return null;
	}

	private readonly ArrayList items = new ArrayList();
}
