/*
 * ExternSheetOperand is an 8-byte operand token. It reads a one-byte sheet index and a two-byte
 * row index from data, always serializes byte 1 as zero, and produces empty formula text.
 */
using System;
using Spire.DataExport.XLS.Formula;
class ExternSheetOperand : FormulaTokenBase
{
    byte sheetIndex;
    ushort rowIndex;
    //===============================================================
    // Properties
    //===============================================================
    // Public
    //===============================================================
    public byte SheetIndex
    {
        get
        {
            return sheetIndex;
        }
    }
    public ushort RowIndex
    {
        get
        {
            return rowIndex;
        }
    }
    //===============================================================
    // Constructor
    //===============================================================
    public ExternSheetOperand(
        FormulaTokenCode ae_Code)
        : base(ae_Code, 8, FormulaTokenType.Operand)
    {
    }
    //===============================================================
    public override void __n5feceb66ffc86f38d952786c(byte[] data,
        int offset)
    {
        // Byte 0 is the sheet index, and bytes 1–2 are the row as an unsigned 16-bit value.
        sheetIndex = data[offset];
        rowIndex = BitConverter.ToUInt16(data, offset + 1);
    }
    public override byte[] Serialize()
    {
        byte[] result = base.Serialize();

        // Whatever the base class put at position 1, it is always overwritten with zero.
        result[1] = 0x00;

        return result;
    }
    public override string __n5feceb66ffc86f38d952786c()
    {
        return string.Empty;
    }
}
