/*
 * Builds record 369 as five bytes: four bytes of the value's type tag, then 1 or 0 for its
 * boolean.
 */
using System;

internal class FlagRecord : BiffRecord {
    internal FlagRecord() {
        this.recordId = 369;
    }

    internal void WriteFlag(DynamicValue A_0) {
        this.data = new byte[5];
        Array.Copy(BitConverter.GetBytes(A_0.typeTag), 0, this.data, 0, 4);
        // rawValue must be a boxed bool, because any other type makes this cast throw.
        this.data[4] = (byte)(((bool)A_0.rawValue) ? 1 : 0);
    }
}
