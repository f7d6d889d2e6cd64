/*
 * Reads the cvt table as signed 16-bit values from FontFile's current position, after checking
 * that the table record fits inside the font data.
 */
using System;

internal class CvtTable : FontTable
{
    public const string CvtTag = "cvt ";

    private short[] values;

    public void Read()
    {
        try
        {
            byte[] fontData = FontFile.GetData();
            if (TableRecord.Offset < 0 || TableRecord.Length < 0 || TableRecord.Length > fontData.Length - TableRecord.Offset)
            {
                throw new ArgumentOutOfRangeException("TableRecord");
            }
            // Each value takes two bytes, so an odd Length drops its last byte: Length 7 gives 3
            // values.
            int num = TableRecord.Length / 2;
            this.values = new short[num];
            for (int num2 = 0; num2 < num; num2++)
            {
                this.values[num2] = FontFile.ReadFWord();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
