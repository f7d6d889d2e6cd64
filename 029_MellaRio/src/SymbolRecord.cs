/*
 * Fills a payload for a cell in one of two shapes and sets the matching record id.
 */
using System;
using System.Collections;

internal class SymbolRecord : BiffRecord
{
    internal SymbolRecord()
    {
    }

    /// <summary>
    /// When A_0 is false, it uses id 18 and 8 bytes: the lookup value, then the error code. When
    /// true, it uses id 7 and 12 bytes, with the column first. A_2 must contain the key from
    /// ComputeIndex, because a missing key gives null and the int cast throws.
    /// </summary>
    internal void WriteSymbol(bool A_0, Cell3 A_1, Hashtable A_2)
    {
        int i = 0;
        if (!A_0)
        {
            recordId = 18;
            payload = new byte[8];
        }
        else
        {
            recordId = 7;
            payload = new byte[12];
            Array.Copy(BitConverter.GetBytes(A_1.GetColumn()), 0, payload, 0, 4);
            i = 4;
        }
        int num = (int)A_2[A_1.ComputeIndex()];
        Array.Copy(BitConverter.GetBytes(num), 0, payload, i, 4);
        i += 4;
        Array.Copy(BitConverter.GetBytes(A_1.ErrorCode()), 0, payload, i, 4);
    }
}
