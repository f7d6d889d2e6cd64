/*
 * Sorts an inclusive range of rows of a jagged object table in place by one column, using
 * insertion sort. Each row from startRow + 1 to endRow is compared with the rows above it, and mjo
 * is called for each adjacent pair it passes. SortColumn picks one of eight type- and
 * order-specific methods from mji and mjj. When two compared values are equal and a further column
 * exists, the pair goes back to SortColumn for the next column, so ties cascade through later
 * columns.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Drawing;

internal class ColumnSorter : ColorSorterBase
{
    public ColumnSorter(object[][] data, Type[] types, OrderBy[] orders, Color[] colors) : base(data, types, orders, colors)
    {
    }

    /// <summary>
    /// Ascending int pass: the walk stops at the first row above with a smaller value, so equal
    /// values keep walking and are settled by the next column. Example: column values 5 then 2 with
    /// startRow 0: current is 1, value 2, previous 5 is not smaller and differs, so mjo(0, 1) is
    /// called.
    /// </summary>
    public void SortIntAscending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            // Unboxing cast: every cell in this column must hold a boxed int, or an
            // InvalidCastException is thrown. The value is read once and then compared against
            // each higher row in turn.
            int value = (int)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                int previous = (int)mjg[row - 1][column];
                if (previous < value)
                {
                    break;
                }
                // On equal values with another column available, SortColumn orders the two-row
                // range row - 1..row by column + 1, and the walk then continues upward rather than
                // stopping.
                if (column + 1 >= mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    public void SortDoubleAscending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            double value = (double)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                double previous = (double)mjg[row - 1][column];
                // Written as a negated >= so that a NaN on either side makes the comparison false
                // and stops the walk.
                if (!(previous >= value))
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    /// <summary>
    /// Same walk as the int pass, with DateTime comparisons, so cells must hold boxed DateTime
    /// values.
    /// </summary>
    public void SortDateAscending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            DateTime value = (DateTime)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                DateTime previous = (DateTime)mjg[row - 1][column];
                if (previous < value)
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    /// <summary>
    /// Strings that parse as double sort numerically and come before non-numeric strings, which are
    /// ordered by string.CompareTo. Example: "10" above "9" both parse and 10 &gt;= 9, so "9" moves
    /// up. With "abc" above "7", only the lower one parses, so "7" moves up.
    /// </summary>
    public void SortStringAscending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            string value = (string)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                bool shouldMove = false;
                string previous = (string)mjg[row - 1][column];
                double previousNumber;
                double valueNumber;
                // double.TryParse uses the current culture, so which strings count as numbers
                // depends on it.
                if (double.TryParse(previous, out previousNumber))
                {
                    if (double.TryParse(value, out valueNumber) && previousNumber >= valueNumber)
                    {
                        shouldMove = true;
                    }
                }
                else if (double.TryParse(value, out valueNumber))
                {
                    shouldMove = true;
                }
                else if (previous.CompareTo(value) >= 0)
                {
                    shouldMove = true;
                }
                if (!shouldMove)
                {
                    break;
                }
                // The tie test compares the raw strings. So "1.0" above "1" move past each other
                // through mjo without a tie-break, even though both parse to the same number.
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    /// <summary>
    /// Type and order are read at column - 1, while the sort methods read cells at index column, so
    /// those two arrays are offset by one from the row arrays. Any order other than Ascending
    /// counts as descending. A type other than int, double, string or DateTime leaves the range
    /// untouched.
    /// </summary>
    public void SortColumn(int startRow, int endRow, int column)
    {
        Type type = mji[column - 1];
        bool descending = mjj[column - 1] != OrderBy.Ascending;
        if (type == typeof(int))
        {
            if (descending)
            {
                SortIntDescending(startRow, endRow, column);
            }
            else
            {
                SortIntAscending(startRow, endRow, column);
            }
        }
        else if (type == typeof(double))
        {
            if (descending)
            {
                SortDoubleDescending(startRow, endRow, column);
            }
            else
            {
                SortDoubleAscending(startRow, endRow, column);
            }
        }
        else if (type == typeof(string))
        {
            if (descending)
            {
                SortStringDescending(startRow, endRow, column);
            }
            else
            {
                SortStringAscending(startRow, endRow, column);
            }
        }
        else if (type == typeof(DateTime))
        {
            if (descending)
            {
                SortDateDescending(startRow, endRow, column);
            }
            else
            {
                SortDateAscending(startRow, endRow, column);
            }
        }
    }

    /// <summary>
    /// Mirror of the ascending int pass: the walk stops at the first row above with a larger value,
    /// so larger values rise to the top.
    /// </summary>
    public void SortIntDescending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            int value = (int)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                int previous = (int)mjg[row - 1][column];
                if (previous > value)
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    public void SortDoubleDescending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            double value = (double)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                double previous = (double)mjg[row - 1][column];
                // Negated <= so that a NaN on either side stops the walk.
                if (!(previous <= value))
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    public void SortDateDescending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            DateTime value = (DateTime)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                DateTime previous = (DateTime)mjg[row - 1][column];
                if (previous > value)
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    /// <summary>
    /// Descending reverses the mixed order: non-numeric strings come first, from high to low by
    /// CompareTo, then numeric strings from largest to smallest. A numeric value never moves above
    /// a non-numeric row.
    /// </summary>
    public void SortStringDescending(int startRow, int endRow, int column)
    {
        for (int current = startRow + 1; current <= endRow; current++)
        {
            mjn(current);
            string value = (string)mjg[current][column];
            for (int row = current; row > startRow; row--)
            {
                bool shouldMove = false;
                string previous = (string)mjg[row - 1][column];
                double previousNumber;
                double valueNumber;
                if (double.TryParse(previous, out previousNumber))
                {
                    if (!double.TryParse(value, out valueNumber) || previousNumber <= valueNumber)
                    {
                        shouldMove = true;
                    }
                }
                else if (!double.TryParse(value, out valueNumber) && previous.CompareTo(value) <= 0)
                {
                    shouldMove = true;
                }
                if (!shouldMove)
                {
                    break;
                }
                if (column + 1 > mjh || value != previous)
                {
                    mjo(row - 1, row);
                }
                else
                {
                    SortColumn(row - 1, row, column + 1);
                }
            }
        }
    }

    /// <summary>
    /// Forwards the whole range to SortColumn, so the same offset rule applies and types and orders
    /// are looked up at column - 1.
    /// </summary>
    public override void SortAll(int startRow, int endRow, int column)
    {
        SortColumn(startRow, endRow, column);
    }

    /// <summary>
    /// Both accessors always throw NotSupportedException.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException(CellsColor.b("", 15));
        }
        set
        {
            throw new NotSupportedException(CellsColor.b("", 19));
        }
    }
}
