/*
 * Fills a five-byte body with the item's four-byte integer followed by a 0 or 1 flag byte.
 */
using System;

internal class FlagsRecord : RecordBase2 {
    internal FlagsRecord() {
        iws = 369;
    }

    internal void Write(CellStyleItem item) {
        iwr = new byte[5];
        Array.Copy(BitConverter.GetBytes(item.aoyz), 0, iwr, 0, 4);
        iwr[4] = (byte)(item.aoza ? 1 : 0);
    }
}
