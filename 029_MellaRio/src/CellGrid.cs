/*
 * Represents a formula array constant as a jagged grid of expressions. It reports itself as an
 * array value, gives back elements by row and column, and writes the grid as text between braces.
 * It also compares itself with another array node row by row. Lookups outside the grid return
 * ErrorPtg.rqt instead of throwing.
 */
using System;
using System.Text;

/// <summary>
/// Array constant in a formula, {1,2;3,4}.
/// </summary>
internal class CellGrid : ExprNode
{
    /// <summary>
    /// Rows are jagged, so a row may be null and rows may differ in length; GetElement and AppendTo
    /// allow for both.
    /// </summary>
    private Expression[][] m_rows;

    public CellGrid(Expression[][] rows)
    {
        m_rows = rows;
    }

    public Expression[][] Rows
    {
        get { return m_rows; }
    }

    public override SlotKind Root
    {
        get { return SlotKind.Array; }
    }

    public override object Operand
    {
        get { return m_rows; }
    }

    public override ValueKind Evaluate(ParseContext context)
    {
        return ValueKind.Array;
    }

    public override byte TokenCode
    {
        get { return 32; }
    }

    public override Expression GetFirstValue(ParseContext context)
    {
        // Needs at least one row holding at least one element, or the array access throws
        // IndexOutOfRangeException.
        return m_rows[0][0];
    }

    public override ArrayRange ToRange(ParseContext context, ValueKind kind)
    {
        return new spr3452(m_rows);
    }

    public override Expression GetElement(int row, int column, ParseContext context)
    {
        // Example: in {1,2;3}, row 1 has length 1, so asking for row 1, column 1 fails the length
        // test and returns the error token.
        if (row < m_rows.Length && m_rows[row] != null && column < m_rows[row].Length)
        {
            return m_rows[row][column];
        }
        return ErrorPtg.rqt;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append('{');
        if (m_rows != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // When the context's fmm() reports TokenKind4.Alternate, rows are split by '|' and
            // columns by ';' instead of ';' and ','.
            if (context != null && context.fmm() == TokenKind4.Alternate)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            for (int index = 0; index < m_rows.Length; index++)
            {
                Expression[] items = m_rows[index];
                if (items != null)
                {
                    for (int item = 0; item < items.Length; item++)
                    {
                        if (items[item] != null)
                        {
                            items[item].AppendTo(builder, context);
                        }
                        // A separator follows every item, including a null item, which leaves an
                        // empty slot; the trailing one is cut off after the row.
                        builder.Append(columnSeparator);
                    }
                    // Example: the row 1,2 builds "1,2," and is trimmed to "1,2"; the row
                    // separator that follows the last row is trimmed at the end.
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }

    public override bool IsSame(Expression modelItem)
    {
        // The kind is checked before the cast to CellGrid.
        if (modelItem.__n6b51d431df5d7f141cbececc() != SlotKind.Array)
        {
            return false;
        }
        CellGrid item = (CellGrid)modelItem;
        // A null grid and a zero-length grid count as equal to each other.
        if (m_rows == null || m_rows.Length < 1)
        {
            return item.m_rows == null || item.m_rows.Length <= 0;
        }
        if (item.m_rows == null || item.m_rows.Length < 1)
        {
            return false;
        }
        if (m_rows.Length != item.m_rows.Length)
        {
            return false;
        }
        for (int i = 0; i < m_rows.Length; i++)
        {
            // Row counts already match, so each pair of rows is compared by
            // FormulaEvaluator5.ArraysEqual.
            if (!FormulaEvaluator5.ArraysEqual(m_rows[i], item.m_rows[i]))
            {
                return false;
            }
        }
        return true;
    }
}
