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

    public override NodeKind5 KindOf
        => NodeKind5.Array;

    public override object Value
        => ahvw;

    public override ValueKind2 GetFormat(ParseContext context)
        => ValueKind2.Array;

    public override byte __n5feceb66ffc86f38d952786c()
        => 32;

    public override Operand __nef2d127de37b942baad06145(ParseContext context)
        => ahvw[0][0];

    public override AreaTag __n5feceb66ffc86f38d952786c(ParseContext context, ValueKind2 kind)
        => new ArrayEvaluator(ahvw);

    public override Operand __n5feceb66ffc86f38d952786c(int row, int column, ParseContext context)
    {
        if (row < ahvw.Length && ahvw[row] != null && column < ahvw[row].Length)
            return ahvw[row][column];
        return ErrorValue.tlz;
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext context)
    {
        builder.Append('{');
        if (ahvw != null)
        {
            char itemDelimiter = ',';
            char rowDelimiter = ';';
            if (context != null && context.arsf() == CellKind4.R1C1)
            {
                itemDelimiter = ';';
                rowDelimiter = '|';
            }
            foreach (Operand[] values in ahvw)
            {
                if (values != null)
                {
                    foreach (Operand value in values)
                    {
                        if (value != null)
                            value.__ne7f6c011776e8db7cd330b54(builder, context);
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

    public override bool __n5feceb66ffc86f38d952786c(Operand other)
    {
        if (other.__n2c624232cdd221771294dfbb() != NodeKind5.Array)
            return false;
        ArrayConstant array = (ArrayConstant)other;
        bool thisEmpty = ahvw == null || ahvw.Length < 1;
        bool otherEmpty = array.ahvw == null || array.ahvw.Length < 1;
        if (thisEmpty || otherEmpty)
            return thisEmpty && otherEmpty;
        if (ahvw.Length != array.ahvw.Length)
            return false;
        for (int i = 0; i < ahvw.Length; i++)
        {
            if (!CellValueEvaluator.aklb(ahvw[i], array.ahvw[i]))
                return false;
        }
        return true;
    }
}
