/*
 * Reduces a list of TypedEntry objects to at most one entry per entry type, ordered by type
 * through a SortedList. Null or empty input gives a new empty list.
 */
using System;
using System.Collections;

internal class TypedEntryCollector
{
    internal static ICollection CollectDistinct(ArrayList entries)
    {
        if (entries == null)
        {
            return new ArrayList(0);
        }
        if (entries.Count != 0)
        {
            SortedList result = new SortedList();
            IEnumerator enumerator = entries.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    TypedEntry entry = (TypedEntry)enumerator.Current;
                    // Entries whose type is 0 are dropped.
                    if ((int)entry.GetEntryType() == 0)
                    {
                        continue;
                    }
                    // For a repeated type the first entry is kept unless the new one is an
                    // OverrideEntry, which replaces it. For example, A(2), B(1), C override(2),
                    // D(2) yield B then C.
                    if (result.ContainsKey(entry.GetEntryType()))
                    {
                        if (IsNotOverride(entry))
                        {
                            continue;
                        }
                        result.Remove(entry.GetEntryType());
                    }

                    result.Add(entry.GetEntryType(), entry);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // The values come back ordered by key, not in input order.
            return result.Values;
        }
        return new ArrayList(0);
    }

    private static bool IsNotOverride(TypedEntry entry)
    {
        return !(entry is OverrideEntry);
    }
}
