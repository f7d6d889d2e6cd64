/*
 * Splits a rectangle into Rows by Columns equal cells, listed in the order that Order selects,
 * then shrinks each cell by a margin on every side. LayoutPages picks one of four fill routines
 * and passes its list through ApplyMargins, so a cell's index in the result is the page slot it
 * serves. The defaults set in the constructor give a 2 by 2 grid, filled left to right and then
 * top to bottom, with a margin value of 10.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using LanvoDex.Print;

internal class MultiPageLayout
{
    private PdfMultiPageOrder _order;
    private bool _borders;
    private int _rows;
    private int _columns;
    private float _margin;

    public int Columns
    {
        get { return _columns; }
        set { _columns = value; }
    }

    public int Rows
    {
        get { return _rows; }
        set { _rows = value; }
    }

    public bool Borders
    {
        get { return _borders; }
        set { _borders = value; }
    }

    public PdfMultiPageOrder Order
    {
        get { return _order; }
        set { _order = value; }
    }

    internal MultiPageLayout()
    {
        _order = PdfMultiPageOrder.Horizontal;
        _borders = false;
        _rows = 2;
        _columns = 2;
        _margin = 10f;
    }

    internal List<RectangleF> LayoutPages(RectangleF bounds)
    {
        List<RectangleF> cells = new List<RectangleF>();

        // The checks are independent ifs; an Order value that none of them matches leaves the list
        // empty, so no cells are returned.
        if (Order == PdfMultiPageOrder.Horizontal)
            cells = LayoutHorizontal(bounds);

        if (Order == PdfMultiPageOrder.HorizontalReversed)
            cells = LayoutHorizontalReversed(bounds);

        if (Order == PdfMultiPageOrder.Vertical)
            cells = LayoutVertical(bounds);

        if (Order == PdfMultiPageOrder.VerticalReversed)
            cells = LayoutVerticalReversed(bounds);

        return ApplyMargins(cells);
    }

    /// <summary>
    /// Row by row, left to right: with bounds 0,0,200,100 and a 2 by 2 grid, cells start at (0,0),
    /// (100,0), (0,50) and (100,50), each 100 by 50. Zero or negative Rows or Columns give no
    /// cells.
    /// </summary>
    private List<RectangleF> LayoutHorizontal(RectangleF bounds)
    {
        List<RectangleF> cells = new List<RectangleF>();
        float y = bounds.Y;
        for (int row = 0; row < Rows; row++)
        {
            float x = bounds.X;
            for (int column = 0; column < Columns; column++)
            {
                cells.Add(new RectangleF(x, y, bounds.Width / Columns, bounds.Height / Rows));
                x += bounds.Width / Columns;
            }
            y += bounds.Height / Rows;
        }
        return cells;
    }

    private List<RectangleF> LayoutHorizontalReversed(RectangleF bounds)
    {
        List<RectangleF> cells = new List<RectangleF>();
        float y = bounds.Y;
        for (int row = 0; row < Rows; row++)
        {
            // Each row starts at the rightmost cell, one cell width in from the right edge; for
            // the same 200-wide bounds the order is (100,0), (0,0), (100,50), (0,50).
            float x = bounds.X + bounds.Width - bounds.Width / Columns;
            for (int column = 0; column < Columns; column++)
            {
                cells.Add(new RectangleF(x, y, bounds.Width / Columns, bounds.Height / Rows));
                x -= bounds.Width / Columns;
            }
            y += bounds.Height / Rows;
        }
        return cells;
    }

    /// <summary>
    /// Column by column, top to bottom: the same example yields (0,0), (0,50), (100,0), (100,50).
    /// </summary>
    private List<RectangleF> LayoutVertical(RectangleF bounds)
    {
        List<RectangleF> cells = new List<RectangleF>();
        float x = bounds.X;
        for (int column = 0; column < Columns; column++)
        {
            float y = bounds.Y;
            for (int row = 0; row < Rows; row++)
            {
                cells.Add(new RectangleF(x, y, bounds.Width / Columns, bounds.Height / Rows));
                y += bounds.Height / Rows;
            }
            x += bounds.Width / Columns;
        }
        return cells;
    }

    private List<RectangleF> LayoutVerticalReversed(RectangleF bounds)
    {
        List<RectangleF> cells = new List<RectangleF>();
        float x = bounds.X + bounds.Width - bounds.Width / Columns;
        for (int column = 0; column < Columns; column++)
        {
            float y = bounds.Y;
            for (int row = 0; row < Rows; row++)
            {
                cells.Add(new RectangleF(x, y, bounds.Width / Columns, bounds.Height / Rows));
                y += bounds.Height / Rows;
            }
            x -= bounds.Width / Columns;
        }
        return cells;
    }

    private List<RectangleF> ApplyMargins(List<RectangleF> cells)
    {
        // _margin times 10 is read as thousandths of an inch and converted to display units of
        // hundredths of an inch. The default 10 becomes 100 thousandths and then 10 units, taken
        // off each side, which trims width and height by 20.
        float margin = (float)PrinterUnitConvert.Convert((double)(_margin * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
        List<RectangleF> result = new List<RectangleF>();
        foreach (RectangleF cell in cells)
        {
            float x = cell.X + margin;
            float y = cell.Y + margin;
            result.Add(new RectangleF(x, y, cell.Width - 2f * margin, cell.Height - 2f * margin));
        }
        return result;
    }
}
