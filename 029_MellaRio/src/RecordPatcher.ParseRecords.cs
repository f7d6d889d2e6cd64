// Written from its caller: SerializerDispatch.WriteValue hands the .xls token form of an external
// link's formulas (Workbook2.MergeSheets) to RecordPatcher.ParseRecords, as it hands the 2007 form to RecordScanner.ReadRecords.
// The same walk as ReadRecords: every 3-D cell or area reference into the linked book (the reference's book is sheetIndex)
// stores the current values of the source sheet's cells in the link's cached sheet values. Token sizes and operand offsets
// are this class's own (ReadCellRanges: ixti at +1, rows at +3/+5, columns at +5 or +7/+9, 7 and 11 bytes); with
// compactLayout the ixti field holds the sheet position itself, as in ReadRecords (low confidence on that reading).
using System;

internal partial class RecordPatcher
{
    internal static void ParseRecords(byte[] data, int offset, int end, WorkbookContext source, WorkbookContext target,
        int sheetIndex, Hyperlink3 details, bool compactLayout)
    {
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            switch (data[offset])
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset += 1;
                    break;

                case 23:
                    {
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(length + 3);
                        }
                    }
                    break;

                case 25:
                    if (data[offset + 1] == 4)
                    {
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                case 28:
                case 29:
                    offset += 2;
                    break;

                case 30:
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;

                case 31:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                case 37: case 69: case 101:
                    offset += 9;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 67: case 99:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                case 36: case 68: case 100:
                    offset += 5;
                    break;

                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    offset += 7;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                case 58: case 90: case 122:
                    {
                        int sheet = ResolveLinkedSheet(data, offset, source, target, sheetIndex, compactLayout);
                        if (sheet >= 0)
                        {
                            int row = BitConverter.ToUInt16(data, offset + 3);
                            int column = data[offset + 5];
                            Allocator allocator = target.rgm(sheet).jvi();
                            Cell cell = allocator.GetCellOrCreate(row, column);
                            if (cell != null)
                            {
                                SortedRecordList2 values = details.GetOrCreateDetail(sheet);
                                values.SetValue(row, column, cell.ComputedValue());
                            }
                        }
                        offset += 7;
                    }
                    break;

                case 59: case 91: case 123:
                    {
                        int sheet = ResolveLinkedSheet(data, offset, source, target, sheetIndex, compactLayout);
                        if (sheet >= 0)
                        {
                            int firstRow = BitConverter.ToUInt16(data, offset + 3);
                            int lastRow = BitConverter.ToUInt16(data, offset + 5);
                            int firstColumn = data[offset + 7];
                            int lastColumn = data[offset + 9];
                            Allocator allocator = target.rgm(sheet).jvi();
                            for (int row = firstRow; row <= lastRow && row >= firstRow; row++)
                            {
                                Track track = allocator.GetRowHandle(row);
                                if (track == null)
                                {
                                    continue;
                                }
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    Cell cell = track.FindEventAtOrAfter(column);
                                    if (cell != null)
                                    {
                                        SortedRecordList2 values = details.GetOrCreateDetail(sheet);
                                        values.SetValue(row, column, cell.ComputedValue());
                                    }
                                }
                            }
                        }
                        offset += 11;
                    }
                    break;

                default:
                    return;
            }
        }
    }

    // The sheet of the source book a 3-D reference names, or -1 when it names another book or no sheet of it.
    private static int ResolveLinkedSheet(byte[] data, int offset, WorkbookContext source, WorkbookContext target, int sheetIndex, bool compactLayout)
    {
        int reference = BitConverter.ToUInt16(data, offset + 1);
        int sheet;
        if (compactLayout)
        {
            sheet = reference;
        }
        else
        {
            if (source.rgr().kmb(reference) != sheetIndex)
            {
                return -1;
            }
            sheet = source.rgr().kma(reference);
        }
        if (sheet < 0 || sheet >= target.Count)
        {
            return -1;
        }
        return sheet;
    }
}
