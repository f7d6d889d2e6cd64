/*
 * Returns the most common non-null element of an array, looking one level into nested arrays, and
 * returns any non-array value unchanged. Counts are kept in a Hashtable, so equality follows
 * Equals and GetHashCode, and a boxed int 1 and a double 1.0 count separately.
 */
using System;
using System.Collections;

internal class FrequentItemFinder
{
    internal static object FindMostFrequent(object value)
    {
        if (value == null)
            return null;

        Hashtable counts = new Hashtable();
        // The order list keeps first-seen order, which decides ties.
        ArrayList order = new ArrayList();
        if (!(value is Array))
            return value;

        Array items = (Array)value;
        for (int index = 0; index < items.Length; index++)
        {
            object item = items.GetValue(index);
            // Null items are skipped, so an empty array or one holding only nulls returns null.
            if (item == null)
                continue;

            // Nested elements are counted alongside top-level ones, and arrays nested deeper still
            // are counted as single items.
            if (item is Array)
            {
                Array innerItems = (Array)item;
                for (int innerIndex = 0; innerIndex < innerItems.Length; innerIndex++)
                {
                    object innerItem = innerItems.GetValue(innerIndex);
                    if (innerItem == null)
                        continue;
                    object innerCount = counts[innerItem];
                    if (innerCount == null)
                    {
                        counts.Add(innerItem, 1);
                        order.Add(innerItem);
                    }
                    else
                        counts[innerItem] = (int)innerCount + 1;
                }
            }
            else
            {
                object count = counts[item];
                if (count == null)
                {
                    counts.Add(item, 1);
                    order.Add(item);
                }
                else
                    counts[item] = (int)count + 1;
            }
        }

        object result = null;
        int maxCount = 0;
        foreach (object candidate in order)
        {
            int candidateCount = (int)counts[candidate];
            // The strict comparison keeps the earliest candidate on a tie. Example: [a, [b, a], b]
            // gives a and b two each, and a wins.
            if (candidateCount > maxCount)
            {
                maxCount = candidateCount;
                result = candidate;
            }
        }
        return result;
    }
}
