/*
 * Record 669 of 10 bytes: a 2-byte checksum, then byte 2 set to 1 when the entry is hidden and
 * byte 6 set to 1 when it is disabled, with all other bytes left zero.
 */
using System;
using System.Text;
using System.Windows;

internal class StatusPayload : BiffRecord {
    internal StatusPayload(EntryRecord entry) {
        recordId = 669;
        data = new byte[10];
        Array.Copy(BitConverter.GetBytes(entry.GetChecksum()), 0, data, 0, 2);
        if (!entry.GetIsVisible()) {
            data[2] = 1;
        }

        if (!entry.GetIsEnabled()) {
            data[6] = 1;
        }
    }
}
