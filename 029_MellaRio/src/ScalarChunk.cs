/*
 * Record 471 encodes a cell value in a 24-byte header: the kind code at offset 0, the number at
 * offset 4, and bytes 12 and 16 set to 1 when the value is enabled. Extra data follows only for
 * special values, with its length at offset 20. For example, 5 special bytes make a 29-byte
 * record.
 */
using System;

internal class ScalarChunk : BiffRecord
{
    internal ScalarChunk(CellValue3 value)
    {
        this.recordId = 471;
        byte[] aPerm = null;
        if (value.IsSpecial)
        {
            aPerm = value.Data();
        }
        if (aPerm == null)
        {
            this.data = new byte[24];
        }
        else
        {
            this.data = new byte[24 + aPerm.Length];
        }
        Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.ScaleTypeToCode(value.Kind())), 0, this.data, 0, 4);
        double number = value.Number;
        Array.Copy(BitConverter.GetBytes(number), 0, this.data, 4, 8);
        if (value.IsEnabled)
        {
            this.data[12] = 1;
            this.data[16] = 1;
        }
        if (aPerm != null)
        {
            Array.Copy(BitConverter.GetBytes(aPerm.Length), 0, this.data, 20, 4);
            Array.Copy(aPerm, 0, this.data, 24, aPerm.Length);
        }
    }
}
