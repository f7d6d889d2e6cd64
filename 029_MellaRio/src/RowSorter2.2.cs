/*
 * Sorts a block of rows held in nvr by a chosen column, picking an int, double, string or DateTime
 * routine from the column's type in nvt and its direction in nvu. Each routine is an
 * insertion-style pass: it takes each row after firstRow, calls nvy on it, then walks it back
 * while the row above compares greater-or-equal (ascending) or less-or-equal (descending). When
 * the two values are equal and a next column exists, SortByColumnType recurses on just that pair
 * with the next column, breaking ties column by column; otherwise nvz is called on the pair.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowSorter2 : RowSorterBase
{
    public RowSorter2(object[][] data, Type[] types, OrderBy[] orders, System.Drawing.Color[] colors)
        : base(data, types, orders, colors)
    {
    }

    /// <summary>
    /// Both row bounds are inclusive, and lastRow &lt;= firstRow runs no pass. E.g. rows 0 and 1
    /// holding 3 and 1: row 1 has 1, the row above has 3 &gt;= 1, so nvz(0, 1) is called and
    /// current drops to 0, ending the walk.
    /// </summary>
    public void SortIntAscending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            int value = (int)nvr[row][column];
            int current = row;
            // The casts need every value in this column to be a boxed int; any other type throws
            // InvalidCastException.
            while (current > firstRow && (int)nvr[current - 1][column] >= value)
            {
                // An equal value with a next column in range is settled by sorting only these two
                // rows on column + 1 instead of calling nvz.
                if (column + 1 < nvs && value == (int)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    public void SortDoubleAscending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            double value = (double)nvr[row][column];
            int current = row;
            while (current > firstRow && (double)nvr[current - 1][column] >= value)
            {
                if (column + 1 <= nvs && value == (double)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    public void SortDateAscending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            DateTime value = (DateTime)nvr[row][column];
            int current = row;
            while (current > firstRow && (DateTime)nvr[current - 1][column] >= value)
            {
                if (column + 1 <= nvs && value == (DateTime)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    /// <summary>
    /// A value counts as numeric when double.TryParse accepts it, and in ascending order numeric
    /// strings end up before other text.
    /// </summary>
    public void SortStringAscending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            string value = (string)nvr[row][column];
            int current = row;
            while (current > firstRow)
            {
                bool shift;
                string previous = (string)nvr[current - 1][column];
                double previousNumber;
                double number;
                // Previous is numeric: only a numeric value at or below it moves up, so text never
                // passes a number. E.g. previous "10" with value "9" moves; value "abc" stops.
                if (double.TryParse(previous, out previousNumber))
                {
                    shift = double.TryParse(value, out number) && previousNumber >= number;
                }
                else
                {
                    // Previous is text: any numeric value moves above it, and a text value moves
                    // when previous sorts at or after it under string.CompareTo, which is
                    // culture-sensitive.
                    shift = double.TryParse(value, out number) || previous.CompareTo(value) >= 0;
                }
                if (!shift)
                {
                    break;
                }
                if (column + 1 <= nvs && value == (string)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    /// <summary>
    /// Type and order are read one slot below the data column: column 2 reads nvt[1] and nvu[1] but
    /// compares nvr[row][2]. A type other than the four handled leaves the rows as they are.
    /// </summary>
    public void SortByColumnType(int firstRow, int lastRow, int column)
    {
        if (nvt[column - 1] == typeof(int))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                SortIntAscending(firstRow, lastRow, column);
            }
            else
            {
                SortIntDescending(firstRow, lastRow, column);
            }
        }
        else if (nvt[column - 1] == typeof(double))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                SortDoubleAscending(firstRow, lastRow, column);
            }
            else
            {
                SortDoubleDescending(firstRow, lastRow, column);
            }
        }
        else if (nvt[column - 1] == typeof(string))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                SortStringAscending(firstRow, lastRow, column);
            }
            else
            {
                SortStringDescending(firstRow, lastRow, column);
            }
        }
        else if (nvt[column - 1] == typeof(DateTime))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                SortDateAscending(firstRow, lastRow, column);
            }
            else
            {
                SortDateDescending(firstRow, lastRow, column);
            }
        }
    }

    /// <summary>
    /// Mirrors SortIntAscending with &lt;=, so larger values rise to the top; equal values again
    /// recurse on the next column.
    /// </summary>
    public void SortIntDescending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            int value = (int)nvr[row][column];
            int current = row;
            while (current > firstRow && (int)nvr[current - 1][column] <= value)
            {
                if (column + 1 <= nvs && value == (int)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    public void SortDoubleDescending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            double value = (double)nvr[row][column];
            int current = row;
            while (current > firstRow && (double)nvr[current - 1][column] <= value)
            {
                if (column + 1 <= nvs && value == (double)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    public void SortDateDescending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            DateTime value = (DateTime)nvr[row][column];
            int current = row;
            while (current > firstRow && (DateTime)nvr[current - 1][column] <= value)
            {
                if (column + 1 <= nvs && value == (DateTime)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    /// <summary>
    /// Descending reverses the numeric and text split, so text values move up past numeric strings
    /// and end above them.
    /// </summary>
    public void SortStringDescending(int firstRow, int lastRow, int column)
    {
        for (int row = firstRow + 1; row <= lastRow; row++)
        {
            nvy(row);
            string value = (string)nvr[row][column];
            int current = row;
            while (current > firstRow)
            {
                bool shift;
                string previous = (string)nvr[current - 1][column];
                double previousNumber;
                double number;
                if (double.TryParse(previous, out previousNumber))
                {
                    // Previous is numeric: a text value always moves up, and a numeric value moves
                    // when it is at or above previous.
                    shift = !double.TryParse(value, out number) || previousNumber <= number;
                }
                else
                {
                    // Previous is text: a numeric value stops here, and a text value moves when
                    // previous sorts at or before it.
                    shift = !double.TryParse(value, out number) && previous.CompareTo(value) <= 0;
                }
                if (!shift)
                {
                    break;
                }
                if (column + 1 <= nvs && value == (string)nvr[current - 1][column])
                {
                    SortByColumnType(current - 1, current, column + 1);
                }
                else
                {
                    nvz(current - 1, current);
                }
                current--;
            }
        }
    }

    /// <summary>
    /// Sort dispatches through SortByColumnType on the starting column's type and order.
    /// </summary>
    public override void Sort(int firstRow, int lastRow, int column)
    {
        SortByColumnType(firstRow, lastRow, column);
    }

    /// <summary>
    /// Hides the base Range with a property whose getter and setter both throw
    /// NotSupportedException.
    /// </summary>
    public new IXLSRange Range
    {
        get
        {
            int key = 1;
            throw new NotSupportedException(RecordTableEnumerator.b("胉藙窛殹㓻⋽㳿㯁㛃⫅㕇獉㓋㫍㿏毑㺓眕栗叙栛昝峟会䃡⻣㳥䃫㷭㧯摱大⻳", key));
        }
        set
        {
            int key = 6;
            throw new NotSupportedException(RecordTableEnumerator.b("⽉⛋⏍⻏㣑⯓㳕⿗⟙⏛⣝⡟啡㣣∥ⵧ⫩⻫晭㍯⏱⛳┵▷⻹㓻㻽㧿㯁㫃㷅は℉⟋⥍㷏啑⋓", key));
        }
    }
}
