using System;

/// <summary>
/// Record that holds two bytes for every entry of a cell collection
/// </summary>
internal class RecordEncoder2 : PacketBase
{
    /// <summary>
    /// Constructor
    /// </summary>
    internal RecordEncoder2()
    {
        ftx((short)180);
    }


    internal void WriteRecords(CellCollection cells)
    {
        CellCollection collection = cells;

        ftt((short)(collection.akdl() * 2));
        ftp = new byte[(int)fts()];

        int offset = 0;
        foreach (SheetEntry entry in collection.akdh)
        {
            System.Array.Copy(BitConverter.GetBytes((short)entry.akfd()), 0, ftp, offset, 2);
            offset += 2;
        }

    }

}
