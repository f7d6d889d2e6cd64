/*
 * Builds an 18-byte packet whose bytes 10–13 start as all ones. TryWriteEntries then writes the
 * collection's cached index over them and puts a formula count in bytes 14–17.
 */
using System;
using System.Text;

internal class ItemListPacket : PacketBase
{
    internal ItemListPacket()
    {
        Tag(434);
        Size(18);
        data = new byte[18];
        data[0] = 4;
        for (int i = 10; i < 14; i++)
        {
            data[i] = byte.MaxValue;
        }
    }


    internal bool TryWriteEntries(CellRangeCollection3 collection)
    {
        int num = 0;
        // Each non-clean formula is counted once if any of its ranges is a RangeBounds; the break
        // prevents counting it twice. When the count is zero, only the index is written and false
        // is returned.
        for (int i = 0; i < collection.Count; i++)
        {
            SharedFormula formula = collection[i];
            if (formula.IsClean)
            {
                continue;
            }
            for (int j = 0; j < formula.Ranges.Count; j++)
            {
                if (formula.Ranges[j] is RangeBounds)
                {
                    num++;
                    break;
                }
            }
        }
        Array.Copy(BitConverter.GetBytes(collection.CachedIndex), 0, data, 10, 4);
        if (num != 0)
        {
            Array.Copy(BitConverter.GetBytes(num), 0, data, 14, 4);
            return true;
        }
        return false;
    }
}
