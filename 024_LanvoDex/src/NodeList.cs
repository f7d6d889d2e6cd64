/*
 * A composite node that holds an ordered list of child Prototypes and an optional Matrix2 owner.
 * Accept forwards a MessageProcessor to each child in index order through Apply. Clone returns a
 * copy whose child list is cloned item by item.
 */
using System;
using System.Collections;

internal abstract class NodeList : Prototype
{
	private Matrix2 owner;

	private ArrayList items = new ArrayList();

	public Prototype this[int index]
	{
		get
		{
			return (Prototype)items[index];
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return items.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Matrix2 Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOwner(Matrix2 value)
	{
		owner = value;
	}

	public override void Accept(MessageProcessor processor)
	{
		int i = 0;

		// Count() is checked on every pass, so a child added during the visit is also visited.
		while (i < Count())
		{
			this[i].Apply(processor);
			i++;
		}
	}

	public override Prototype Clone()
	{
		// MemberwiseClone copies field values, so the clone refers to the same owner.
		NodeList obj = (NodeList)MemberwiseClone();
		ArrayList arrayList = new ArrayList();
		int i = 0;
		while (i < items.Count)
		{
			Prototype item = (Prototype)items[i];
			arrayList.Insert(i, item.Clone());
			i++;
		}
		// A new list of cloned children replaces the copied list reference, so adding to the clone
		// does not change the original.
		obj.items = arrayList;
		return obj;
	}

	public int Add(Prototype item)
	{
		// Returns the index at which the item was stored.
		return items.Add(item);
	}

	protected NodeList()
	{
	}
}
