/*
 * Keeps sprcc items in insertion order in an ArrayList and searches them linearly. FindKey,
 * IndexOfKey and GetByKey each walk positions 0 to GetCount()-1 through GetItem and stop at the
 * first match, so with duplicate keys the earliest item wins.
 */
using System;
using System.Collections;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.ResourceMgr;

internal class KeyedItemCollection : IEnumerable
{
	private ArrayList items = new ArrayList();

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	/// <summary>
	/// Returns the new item's position, which equals the count before the call; the third Add
	/// returns 2.
	/// </summary>
	public int Add(sprcc item)
	{
		return items.Add(item);
	}

	/// <summary>
	/// Returns the key a() reports for the first item whose a(item) test passes, not its position,
	/// and -1 when none passes.
	/// </summary>
	public int FindKey(sprcc item)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			if (GetItem(i).a(item))
			{
				return GetItem(i).a();
			}
		}
		return -1;
	}

	public int IndexOfKey(ushort key)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			if (GetItem(i).a() == key)
			{
				return i;
			}
		}
		return -1;
	}

	public sprcc GetByKey(ushort key)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			if (GetItem(i).a() == key)
			{
				return GetItem(i);
			}
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprcc GetItem(int index)
	{
		int messageId = 7;
		// Both negative indexes and an index equal to the count are rejected, and the bad index is
		// formatted into the message.
		if (index >= 0 && index < items.Count)
		{
			return items[index] as sprcc;
		}
		throw new ArgumentOutOfRangeException(string.Format(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageId)), index));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItem(int index, sprcc item)
	{
		int messageId = 18;
		if (index >= 0 && index < items.Count)
		{
			items[index] = item;
			return;
		}
		throw new ArgumentOutOfRangeException(string.Format(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageId)), index));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCount()
	{
		return items.Count;
	}
}
