/*
 * Builds record 359 from a hyperlink's sub-address strings: a 4-byte count, then each string
 * written in turn through BinaryCodec.WriteString.
 */
using System;
using System.Text;
using System.Windows;

internal class BlobListPayload : BiffRecord {
    internal BlobListPayload(Hyperlink3 hyperlink) {
        recordId = 359;
        int len = hyperlink.SubAddresses().Length;
        int size = 4;
        for (int i = 0; i < len; i++) {
            // Each string reserves two bytes per character plus four more; for example, strings of
            // 3 and 5 characters give 4 + 10 + 14 = 28 bytes.
            size += hyperlink.SubAddresses()[i].Length * 2 + 4;
        }

        data = new byte[size];
        Array.Copy(BitConverter.GetBytes(len), 0, data, 0, 4);
        int j = 4;
        for (int i = 0; i < len; i++) {
            BinaryCodec.WriteString(data, ref j, hyperlink.SubAddresses()[i]);
        }
    }
}
