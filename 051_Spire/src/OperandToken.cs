/*
 * Operand formula token built with size 8 that reads a kind byte and a 16-bit index from raw data,
 * clears the second byte of the base serialization and has an empty text form.
 */
using System;

internal class OperandToken : FormulaToken
{

    private byte kind;
    private ushort index;

    public byte get_OperandKind()
    {
        return this.kind;
    }

    public ushort get_OperandIndex()
    {
        return this.index;
    }

    public OperandToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code) : base(code, 8, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand)
    {
    }

    public override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
    {
        this.kind = data[offset];
        // Reads data[offset + 1] and data[offset + 2] in the machine's byte order, so data needs
        // at least offset + 3 bytes.
        this.index = System.BitConverter.ToUInt16(data, offset + 1);
    }

    public override byte[] ToBytes()
    {
        byte[] array = base.ToBytes();
        array[1] = 0;
        return array;
    }

    public override string __n5feceb66ffc86f38d952786c()
    {
        return string.Empty;
    }
}
