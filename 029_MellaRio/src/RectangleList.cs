/*
 * Collects cells into rectangles, merging each new cell into the last rectangle when it lies next
 * to one end, and turns the list into a worksheet range. X holds the column and Y the row. A
 * one-cell rectangle has zero width and height, so Right and Bottom are inclusive last
 * coordinates. Only the last rectangle is checked, so cells merge only when they arrive in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[DefaultMember("Item")]
internal class RectangleList
{
    private List<Rectangle> rectangles = new List<Rectangle>();

    public RectangleList()
    {
    }

    [SpecialName]
    public Rectangle GetRectangle(int index)
    {
        return rectangles[index];
    }

    [SpecialName]
    public int GetCount()
    {
        return rectangles.Count;
    }

    public void AddCell(int row, int column)
    {
        int count = GetCount();
        bool isNew = true;
        Rectangle last = Rectangle.Empty;
        if (count > 0)
        {
            last = GetRectangle(count - 1);
            // A zero-width rectangle in the same column grows by a row. For example, a cell at row
            // 5 plus row 4 gives Y=4, Height=1, so it covers rows 4 to 5.
            if (last.Width == 0 && last.Left == column)
            {
                isNew = false;
                if (last.Top - 1 == row)
                {
                    last.Height++;
                    last.Y--;
                }
                else if (last.Bottom + 1 == row)
                {
                    last.Height++;
                }
                else
                {
                    isNew = true;
                }
            }
            else if (last.Height == 0)
            {
                isNew = false;
                if (last.Left - 1 == column)
                {
                    last.Width++;
                    last.X--;
                }
                else if (last.Right + 1 == column)
                {
                    last.Width++;
                }
                else
                {
                    isNew = true;
                }
            }
        }
        if (isNew)
        {
            rectangles.Add(CreateRectangle(row, column));
        }
        else
        {
            // Rectangle is a struct, so the changed copy must be stored back into the list.
            rectangles[count - 1] = last;
        }
    }

    public void Clear()
    {
        rectangles.Clear();
    }

    public IXLSRange ToRanges(IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        int count = rectangles.Count;
        if (count == 0)
        {
            return null;
        }
        if (count == 1)
        {
            Rectangle rectangle = GetRectangle(0);
            // Right and Bottom are inclusive, so they serve directly as the range's last column
            // and row.
            return sheet[rectangle.Top, rectangle.Left, rectangle.Bottom, rectangle.Right];
        }

        // Several rectangles each become a range in one collection; the casts throw
        // InvalidCastException unless the sheet is an XlsWorksheet.
        IXLSRanges ranges = ((XlsWorksheet)sheet).axg();
        for (int i = 0; i < count; i++)
        {
            Rectangle rectangle2 = GetRectangle(i);
            ((XlsRangesCollection)ranges).Add(sheet.AllocatedRange[rectangle2.Top, rectangle2.Left, rectangle2.Bottom, rectangle2.Right]);
        }
        return ranges;
    }

    public static Rectangle CreateRectangle(int row, int column)
    {
        return Rectangle.FromLTRB(column, row, column, row);
    }
}
