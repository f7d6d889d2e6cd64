/*
 * Builds BIFF record 362, whose payload is a 4-byte triplet count followed by 12 bytes per
 * workbook triplet. Each of Major, Minor and Build is cut to 16 bits, sign-extended to 32 bits and
 * written in BitConverter's platform byte order.
 */
using System;

internal class CellRangeListRecord : BiffRecord
{
    internal CellRangeListRecord(Workbook2 book)
    {
        recordId = 362;

        int k = 0;
        int count = book.GetTriplets().Count;

        payload = new byte[4 + count * 12];

        Array.Copy(BitConverter.GetBytes(count), 0, payload, 0, 4); k += 4;

        for (int i = 0; i < count; i++)
        {
            Triplet item = book.GetTriplets()[i];

            Array.Copy(BitConverter.GetBytes((int)(short)item.Major), 0, payload, k, 4); k += 4;
            Array.Copy(BitConverter.GetBytes((int)(short)item.Minor), 0, payload, k, 4); k += 4;
            Array.Copy(BitConverter.GetBytes((int)(short)item.Build), 0, payload, k, 4); k += 4;
        }
    }
}
