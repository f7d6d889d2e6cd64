/*
 * Record 585 holding a copy of the cell record's payload bytes, or an empty body when the payload
 * is null.
 */
using System;
using System.Windows;

internal class RawPayload : BiffRecord {
    internal RawPayload(CellRecord3 record) {
        recordId = 585;
        if (record.Payload() != null) {
            int length = record.Payload().Length;
            data = new byte[length];
            Array.Copy(record.Payload(), 0, data, 0, length);
        }
        else {
            data = new byte[0];
        }
    }
}
