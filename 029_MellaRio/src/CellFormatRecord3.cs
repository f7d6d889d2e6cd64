/*
 * Builds the 29-byte payload of record 158 from a workbook. WriteCellFormat fetches a sheets
 * context and a document-options object, lays seven 4-byte values end to end from offset 0 to 27,
 * and packs five boolean options into the last byte. The payload stays empty until WriteCellFormat
 * is called after construction.
 */
using System;
internal class BookViewRecord : BiffRecord {
    internal BookViewRecord() {
        recordId = 158;
    }
    internal void WriteCellFormat(Workbook2 A_0) {
        WorkbookContext tXF = A_0.Sheets();
        WorkbookOptions2 tSTYLE = A_0.Document();
        data = new byte[29];
        System.Array.Copy(System.BitConverter.GetBytes(tSTYLE.HeightTwips()), 0, data, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tSTYLE.SpacingTwips()), 0, data, 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tSTYLE.OffsetTwips()), 0, data, 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tSTYLE.MarginTwips()), 0, data, 12, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tSTYLE.Padding()), 0, data, 16, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tXF.rhw()), 0, data, 20, 4);
        System.Array.Copy(System.BitConverter.GetBytes(tXF.rgt()), 0, data, 24, 4);
        // Bit 64 is always set; for example, headers and gridlines on with the rest off gives
        // 64|32|8 = 104.
        int colorIdx = 64;
        if (tSTYLE.ShowHeaders()) {
            colorIdx |= 32;
        }
        if (tSTYLE.HasGridlines()) {
            colorIdx |= 8;
        }
        if (tSTYLE.ShowFormulas()) {
            colorIdx |= 16;
        }
        if (tSTYLE.IsLoading()) {
            colorIdx |= 4;
        }
        if (tSTYLE.IsBatch()) {
            colorIdx |= 1;
        }
        data[28] = (byte)colorIdx;
    }
}
