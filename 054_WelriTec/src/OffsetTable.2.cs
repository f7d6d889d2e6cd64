/*
 * Works on a table of LayoutCell entries: it counts the ranges that cover each entry, merges
 * another table in under shifted keys, and formats the entries as text.
 */
using System;

internal class OffsetTable : RecordBase2
{
    internal OffsetTable(int capacity) : base(capacity)
    {
    }
    protected void MarkDifferences(OffsetTable starts, OffsetTable ends)
    {
        // Sets each cell's jte to the number of non-empty start/end ranges containing its offset.
        // The scan stops at the first range starting past that offset.
        int length = dlu();
        for (int num = 0; num < length; num++)
        {
            int offset = dmb(num);
            LayoutCell cell = (LayoutCell)dlr(num);
            cell.jte = 0;
            for (int i = 0; i < length; i++)
            {
                IndexRange range = new IndexRange(starts.dmb(i), ends.dmb(i));
                if (!range.IsEmpty() && range.Contains(offset))
                {
                    cell.jte++;
                }
                if (range.Start > offset)
                {
                    break;
                }
            }
        }
    }
    internal void Shift(OffsetTable source, int delta)
    {
        // The count is taken once, so each copied cell's jtf grows by this table's original size.
        // Source key 5 with delta 10 lands at 15.
        int count = dlu();
        for (int i = 0; i < source.dlu(); i++)
        {
            LayoutCell cell = (LayoutCell)source.dlr(i);
            cell.jtf += count;
            int key = source.dmb(i);
            dlv(delta + key, cell);
        }
    }
    internal string Describe()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < dlu(); i++)
        {
            LayoutCell cell = (LayoutCell)dlr(i);
            // Each entry is written as offset-jtf-jte plus a colon, for example "5-3-1:".
            builder.AppendFormat(@"{0}-{1}-{2}:", dmb(i), cell.jtf, cell.jte);
        }
        return builder.ToString();
    }
}
