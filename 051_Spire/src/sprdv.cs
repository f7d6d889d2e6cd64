/*
 * Formula operand token holding one unsigned 16-bit value, set from arguments or read from bytes,
 * and written at bytes 1–2 of the base buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Spire.DataExport.XLS.Formula;
using Spire.DataExport.CollectionEditors;

internal class sprdv : sprds
{
    private ushort value;

    public sprdv(FormulaTokenCode formulaTokenCode)
        : base(formulaTokenCode, 5, FormulaTokenType.Operand)
    {
    }

    public override void a(object[] A_0)
    {
        int num = 0;
        string text = A_0[0] as string;
        // Null or empty text falls back to the integer in the second argument.
        if ((text != null) && (text != ""))
        {
            num = int.Parse(HyperlinksCollectionEditor.b(text, num));
        }
        else
        {
            num = (int)A_0[1];
        }
        // Keeps only the low 16 bits, so 65536 becomes 0.
        this.value = (ushort)num;
    }

    public override void a(byte[] A_0, int A_1)
    {
        // Skips one byte at the offset, matching where b writes the value.
        this.value = BitConverter.ToUInt16(A_0, A_1 + 1);
    }

    public override byte[] b()
    {
        byte[] buffer = base.b();
        BitConverter.GetBytes(this.value).CopyTo(buffer, 1);
        return buffer;
    }

    public override string a()
    {
        return HyperlinksCollectionEditor.b("", 5);
    }
}
