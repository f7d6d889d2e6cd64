/*
 * Removes and disposes a contiguous block of cell slots in a worksheet's cell table. The
 * constructor rejects a null sheet and stores where the block starts and how long it is.
 */
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellEnumerator : CellIteratorBase
{
    private XlsWorksheet worksheet;
    private int firstCellIndex;
    private int cellCount;

    public CellEnumerator(XlsWorksheet sheet, int firstIndex, int count)
    {
        if (sheet != null)
        {
            worksheet = sheet;
            firstCellIndex = firstIndex;
            cellCount = count;
            return;
        }
        throw new ArgumentNullException(RecordTableEnumerator.b("䬑尓䈕䐗䱙嘛吝䐟儡嘣䨥䤧䜩尫吭制䘳", 18));
    }

    public void DisposeCells()
    {
        RecordList2 cells = worksheet.CellRecords.Table.awwb();
        // firstCellIndex is one-based: a start of 5 with a count of 3 clears slots 4, 5 and 6.
        // Each slot is nulled before its cell is disposed, and empty slots are skipped.
        int index = firstCellIndex - 1;
        for (int i = 0; i < cellCount; i++)
        {
            Cell4 cell = cells[index];
            cells[index] = null;
            if (cell != null)
            {
                cell.Dispose();
            }
            index++;
        }
    }
}
