/*
 * Record 176 storing range bounds as four 4-byte values in the order FirstX, LastX, FirstY, LastY,
 * at offsets 0, 4, 8 and 12.
 */
using System;
using System.Text;
using System.Windows;

internal class IntQuadPayload : BiffRecord {
    internal IntQuadPayload(RangeBounds bounds) {
        recordId = 176;
        data = new byte[16];
        Array.Copy(BitConverter.GetBytes(bounds.FirstX), 0, data, 0, 4);
        Array.Copy(BitConverter.GetBytes(bounds.LastX), 0, data, 4, 4);
        Array.Copy(BitConverter.GetBytes(bounds.FirstY), 0, data, 8, 4);
        Array.Copy(BitConverter.GetBytes(bounds.LastY), 0, data, 12, 4);
    }
}
