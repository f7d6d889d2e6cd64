/*
 * Serialises a list of cell ranges into a record (code 2169): a 26-byte header followed by one
 * 8-byte entry per range. WritePointRecords fills the header and calls WritePointEntry for each
 * range while tracking bounds. It then back-fills those bounds at bytes 4-11 and repeats them at
 * bytes 16-23.
 */
using System;

internal class ChartPointsRecord : PacketBase
{
    internal ChartPointsRecord()
    {
        SetRecordCode(2169);
    }

    internal void WritePointRecords(RecordList ranges, int id, int options)
    {
        int count = ranges.GetCount();
        // The size is the 26-byte header plus 8 bytes per range, so an empty list gives 26 bytes
        // with no entries.
        SetLength((short)(26 + count * 8));
        Data = new byte[GetLength()];
        // Bytes 0-1 (121, 8) read low byte first as 2169, which repeats the record code.
        Data[0] = 121;
        Data[1] = 8;
        Data[2] = 1;
        int offset = 12;
        Array.Copy(BitConverter.GetBytes((short)id), 0, Data, offset, 2);
        offset += 2;
        // Bit 0 carries the extended flag and options move up one bit. For example, options 3 with
        // an extended list gives 7.
        int shifted = options << 1;
        int extended = 0;
        if (ranges.IsExtended)
        {
            extended = 1;
        }
        Array.Copy(BitConverter.GetBytes((short)(shifted | extended)), 0, Data, offset, 2);
        // Skips bytes 16-23, which are filled at the end from the computed bounds, so the count
        // lands at byte 24 and entries start at 26.
        offset += 10;
        Array.Copy(BitConverter.GetBytes((ushort)count), 0, Data, offset, 2);
        offset += 2;
        // These starting values stay when no range lowers or raises them, so an empty list writes
        // 65535, 0, 255 and 0. For example, ranges (2,1,5,3) and (4,0,9,6) give start row 2, start
        // column 1, end row 5 and end column 6.
        int minStartRow = 65535;
        int minEndRow = 255;
        int maxStartColumn = 0;
        int maxEndColumn = 0;
        byte[] buffer = Data;
        for (int i = 0; i < count; i++)
        {
            CellRange7 range = (CellRange7)ranges.Items[i];
            if (range.StartRow < minStartRow)
            {
                minStartRow = range.StartRow;
            }
            if (range.EndRow < minEndRow)
            {
                minEndRow = range.EndRow;
            }
            if (range.StartColumn > maxStartColumn)
            {
                maxStartColumn = range.StartColumn;
            }
            if (range.EndColumn > maxEndColumn)
            {
                maxEndColumn = range.EndColumn;
            }
            offset += WritePointEntry(buffer, offset, range);
        }
        Array.Copy(BitConverter.GetBytes((ushort)minStartRow), 0, Data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)maxStartColumn), 0, Data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)minEndRow), 0, Data, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)maxEndColumn), 0, Data, 10, 2);
        // Copies the 8 bound bytes just written at 4-11 into 16-23.
        Array.Copy(Data, 4, Data, 16, 8);
    }

    /// <summary>
    /// Writes StartRow, StartColumn, EndRow and EndColumn as 16-bit values, then returns 8 so the
    /// caller can advance its offset.
    /// </summary>
    internal static int WritePointEntry(byte[] buffer, int offset, CellRange7 range)
    {
        Array.Copy(BitConverter.GetBytes((ushort)range.StartRow), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.StartColumn), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.EndRow), 0, buffer, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.EndColumn), 0, buffer, offset + 6, 2);
        return 8;
    }
}
