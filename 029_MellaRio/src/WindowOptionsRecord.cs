/*
 * Builds a 6-byte payload: the first two BitConverter bytes of the workbook's window index, and
 * two option flags as bit 0 and bit 1 of byte 4.
 */
using System;

internal partial class WindowOptionsRecord : BiffRecord
{
    internal WindowOptionsRecord(Workbook2 workbook)
    {
        this.recordId = 534;
        this.payload = new byte[6];
        Array.Copy(BitConverter.GetBytes(workbook.GetWindowIndex()), 0, this.payload, 0, 2);
        if (workbook.IsFirstOptionSet())
        {
            this.payload[4] |= 1;
        }

        if (workbook.IsSecondOptionSet())
        {
            this.payload[4] |= 2;
        }
    }
}
