/*
 * Keeps BarcodeItem entries in a list; GetItem, ItemAt, SetItem and the indexer pass straight to
 * the base list, and ToBuilderArray returns a new array.
 */
using System.Collections.Generic;

internal class PathBuilderList : System.Collections.Generic.List<BarcodeItem>
{
    internal BarcodeItem GetItem(int index) { return this[index]; }
    internal BarcodeItem ItemAt(int index) { return this[index]; }
    internal void SetItem(int index, BarcodeItem item) { this[index] = item; }

	internal PathBuilderList()
	{
	}

	internal PathBuilderList(int capacity)
		: base(capacity)
	{
	}

	internal new BarcodeItem this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = value;
		}
	}

	internal BarcodeItem[] ToBuilderArray()
	{
		return ToArray();
	}
}
