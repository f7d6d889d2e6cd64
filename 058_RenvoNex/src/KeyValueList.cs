/*
 * An ArrayList of IntRange items searched as a Start-to-End lookup.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class KeyValueList : ArrayList
{
	internal int FindValue(int key)
	{
		for (int i = 0; i < Count; i++)
		{
			if (GetItem(i).Start == key)
			{
				return GetItem(i).End;
			}
		}
		// Only reached when no item's Start equals the key.
		return -1;
	}

	internal IntRange GetItem(int index)
	{
		return base[index] as IntRange;
	}

	internal void SetItem(int index, IntRange value)
	{
		base[index] = value;
	}
}
