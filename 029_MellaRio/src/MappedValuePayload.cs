/*
 * Writes record 1 or record 12, whose last four bytes hold the index that indexMap stores for the
 * cell's computed key. Record 1 also puts the cell's column in front of that index.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows;

internal class MappedValuePayload : BiffRecord {
    internal MappedValuePayload() {
    }

    internal void WriteMappedValue(bool withColumn, Cell cell, Hashtable indexMap) {
        int offset = 0;
        int mappedIndex = 0;
        if (withColumn) {
            recordId = 1;
            data = new byte[8];
            Array.Copy(BitConverter.GetBytes(cell.Column()), 0, data, 0, 4);
            // The column takes bytes 0–3, so the mapped index moves to offset 4.
            offset = 4;
        }
        else {
            recordId = 12;
            data = new byte[4];
        }

        // The unboxing cast throws if the key is absent, because that yields null, or if the
        // stored value is not an int.
        mappedIndex = (int)indexMap[cell.ComputeIndex()];
        Array.Copy(BitConverter.GetBytes(mappedIndex), 0, data, offset, 4);
    }
}
