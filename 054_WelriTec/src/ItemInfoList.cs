/*
 * ArrayList of lb items with a typed indexer. It also sums the lengths of each item's ᜅ() and
 * reaches a BinaryBlob from the last item.
 */
using System.Collections;

internal class ItemInfoList : ArrayList
{
	public new lb this[int index]
	{
		get
		{
			return (lb)base[index];
		}
	}

	internal lb Last
	{
		get
		{
			// On an empty list this index is -1, so ArrayList throws.
			return this[base.Count - 1];
		}
	}

	internal int TotalNameLength()
	{
		int total = 0;
		for (int i = 0; i < base.Count; i++)
		{
			total += this[i].ᜅ().Length;
		}
		return total;
	}

	internal BinaryBlob LastItemInfo()
	{
		return Last.ᜆ().ᜁ()
			.ᜁ();
	}
}
