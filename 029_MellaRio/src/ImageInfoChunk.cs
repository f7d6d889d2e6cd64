/*
 * Builds the 12-byte record 485 for a sheet: four 0xFF marker bytes, a value from the format-table
 * scale, the zoom, a flag for zero zoom, and two flag bytes from the sheet context. Byte 9 stays
 * zero.
 */
using System;

internal class ImageInfoChunk : BiffRecord
{
    internal ImageInfoChunk(Worksheet2 sheet, Workbook2 workbook)
    {
        this.recordId = 485;
        this.data = new byte[12];
        byte[] marker = new byte[] { 255, 255, 255, 255 };
        Array.Copy(marker, 0, this.data, 0, 4);
        // The cast applies to the scaled sum, and the division is integer. With scale 8.43 and
        // digit width 7: 8.43 × 7 + 5 = 64.01, cast to 64, then 64 / 7 = 9. Only the low 2 bytes
        // are stored.
        int height = (int)(sheet.Context().FormatTable().Scale * workbook.Sheets().GetMaxDigitWidth() + 5d) / workbook.Sheets().GetMaxDigitWidth();
        Array.Copy(BitConverter.GetBytes(height), 0, this.data, 4, 2);
        Array.Copy(BitConverter.GetBytes((int)sheet.Context().Zoom), 0, this.data, 6, 2);
        byte flags = 0;
        if (sheet.Context().Zoom == 0d)
        {
            flags |= 2;
        }
        this.data[8] = flags;
        this.data[10] = sheet.Context().OtherFlags();
        this.data[11] = sheet.Context().LevelFlags();
    }
}
