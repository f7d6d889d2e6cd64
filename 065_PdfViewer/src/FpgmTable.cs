/*
 * Copies the fpgm table byte by byte from FontFile's current position into a private instruction
 * array, after checking that the table record fits inside the font data.
 */
using System;

internal class FpgmTable : FontTable
{
    public const string FpgmTag = "fpgm";

    private byte[] instructions;

    public void Read()
    {
        try
        {
            byte[] fontData = FontFile.GetData();
            // Subtracting Offset from the data length avoids overflowing Offset + Length: with
            // 1000 bytes of data, Offset 900 and Length 200 throw.
            if (TableRecord.Offset < 0 || TableRecord.Length < 0 || TableRecord.Length > fontData.Length - TableRecord.Offset)
            {
                throw new ArgumentOutOfRangeException("TableRecord");
            }
            int num = TableRecord.Length;
            this.instructions = new byte[num];
            for (int num2 = 0; num2 < num; num2++)
            {
                this.instructions[num2] = FontFile.ReadByte();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
