/*
 * Record 368 with a 12-byte body: the value's type tag as 4 bytes, then its raw value converted to
 * a double.
 */
using System;
using System.Text;
using System.Windows;

internal class IntDoublePayload : BiffRecord {
    internal IntDoublePayload() {
        recordId = 368;
    }

    internal void WriteMeasurement(DynamicValue value) {
        // The data exists only after this call, and each call replaces it.
        data = new byte[12];
        Array.Copy(BitConverter.GetBytes(value.typeTag), 0, data, 0, 4);
        Array.Copy(BitConverter.GetBytes((double)value.rawValue), 0, data, 4, 8);
    }
}
