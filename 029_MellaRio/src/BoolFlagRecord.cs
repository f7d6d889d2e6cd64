/*
 * Builds a five-byte payload: the four BitConverter bytes of value, then one byte that is 1 when
 * flag is true and 0 otherwise.
 */
using System;

internal class BoolFlagRecord : BiffRecord
{
    internal BoolFlagRecord(int value, bool flag)
    {
        this.recordId = 363;
        this.payload = new byte[5];
        Array.Copy(BitConverter.GetBytes(value), 0, this.payload, 0, 4);
        if (flag)
        {
            this.payload[4] = 1;
            return;
        }

        this.payload[4] = 0;
    }
}
