/*
 * Holds the rows of a table grid as CellRow objects in an ArrayList and turns each cell's span
 * values into merge markers. MergeCells adds cells to the rows below any cell whose ahez() span
 * exceeds one, marks them Continue through ahey, and keeps maxCellCount at the longest row it
 * grows. ApplyVerticalMerge handles only cells with a non-null ahfb(). It marks the cells covered
 * by their ahex() and ahez() spans, inserting blank cells so that cells carrying their own ahfb()
 * are not overwritten. GetRow and SetRow give typed access by casting the list's elements.
 */
using System;
using System.Collections;
using System.Reflection;
using WelriTec.Documents;

[DefaultMember("Item")]
internal class CellRowList : ArrayList
{
    /// <summary>
    /// Largest row length seen while MergeCells adds cells. It is never reset inside MergeCells, so
    /// it only grows across calls unless set through MaxCellCount.
    /// </summary>
    private int maxCellCount;

    /// <summary>
    /// Throws InvalidCastException if something other than a CellRow was added through the
    /// ArrayList API.
    /// </summary>
    public CellRow GetRow(int index)
    {
        return (CellRow)base[index];
    }

    public void SetRow(int index, CellRow row)
    {
        base[index] = row;
    }

    /// <summary>
    /// Adds one slot, then shifts cells right from the end down to cellIndex and stores cell there.
    /// For example, with [A,B,C] and cellIndex 1: C moves to slot 3 and B to slot 2, giving
    /// [A,cell,B,C].
    /// </summary>
    private void InsertCell(int rowIndex, int cellIndex, Cell cell)
    {
        CellRow row;
        int targetIndex;

        row = GetRow(rowIndex);
        row.Add(null);
        targetIndex = row.Count - 1;
        int index = targetIndex - 1;
        while (index >= cellIndex)
        {
            // Cells marked Continue are never copied; the next target becomes the slot of
            // whichever cell was moved.
            while (row.nqi(index).ahey() == CellMerge.Continue)
            {
                --index;
            }
            row.nqi(targetIndex, row.nqi(index));
            targetIndex = index;
            index = targetIndex - 1;
        }
        row.nqi(cellIndex, cell);
    }

    /// <summary>
    /// Appends count new cells to the end of the row; a count of zero or less adds nothing.
    /// </summary>
    private void AddCells(int rowIndex, int count)
    {
        int index = 0;
        while (index < count)
        {
            GetRow(rowIndex).Add(new Cell());
            ++index;
        }
    }

    /// <summary>
    /// The span is clipped to the rows left. For example, with Count 4, cIndex 2 and ahez() 5,
    /// min(5, 2) is 2, so the cell becomes Start and one new Continue cell goes into row 3.
    /// </summary>
    internal void MergeCells()
    {
        CellRow rList;
        int rIndex;
        Cell rCell;
        int graph;
        int col;
        Cell gCell;

        int cIndex = 0;
        while (cIndex < Count)
        {
            rList = GetRow(cIndex);
            rIndex = 0;
            while (rIndex < rList.Count)
            {
                rCell = rList.nqi(rIndex);
                graph = System.Math.Min(rCell.ahez(), Count - cIndex);
                if (graph > 1)
                {
                    rCell.ahey(CellMerge.Start);
                    int index = 1;
                    while (index < graph)
                    {
                        col = cIndex + index;
                        gCell = null;
                        // If the lower row has a cell at rIndex, the new cell is inserted there
                        // and pushes later cells right; otherwise it is appended at the row's end.
                        if (rIndex + 1 <= GetRow(col).Count)
                        {
                            GetRow(col).Insert(rIndex, new Cell());
                            gCell = GetRow(col).nqi(rIndex);
                        }
                        else
                        {
                            int addedIndex = GetRow(col).Add(new Cell());
                            gCell = GetRow(col).nqi(addedIndex);
                        }
                        // Measured after the add so that it includes the grown row.
                        maxCellCount = System.Math.Max(maxCellCount, GetRow(col).Count);
                        if (gCell != null)
                        {
                            gCell.ahey(CellMerge.Continue);
                            gCell.ahez(rCell.ahfa());
                        }
                        ++index;
                    }
                }
                ++rIndex;
            }
            ++cIndex;
        }
    }

