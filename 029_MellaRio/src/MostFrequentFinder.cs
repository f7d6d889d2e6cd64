/*
 * Finds the mode of a value that may be an array, flattening one level of nested arrays. Nulls are
 * skipped, and occurrences are counted in a Hashtable keyed by the items themselves. A separate
 * list keeps first-seen order, which the final scan uses to pick the winner. A non-array input is
 * returned as it is.
 */
using System;
using System.Collections;

internal class MostFrequentFinder
{

    // Returns the value that occurs most often in the specified values, nested arrays included.
    internal static object FindMostFrequent(object values)
    {
        if (values == null)
        {
            return null;
        }
        Hashtable counts = new Hashtable();
        // Keeps each distinct item in first-seen order, so ties resolve to the earliest item.
        ArrayList list = new ArrayList();
        if (!(values is Array))
        {
            return values;
        }
        Array array = (Array)values;
        for (int index = 0; index < array.Length; index++)
        {
            object item = array.GetValue(index);
            if (item == null)
            {
                continue;
            }
            // Only one level is flattened; an array nested deeper is counted as a single item.
            if (item is Array)
            {
                Array innerArray = (Array)item;
                for (int innerIndex = 0; innerIndex < innerArray.Length; innerIndex++)
                {
                    object innerItem = innerArray.GetValue(innerIndex);
                    if (innerItem != null)
                    {
                        // Keys compare with Equals, so a boxed int 1 and a double 1.0 are counted
                        // separately.
                        object innerCount = counts[innerItem];
                        if (innerCount == null)
                        {
                            counts.Add(innerItem, 1);
                            list.Add(innerItem);
                        }
                        else
                        {
                            counts[innerItem] = (int)innerCount + 1;
                        }
                    }
                }
            }
            else
            {
                object count = counts[item];
                if (count == null)
                {
                    counts.Add(item, 1);
                    list.Add(item);
                }
                else
                {
                    counts[item] = (int)count + 1;
                }
            }
        }
        int bestCount = 0;
        object result = null;
        foreach (object current in list)
        {
            int currentCount = (int)counts[current];
            // The strict comparison keeps the first item reaching the top count; an empty array or
            // one holding only nulls returns null.
            if (currentCount > bestCount)
            {
                bestCount = currentCount;
                result = current;
            }
        }
        return result;
    }
}
