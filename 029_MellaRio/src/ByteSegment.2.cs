/*
 * Wraps a slice of a byte array as a formula operand whose first byte serves as its token code.
 * Only slices that start with 0x18 are interpreted. Subtype 0x07 carries a 16-bit row and a
 * one-byte column, and subtype 0x1d carries a 32-bit index that is used under pivot-field style.
 * Simplify turns the slice into a reference or an error operand, AppendTo writes its text form,
 * and IsSameAs compares two slices byte by byte.
 */
using System;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet;

internal class ByteSegment : ArrayBase
{
    #region Fields
    private byte[] data;
    private int offset;
    private int length;
    #endregion

    #region Constructors
    /// <summary>
    /// Nothing is validated here, so offset must leave room for every byte the other methods read:
    /// up to offset + 4 for subtype 0x07 and up to offset + 5 for subtype 0x1d.
    /// </summary>
    public ByteSegment(byte[] data, int offset, int iLength)
    {
        this.data = data;
        this.offset = offset;
        length = iLength;
    }

    #endregion

    #region Properties
    public byte[] Data
    {
        get
        {
            return data;
        }
    }

    public int Offset
    {
        get
        {
            return offset;
        }
    }

    #endregion

    public override NodeKind5 GetNodeKind()
    {
        return NodeKind5.ByteArray;
    }

    public override object GetValue()
    {
        return null;
    }

    public override byte GetTokenCode()
    {
        return data[offset];
    }

    public override Operand Simplify(ParseContext context)
    {
        if (data[offset] != 0x18)
            return null;

        byte subType = data[offset + 1];
        if (subType == 0x07)
        {
            // The stored row gets one added, so a stored value of 4 becomes row 5; the column byte
            // is masked to 0–255 and used unchanged.
            int row = BitConverter.ToUInt16(data, offset + 2) + 1;
            int count = data[offset + 4] & 0xff;
            return new ReferenceFormula(new CellReference((CellRange3)null, row, count, 0xffff, count));
        }

        if (subType == 0x1d && context != null && context.Style == RefStyle.PivotField)
        {
            BitConverter.ToInt32(data, offset + 2);
            context.GetWorkbook().GetPivotCache();
        }

        // Any subtype other than 0x07, including 0x1d under pivot-field style, simplifies to a
        // #REF error value.
        return new ErrorValue(ErrorValue3.Ref);
    }

    #region Methods

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        if (data[offset] != 0x18)
            return;

        byte subType = data[offset + 1];
        if (subType == 0x07)
        {
            // The row is passed here without the +1 that Simplify adds, together with the masked
            // column byte.
            EvaluationContext2 cell = context.Sheet.GetEvaluator().GetContext((int)BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 0xff);
            if (cell != null)
            {
                object v = cell.GetValue();
                // Only a string cell value is appended; any other value, or a missing cell, falls
                // through to the fixed text at the end.
                if (v is string)
                {
                    builder.Append((string)v);
                    return;
                }
            }
        }
        else if (subType == 0x1d && context != null && context.Style == RefStyle.PivotField)
        {
            int index = BitConverter.ToInt32(data, offset + 2);
            // The owner decides how the index is rendered: a ParsedFormula appends a reference
            // honoring R1C1 mode, and a FormatDescriptor appends a field.
            if (context.Owner is ParsedFormula)
            {
                ((ParsedFormula)context.Owner).AppendReference(builder, index, context.IsR1C1());
                return;
            }
            if (context.Owner is FormatDescriptor)
            {
                ((FormatDescriptor)context.Owner).AppendField(builder, index);
                return;
            }
        }

        // This is the fallback for every slice that started with 0x18 but was not handled above.
        builder.Append(ExcelStyle.CellsColor.b("", 9));
    }

    /// <summary>
    /// other must be non-null, because its node kind is read before anything else is checked.
    /// </summary>
    public override bool IsSameAs(Operand other)
    {
        if (other.GetNodeKind() != NodeKind5.ByteArray)
            return false;

        ByteSegment segment = (ByteSegment)other;
        if (length != segment.length)
            return false;

        // Two slices over the same array at the same offset with equal length are equal without
        // comparing any bytes.
        if (data == segment.data && offset == segment.offset)
            return true;

        for (int i = 0; i < length; i++)
        {
            if (data[offset + i] != segment.data[segment.offset + i])
                return false;
        }

        return true;
    }

    #endregion
}