    internal void ApplyVerticalMerge()
    {
        CellRow rList;
        int rIndex;
        Cell rCell;
        Cell previousCell;
        Cell gCell;

        int cIndex = 0;
        while (cIndex < Count)
        {
            rList = GetRow(cIndex);
            rIndex = 0;
            while (rIndex < rList.Count)
            {
                rCell = rList.nqi(rIndex);
                if (rCell.ahfb() != null)
                {
                    // A span in both directions marks an ahez() by ahex() block of rows and
                    // columns that starts at this cell. The rows are taken from cIndex on, so a
                    // span past the last row makes GetRow throw ArgumentOutOfRangeException.
                    if (rCell.ahex() > 1 && rCell.ahez() > 1)
                    {
                        int currentIndex = cIndex;
                        int graphedAmt = 0;
                        while (graphedAmt < rCell.ahez())
                        {
                            CellRow nextRow = GetRow(currentIndex);
                            int newCellIndex = rIndex;
                            int i = 0;
                            while (i < rCell.ahex())
                            {
                                // The block's top-left cell is the original and is left as it is.
                                if (graphedAmt != 0 || i != 0)
                                {
                                    gCell = nextRow.nqi(newCellIndex);
                                    // A cell with its own ahfb() is not overwritten: a blank cell
                                    // is inserted before it, shifting it right, and the blank is
                                    // marked instead.
                                    if (gCell.ahfb() != null)
                                    {
                                        nextRow.Insert(newCellIndex, new Cell());
                                        gCell = nextRow.nqi(newCellIndex);
                                    }
                                    // Columns after the first get Continue via ahez and rows after
                                    // the first get Continue via ahey; otherwise Start. With a 2
                                    // by 2 block, (0,1) gets Continue/Start, (1,0) Start/Continue
                                    // and (1,1) Continue/Continue.
                                    if (i != 0)
                                    {
                                        gCell.ahez(CellMerge.Continue);
                                    }
                                    else
                                    {
                                        gCell.ahez(CellMerge.Start);
                                    }
                                    if (graphedAmt != 0)
                                    {
                                        gCell.ahey(CellMerge.Continue);
                                    }
                                    else
                                    {
                                        gCell.ahey(CellMerge.Start);
                                    }
                                }
                                ++newCellIndex;
                                ++i;
                            }
                            ++currentIndex;
                            ++graphedAmt;
                        }
                    }
                    else
                    {
                        // For a horizontal span, the ahex()-1 cells to the right are marked
                        // Continue through ahez, and a blank is inserted before any cell that has
                        // its own ahfb().
                        if (rCell.ahex() > 1)
                        {
                            int newCellIndex = rIndex + 1;
                            int i = 0;
                            while (i < rCell.ahex() - 1)
                            {
                                previousCell = rList.nqi(newCellIndex);
                                if (previousCell.ahfb() != null)
                                {
                                    rList.Insert(newCellIndex, new Cell());
                                    previousCell = rList.nqi(newCellIndex);
                                }
                                previousCell.ahez(CellMerge.Continue);
                                ++newCellIndex;
                                ++i;
                            }
                        }
                        // For a vertical span, the cell at the same index in each of the next
                        // ahez()-1 rows gets Continue via ahey. Nothing is inserted here, so those
                        // rows and cells must already exist.
                        if (rCell.ahez() > 1)
                        {
                            int rowIndex = cIndex + 1;
                            int mergedAmt = 0;
                            while (mergedAmt < rCell.ahez() - 1)
                            {
                                CellRow nextRow = GetRow(rowIndex);
                                gCell = nextRow.nqi(rIndex);
                                gCell.ahey(CellMerge.Continue);
                                ++rowIndex;
                                ++mergedAmt;
                            }
                        }
                    }
                }
                ++rIndex;
            }
            ++cIndex;
        }
    }

    internal int MaxCellCount
    {
        get
        {
            return maxCellCount;
        }
        set
        {
            maxCellCount = value;
        }
    }
}
