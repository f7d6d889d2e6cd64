/*
 * Holds a list of ItemRecord entries preceded by a 16-bit count. Read treats the limit as the byte
 * length of the whole block and loads items until that end is reached, so the stored count does
 * not stop the loop. Recalculate rebuilds the limit from the item sizes.
 */
using System;
using System.Collections;
using System.IO;

internal class ItemList2 : BinaryRecord
{
    internal ArrayList GetItems()
    {
        return items;
    }
    internal int GetCount()
    {
        return count;
    }
    internal void SetCount(int A_0)
    {
        count = A_0;
    }
    internal int GetLimit()
    {
        return limit;
    }
    internal void SetLimit(int A_0)
    {
        limit = A_0;
    }
    protected override void Read(BinaryReader A_0)
    {
        // The end is fixed before the count is read, so the limit includes the two count bytes.
        // For example, a limit of 10 at position 100 gives an end of 110, and items are read from
        // 102.
        long end = A_0.BaseStream.Position + GetLimit();
        SetCount(ByteConverter.ReadUInt16(A_0));
        // With a limit of 2 or less, this loop reads no items.
        while (A_0.BaseStream.Position < end)
        {
            ItemRecord item = new ItemRecord();
            item.Load(A_0);
            GetItems().Add(item);
        }
    }
    protected override void Write(BinaryWriter A_0)
    {
        // When isLoaded is set, the count is left out and only the items are written.
        if (!isLoaded)
        {
            ByteConverter.WriteUInt16(A_0, GetCount());
        }
        foreach (ItemRecord item in GetItems())
        {
            item.Save(A_0);
        }
    }
    /// <summary>
    /// Lists are equal only if the count, the limit and every item in order match.
    /// </summary>
    public override bool Equals4(object A_0)
    {
        ItemList2 other = A_0 as ItemList2;
        if (other == null)
        {
            return false;
        }
        if (GetCount() != other.GetCount())
        {
            return false;
        }
        if (GetLimit() != other.GetLimit())
        {
            return false;
        }
        if (GetItems().Count != other.GetItems().Count)
        {
            return false;
        }
        for (int i = 0; i < GetItems().Count; i++)
        {
            if (!GetItems()[i].Equals(other.GetItems()[i]))
            {
                return false;
            }
        }
        return true;
    }
    internal bool isLoaded;
    private ArrayList items = new ArrayList();
    private int count;
    private int limit;

    internal void Recalculate()
    {
        // The limit starts at 2 for the count bytes, and each item's size is added. Items of sizes
        // 3 and 5 give 10.
        SetLimit(2);
        foreach (ItemRecord item in GetItems())
        {
            SetLimit(GetLimit() + item.GetSize());
        }
    }
}
