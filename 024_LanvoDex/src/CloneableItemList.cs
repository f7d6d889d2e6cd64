/*
 * Holds an ordered list of styled items, each covering an inclusive index range, and maps indices
 * through them, falling back to a fixed position. The list can be deep-copied and written in order
 * into a PdfArray.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Reflection;

[DefaultMember("Item")]
internal class CloneableItemList : CopyableList
{
	private List<StyledItem> items;

	private int position;

	public CloneableItemList(int position)
	{
		items = new List<StyledItem>();
		this.position = position;
	}

	public int Position()
	{
		return position;
	}

	public override int GetItem(int index)
	{
		int num = Position();
		foreach (StyledItem current in items)
		{
			if (index < current.GetStart())
			{
				continue;
			}
			if (index > current.GetEnd())
			{
				continue;
			}
			// Later matches overwrite earlier ones, so the last containing item wins: with ranges
			// 0–10 and 5–20, index 7 maps through the second.
			num = current.Map(index);
		}
		return num;
	}

	public override int Count()
	{
		return items.Count;
	}

	public void Add(StyledItem item)
	{
		int num = 16;
		if (item == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString(string.Empty, num));
		}
		items.Add(item);
	}

	public override CopyableList Clone()
	{
		CloneableItemList list = MemberwiseClone() as CloneableItemList;
		// The copy gets its own list of cloned items instead of sharing them.
		list.items = new List<StyledItem>(items.Count);
		foreach (StyledItem current in items)
		{
			list.items.Add((StyledItem)current.Clone());
		}
		return list;
	}

	internal override PdfArray Flatten()
	{
		PdfArray array = new PdfArray();
		foreach (StyledItem current in items)
		{
			current.WriteTo(array);
		}
		return array;
	}
}
