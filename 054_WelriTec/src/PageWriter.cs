/*
 * Collects lists of replacement nodes, each keyed by the position of an existing node in a
 * GroupElement, and later splices them into that GroupElement. AddEntry must be called for all
 * entries before WriteEntries, which sorts them and inserts each list at its recorded position,
 * optionally removing the original node first.
 */
using System;
using System.Collections;

internal class PageWriter
{
    private readonly GroupElement language;

    /// <summary>
    /// Entries with fewer replacement nodes than this are ignored; the one-argument constructor
    /// sets it to 2.
    /// </summary>
    private readonly int minLen;

    private readonly ArrayList wordStats;

    internal PageWriter(GroupElement A_0)
        : this(A_0, 2)
    {
    }

    internal PageWriter(GroupElement A_0, int A_1)
    {
        language = A_0;
        minLen = A_1;
        wordStats = new ArrayList();
    }

    internal void AddEntry(ChildNode A_0, ChildNode[] A_1)
    {
        OrderedItem attr = null;
        if (A_1 == null)
            return;
        if (A_1.Length < minLen)
            return;
        attr = new OrderedItem();
        // IndexOf gives -1 when the node is not in language, and then nothing is recorded.
        attr.SetSortOrder(language.IndexOf(A_0));
        if (attr.GetSortOrder() == -1)
            return;
        attr.Nodes = A_1;
        wordStats.Add(attr);
    }

    internal void WriteEntries(bool A_0)
    {
        OrderedItem word = null;
        int num = 0;
        int count;
        OrderedItem[] wordAttrs = SortStats();
        for (int i = 0; i < wordAttrs.Length; ++i)
        {
            word = wordAttrs[i];
            count = word.Nodes.Length;
            if (A_0)
            {
                // The flag decides whether the original node at the recorded position is dropped
                // before its replacements go in.
                language.RemoveAt(word.GetSortOrder());
            }
            for (int j = 0; j < count; ++j)
            {
                language.Insert(word.GetSortOrder() + num, word.Nodes[j]);
            }
            // Each entry shifts later insert positions by count - 1; for example, three nodes add
            // two to the offset.
            num += count - 1;
        }
    }

    private OrderedItem[] SortStats()
    {
        wordStats.Sort();
        return (OrderedItem[])wordStats.ToArray(typeof(OrderedItem));
    }
}
