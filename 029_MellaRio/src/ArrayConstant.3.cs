/*
 * Represents an array constant as a jagged grid of operands, rows first. The constructor stores
 * the given grid as is, and Cells and GetValue return that same grid. GetElement reads single
 * cells with an error fallback, AppendTo writes brace notation, and IsSameAs compares two
 * constants row by row.
 */
using System;
using System.Text;

internal partial class ArrayConstant : ArrayBase
{
    public ArrayConstant(Operand[][] values)
    {
        ahvw = values;
    }

    public Operand[][] Cells
        => ahvw;

    public override NodeKind5 GetNodeKind()
        => NodeKind5.Array;

    public override object GetValue()
        => ahvw;

    public override ValueKind2 GetValueKind(ParseContext context)
        => ValueKind2.Array;

    public override byte GetTokenCode()
        => 32;

    /// <summary>
    /// Reduces the array to its first row's first operand, so the grid needs at least one non-empty
    /// row.
    /// </summary>
    public override Operand Simplify(ParseContext context)
        => ahvw[0][0];

    public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
        => new ArrayEvaluator(ahvw);

    /// <summary>
    /// An index past the end of the grid, or a null row, gives ErrorValue.tlz instead of throwing.
    /// </summary>
    public override Operand GetElement(int row, int column, ParseContext context)
    {
        if (row < ahvw.Length && ahvw[row] != null && column < ahvw[row].Length)
            return ahvw[row][column];
        return ErrorValue.tlz;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append('{');
        if (ahvw != null)
        {
            char itemDelimiter = ',';
            char rowDelimiter = ';';
            // In R1C1 mode, items are separated by ';' and rows by '|'.
            if (context != null && context.arsf() == CellKind4.R1C1)
            {
                itemDelimiter = ';';
                rowDelimiter = '|';
            }
            // Each item and each row is followed by its delimiter, and the extra trailing one is
            // cut off, so {{1,2},{3}} becomes {1,2;3}.
            foreach (Operand[] values in ahvw)
            {
                if (values != null)
                {
                    foreach (Operand value in values)
                    {
                        if (value != null)
                            value.AppendTo(builder, context);
                        builder.Append(itemDelimiter);
                    }
                    builder.Length--;
                }
                builder.Append(rowDelimiter);
            }
            builder.Length--;
        }
        builder.Append('}');
    }

    public override bool IsSameAs(Operand other)
    {
        if (other.GetNodeKind() != NodeKind5.Array)
            return false;
        ArrayConstant array = (ArrayConstant)other;
        bool thisEmpty = ahvw == null || ahvw.Length < 1;
        bool otherEmpty = array.ahvw == null || array.ahvw.Length < 1;
        if (thisEmpty || otherEmpty)
            return thisEmpty && otherEmpty;
        if (ahvw.Length != array.ahvw.Length)
            return false;
        // Rows are compared pairwise by CellValueEvaluator.aklb, and the first row it rejects
        // returns false.
        for (int i = 0; i < ahvw.Length; i++)
        {
            if (!CellValueEvaluator.aklb(ahvw[i], array.ahvw[i]))
                return false;
        }
        return true;
    }
}
