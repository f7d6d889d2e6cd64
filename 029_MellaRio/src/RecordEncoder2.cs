using System;

/// <summary>
/// Record that holds two bytes for every entry of a cell collection
/// </summary>
internal partial class RecordEncoder2 : PacketBase
{
    /// <summary>
    /// Constructor
    /// </summary>
    internal RecordEncoder2()
    {
        Tag(180);
    }


#if MELLARIO_UNSETTLED_CELLCOLLECTION // the cell collection type is held nowhere; nothing calls WriteRecords
    internal void WriteRecords(CellCollection cells)
    {
        CellCollection collection = cells;

        Size((short)(collection.akdl() * 2));
        data = new byte[(int)Size()];

        int offset = 0;
        foreach (SheetEntry entry in collection.akdh)
        {
            System.Array.Copy(BitConverter.GetBytes((short)entry.akfd()), 0, data, offset, 2);
            offset += 2;
        }

    }
#endif

}
