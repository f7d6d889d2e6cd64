/*
 * Gathers single cells into rectangles, then turns them into a worksheet range. Rectangles use X
 * for column and Y for row with inclusive bounds, so one cell has zero width and height. AddCell
 * only ever merges with the last rectangle added, so cells fed in row or column order form strips.
 * GetAllocatedRange then returns one range or a ranges collection.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class RectangleCollection
{
    List<Rectangle> rectangles = new List<Rectangle>();
    public Rectangle this[int index]
    {
        get { return this.rectangles[index]; }
    }
    public int RectangleCount
    {
        get { return this.rectangles.Count; }
    }

    /// <summary>
    /// Grows the last rectangle when it is a single column and the cell lies directly above or
    /// below it, or when it is a single row and the cell lies directly left or right. Otherwise it
    /// starts a new one-cell rectangle. For example, (5,2) then (6,2) grows the first rectangle to
    /// rows 5–6 in column 2; a later (6,3) fails both tests and is added separately.
    /// </summary>
    public void AddCell(int row, int column)
    {
        int num = this.RectangleCount;
        bool flag = true;
        Rectangle empty = Rectangle.Empty;
        if (num > 0)
        {
            empty = this[num - 1];
            // A lone cell has both width and height zero, so the column test runs first. If the
            // column differs, the row test below can still merge.
            if ((empty.Width == 0) && (empty.Left == column))
            {
                if (row == ((empty.Top - 1)))
                {
                    empty.Y -= 1;
                    empty.Height++;
                    flag = false;
                }
                else if (row == (empty.Bottom + 1))
                {
                    empty.Height++;
                    flag = false;
                }
            }
            else if ((empty.Height == 0) && (empty.Top == row))
            {
                if (column == ((empty.Left - 1)))
                {
                    empty.X -= 1;
                    empty.Width++;
                    flag = false;
                }
                else if (column == ((empty.Right + 1)))
                {
                    empty.Width++;
                    flag = false;
                }
            }
        }
        if (flag)
        {
            this.rectangles.Add(CreateRectangle(row, column));
        }
        else
        {
            // Rectangle is a struct, so the changed local copy must be written back into the list.
            this.rectangles[num - 1] = empty;
        }
    }

    public void ClearRectangles()
    {
        this.rectangles.Clear();
    }

    /// <summary>
    /// 由单元格区域集合生成RangesCollection
    /// </summary>
    /// <param name="worksheet"></param>
    /// <returns></returns>
    public IXLSRange GetAllocatedRange(IWorksheet worksheet)
    {
        Rectangle empty;
        int num2;
        if (worksheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("㼭ʰ㔴Χ㈶Ё㴸ԇ㘺ȍ㜼ܕ㐾ߔ㴀ࠅ㐂६", 16));
        }

        int count = this.rectangles.Count;
        if (count == 0)
        {
            return null;
        }

        // A single rectangle maps straight to one range, given by top, left, bottom and right.
        if (count == 1)
        {
            empty = this[0];
            return worksheet[empty.Top, empty.Left, empty.Bottom, empty.Right];
        }

        // Several rectangles need the concrete XlsWorksheet to create an empty ranges collection,
        // which is then filled in list order.
        XlsWorksheet currentWorkSheet = (XlsWorksheet)worksheet;
        IXLSRanges list = currentWorkSheet.aaf();
        for (num2 = 0; num2 < count; num2++)
        {
            empty = this[num2];
            ((XlsRangesCollection)list).Add(worksheet.AllocatedRange[empty.Top, empty.Left, empty.Bottom, empty.Right]);
        }

        return list;
    }

    /// <summary>
    /// Left equals right and top equals bottom, so one cell gives a zero-size rectangle.
    /// </summary>
    public static Rectangle CreateRectangle(int row, int column)
    {
        return Rectangle.FromLTRB(column, row, column, row);
    }
}
