/*
 * Represents a formula token as a view onto a slice of a shared byte array, keeping the array,
 * start and length without copying them. The first byte is both the priority and the code that
 * picks the handling, and only code 24 is interpreted, with its second byte choosing a cell-based
 * or a table reference. Simplify turns the bytes into an area or an error expression, AppendTo
 * writes text through the parse context, and IsSame compares tokens byte by byte.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Formula;

internal partial class FormulaToken3 : ExprNode
{
    private byte[] data;
    private int offset;
    private int length;

    /// <summary>
    /// Keeps a reference to the caller's array, so later changes to those bytes change this token.
    /// </summary>
    public FormulaToken3(byte[] data, int offset, int length)
    {
        this.data = data;
        this.offset = offset;
        this.length = length;
    }

    public byte[] Data
    {
        get { return data; }
    }

    public int Offset
    {
        get { return offset; }
    }

    public override SlotKind Kind
    {
        get { return SlotKind.Extended; }
    }

    public override object Value
    {
        get { return null; }
    }

    public override byte Priority
    {
        get { return data[offset]; }
    }

    public override Expression Simplify(ParseContext context)
    {
        byte code = data[offset];
        if (code != 24)
        {
            return null;
        }
        byte subCode = data[offset + 1];
        if (subCode == 7)
        {
            // Reads a 16-bit row at offset+2 and a column byte at offset+4; row bytes giving 4 and
            // a column byte of 3 yield an area from row 5 to row 65535 in column 3.
            int row = BitConverter.ToUInt16(data, offset + 2) + 1;
            int column = data[offset + 4] & 255;
            return new AreaPtg2(new AreaRange((Triplet)null, row, column, 65535, column));
        }
        return new ErrorPtg(ErrorValue2.NA);
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        byte code = data[offset];
        if (code != 24)
        {
            return;
        }
        byte subCode = data[offset + 1];
        if (subCode == 7)
        {
            // Looks up the cell at the stored row and column; only a string value is appended, and
            // anything else falls through to the empty append.
            Cell3 cell = context.Cell.Sheet().GetCells().GetCell(BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 255);
            if (cell != null)
            {
                object value = cell.Value2();
                if (value is string)
                {
                    builder.Append((string)value);
                    return;
                }
            }
        }
        else if (subCode == 29 && context != null && context.Mode == BindingMode.Table)
        {
            int index = BitConverter.ToInt32(data, offset + 2);
            if (context.Options.Workbook.rfn() is FormulaCell4)
            {
                ((FormulaCell4)context.Options.Workbook.rfn()).AppendReference(builder, index, context.IsR1C1());
                return;
            }
            if (context.Options.Workbook.rfn() is ArrayTable)
            {
                ((ArrayTable)context.Options.Workbook.rfn()).AppendSheetName(builder, index);
                return;
            }
        }
        builder.Append("");
    }

    public override bool IsSame(Expression other)
    {
        if (other.Kind != SlotKind.Extended)
        {
            return false;
        }
        // Any Extended node passed in must be a FormulaToken3, or this cast throws.
        FormulaToken3 token = (FormulaToken3)other;
        if (length != token.length)
        {
            return false;
        }
        // The same array and start mean the same bytes, so the loop is skipped.
        if (data == token.data && offset == token.offset)
        {
            return true;
        }
        for (int i = 0; i < length; i++)
        {
            if (data[offset + i] != token.data[token.offset + i])
            {
                return false;
            }
        }
        return true;
    }
}
