/*
 * Record 362 lists the context's cell addresses: a 4-byte count, then 12 bytes per address. Each
 * address holds the column, row and sheet, each narrowed to short and stored as a 4-byte int.
 * Three addresses give 4 + 36 = 40 bytes.
 */
using System;

internal class PointListChunk : BiffRecord
{
    internal PointListChunk(WorkbookContext context)
    {
        this.recordId = 362;
        int pixT = 0;
        int orgY = context.Addresses().Count;
        this.data = new byte[4 + orgY * 12];
        Array.Copy(BitConverter.GetBytes(orgY), 0, this.data, 0, 4);
        pixT += 4;
        int orgX = 0;
        while (orgX < orgY)
        {
            CellAddress address = context.Addresses().GetEntry(orgX);
            // The cast through short wraps values beyond 32767 before they are widened back to
            // int.
            Array.Copy(BitConverter.GetBytes((int)(short)address.ColumnIndex), 0, this.data, pixT, 4);
            pixT += 4;
            Array.Copy(BitConverter.GetBytes((int)(short)address.RowIndex), 0, this.data, pixT, 4);
            pixT += 4;
            Array.Copy(BitConverter.GetBytes((int)(short)address.SheetIndex), 0, this.data, pixT, 4);
            pixT += 4;
            orgX++;
        }
    }
}
