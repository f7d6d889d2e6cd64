using System;
using System.Drawing;

/// <summary>
/// Record holding a list of 16-bit item indexes.
/// </summary>
internal class ItemListRecord2 : PacketBase
{
    /// <summary>
    /// Constructor: inits our record.
    /// </summary>
    internal ItemListRecord2()
    {
        Tag(180);
    }

    /// <summary>
    /// Writes the parent index of each item.
    /// </summary>
    internal void WriteItems(RecordList2 dta)
    {
        Size((short)(dta.Count() * 2));
        data = new byte[Size()];
        int off = 0;
        foreach (PivotField2 VARGroup in dta.Items)
        {
            Array.Copy(BitConverter.GetBytes((short)VARGroup.GetParentIndex()), 0, data, off, 2);
            off += 2;
        }
    }
}
