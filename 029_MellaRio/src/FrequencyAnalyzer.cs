/*
 * Finds the most frequent non-null value in an array, looking one level into nested arrays. A
 * Hashtable keeps the count for each value and an ArrayList keeps first-seen order. A null input
 * returns null, a non-array input is returned unchanged, and an array with no non-null values
 * returns null.
 */
using System;
using System.Collections;

internal class FrequencyAnalyzer
{
	internal static object FindMostFrequentItem(object value)
	{
		if (value == null)
		{
			return null;
		}
		Hashtable hashtable = new Hashtable();
		ArrayList arrayList = new ArrayList();
		if (!(value is Array))
		{
			return value;
		}
		Array array = (Array)value;
		for (int index = 0; index < array.Length; index++)
		{
			object item = array.GetValue(index);
			if (item == null)
			{
				continue;
			}
			// Only one level is flattened; an array nested two deep is counted as a single key by
			// its own Equals.
			if (item is Array)
			{
				Array innerArray = (Array)item;
				for (int innerIndex = 0; innerIndex < innerArray.Length; innerIndex++)
				{
					object element = innerArray.GetValue(innerIndex);
					if (element == null)
					{
						continue;
					}
					object elementCount = hashtable[element];
					if (elementCount == null)
					{
						hashtable.Add(element, 1);
						arrayList.Add(element);
					}
					else
					{
						hashtable[element] = (int)elementCount + 1;
					}
				}
			}
			else
			{
				object itemCount = hashtable[item];
				if (itemCount == null)
				{
					hashtable.Add(item, 1);
					arrayList.Add(item);
				}
				else
				{
					hashtable[item] = (int)itemCount + 1;
				}
			}
		}
		object result = null;
		int maxCount = 0;
		// The strict greater-than means a tie goes to the value seen first, so for [1, [2, 2], 1]
		// the result is 2 (count 2, seen before the second 1).
		foreach (object candidate in arrayList)
		{
			int count = (int)hashtable[candidate];
			if (count > maxCount)
			{
				maxCount = count;
				result = candidate;
			}
		}
		return result;
	}
}
