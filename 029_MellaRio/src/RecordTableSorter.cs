/// <summary>
/// Sorts a range of table rows in place by one or more key columns, using insertion sort that moves
/// each row toward the start of the range by swapping neighbours. SortRange hands off to
/// SortByColumnType, which reads the column's type and sort order and picks one of eight typed
/// routines: int, double, string or DateTime, each ascending or descending. When two neighbouring
/// rows tie on the current key and a later key column remains, the typed routine calls
/// SortByColumnType again on just that pair with the next column. Key values are read from
/// Rows[row][column], but type and order come from ColumnTypes[column - 1] and SortOrders[column -
/// 1].
/// </summary>
internal class RecordTableSorter : RecordTableBase
{
    public RecordTableSorter(object[][] rows, System.Type[] columnTypes, MellaRio.OrderBy[] orders, System.Drawing.Color[] colors) : base(rows, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Ascending insertion sort over rows start to end inclusive: each row from start + 1 on is
    /// carried leftward while the row before it has a key greater than or equal to its own. For
    /// example, keys 3, 1, 2 become 1, 3, 2 after the second row and 1, 2, 3 after the third.
    /// </summary>
    public void SortIntegerRange(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            // Each row gets PrepareRow before its key is read.
            this.PrepareRow(i);
            // Unboxing throws InvalidCastException unless the cell holds a boxed int exactly.
            int value = (int)this.Rows[i][column];
            int num = i;
            // The bound num > start keeps rows before start untouched, and because of >= an equal
            // key also keeps the row moving.
            while (num > start && (int)this.Rows[num - 1][column] >= value)
            {
                // A real swap happens when the keys differ or when column + 1 reaches KeyCount;
                // otherwise the tie goes to the next key column.
                if (value != (int)this.Rows[num - 1][column] || column + 1 >= this.KeyCount)
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    // Only the two adjacent rows are passed, so the next key decides the order of
                    // this pair alone.
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Same scheme as SortIntegerRange for double keys. Here the tie-break still runs when column +
    /// 1 equals KeyCount, because the test is &gt; rather than &gt;=.
    /// </summary>
    public void SortDoubleRange(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            double value = (double)this.Rows[i][column];
            int num = i;
            // Any comparison with NaN is false, so a NaN key never moves and rows stop moving once
            // they reach a NaN neighbour.
            while (num > start && (double)this.Rows[num - 1][column] >= value)
            {
                if (column + 1 > this.KeyCount || value != (double)this.Rows[num - 1][column])
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Same scheme for DateTime keys, compared with the DateTime operators.
    /// </summary>
    public void SortDateTimeRange(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            System.DateTime value = (System.DateTime)this.Rows[i][column];
            int num = i;
            while (num > start && (System.DateTime)this.Rows[num - 1][column] >= value)
            {
                if (column + 1 > this.KeyCount || value != (System.DateTime)this.Rows[num - 1][column])
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Ascending string sort: values that parse as double come first and are ordered by number,
    /// then text ordered by CompareTo. For example, "b", "10", "2" becomes "10", "b", "2" after the
    /// second row, and then "2", "10", "b" as "2" passes "b" and then "10", since 10 &gt;= 2.
    /// </summary>
    public void SortStringRange(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            string value = (string)this.Rows[i][column];
            int num = i;
            while (num > start)
            {
                string previous = (string)this.Rows[num - 1][column];
                bool move = false;
                double previousNumber;
                double valueNumber;
                // double.TryParse without a format provider uses the current culture, so which
                // strings count as numbers depends on it.
                if (double.TryParse(previous, out previousNumber))
                {
                    if (double.TryParse(value, out valueNumber) && previousNumber >= valueNumber)
                    {
                        move = true;
                    }
                } else if (double.TryParse(value, out valueNumber))
                {
                    // The predecessor is text and the value is a number, so the number moves ahead
                    // of the text.
                    move = true;
                } else if (previous.CompareTo(value) >= 0)
                {
                    move = true;
                }

                if (!move)
                {
                    break;
                }

                // A tie means the two strings are equal, not equal numbers, so "2" and "2.0" are
                // swapped rather than handed to the next key.
                if (column + 1 > this.KeyCount || value != previous)
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Dispatches on ColumnTypes[column - 1] and SortOrders[column - 1]; a column of any other type
    /// leaves the range as it is.
    /// </summary>
    public void SortByColumnType(int start, int end, int column)
    {
        if (this.ColumnTypes[column - 1] == typeof(int))
        {
            if (this.SortOrders[column - 1] == MellaRio.OrderBy.Ascending)
            {
                this.SortIntegerRange(start, end, column);
            } else
            {
                this.SortIntegerRangeDescending(start, end, column);
            }
        } else if (this.ColumnTypes[column - 1] == typeof(double))
        {
            if (this.SortOrders[column - 1] == MellaRio.OrderBy.Ascending)
            {
                this.SortDoubleRange(start, end, column);
            } else
            {
                this.SortDoubleRangeDescending(start, end, column);
            }
        } else if (this.ColumnTypes[column - 1] == typeof(string))
        {
            if (this.SortOrders[column - 1] == MellaRio.OrderBy.Ascending)
            {
                this.SortStringRange(start, end, column);
            } else
            {
                this.SortStringRangeDescending(start, end, column);
            }
        } else if (this.ColumnTypes[column - 1] == typeof(System.DateTime))
        {
            if (this.SortOrders[column - 1] == MellaRio.OrderBy.Ascending)
            {
                this.SortDateTimeRange(start, end, column);
            } else
            {
                this.SortDateTimeRangeDescending(start, end, column);
            }
        }
    }

    /// <summary>
    /// Mirror of SortIntegerRange: &lt;= carries larger keys toward start.
    /// </summary>
    public void SortIntegerRangeDescending(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            int value = (int)this.Rows[i][column];
            int num = i;
            while (num > start && (int)this.Rows[num - 1][column] <= value)
            {
                if (column + 1 > this.KeyCount || value != (int)this.Rows[num - 1][column])
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Descending double sort, mirroring SortDoubleRange.
    /// </summary>
    public void SortDoubleRangeDescending(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            double value = (double)this.Rows[i][column];
            int num = i;
            while (num > start && (double)this.Rows[num - 1][column] <= value)
            {
                if (column + 1 > this.KeyCount || value != (double)this.Rows[num - 1][column])
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Descending DateTime sort, mirroring SortDateTimeRange.
    /// </summary>
    public void SortDateTimeRangeDescending(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            System.DateTime value = (System.DateTime)this.Rows[i][column];
            int num = i;
            while (num > start && (System.DateTime)this.Rows[num - 1][column] <= value)
            {
                if (column + 1 > this.KeyCount || value != (System.DateTime)this.Rows[num - 1][column])
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Descending string sort, the reverse of the ascending layout: text first in descending
    /// CompareTo order, then numbers largest first.
    /// </summary>
    public void SortStringRangeDescending(int start, int end, int column)
    {
        for (int i = start + 1; i <= end; i++)
        {
            this.PrepareRow(i);
            string value = (string)this.Rows[i][column];
            int num = i;
            while (num > start)
            {
                string previous = (string)this.Rows[num - 1][column];
                bool move = false;
                double previousNumber;
                double valueNumber;
                if (double.TryParse(previous, out previousNumber))
                {
                    // A text value passes a numeric predecessor, as does a number no smaller than
                    // it.
                    if (!double.TryParse(value, out valueNumber) || previousNumber <= valueNumber)
                    {
                        move = true;
                    }
                } else if (double.TryParse(value, out valueNumber))
                {
                    // A number never passes text, so numbers stay after all text values.
                    move = false;
                } else if (previous.CompareTo(value) <= 0)
                {
                    move = true;
                }

                if (!move)
                {
                    break;
                }

                if (column + 1 > this.KeyCount || value != previous)
                {
                    this.SwapRows(num - 1, num);
                } else
                {
                    this.SortByColumnType(num - 1, num, column + 1);
                }

                num--;
            }
        }
    }

    /// <summary>
    /// Entry point from the base class; column is passed unchanged to SortByColumnType.
    /// </summary>
    public override void SortRange(int start, int end, int column)
    {
        this.SortByColumnType(start, end, column);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException.
    /// </summary>
    public MellaRio.Core.IXLSRange SourceRange
    {
        get
        {
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        set
        {
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
    }
}
