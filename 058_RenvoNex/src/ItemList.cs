/*
 * An array list of Range entries that maps a start key to its end.
 */
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections;
[DefaultMember("Item")]
internal class ItemList : ArrayList
{
	internal int FindIndexByKey(int key)
	{
		// Scans in order and returns the End of the first Range whose Start equals key, or -1 if
		// no Range matches.
		for (int index = 0; index < base.Count; index++)
		{
			if (this.GetItem(index).Start == key)
			{
				return this.GetItem(index).End;
			}
		}
		return -1;
	}
	[SpecialName]
	internal Range GetItem(int index)
	{
		// Uses as, so an element that is not a Range comes back as null.
		return base[index] as Range;
	}
	[SpecialName]
	internal void SetItem(int index, Range value)
	{
		base[index] = value;
	}
}
