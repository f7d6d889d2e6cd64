/*
 * Builds record 347 from a chart series when it is constructed. The payload is a 24-byte header of
 * group id, kind code, three item indices and an optional group, followed by Subtitle, Name and
 * Footer and then three 0xff markers. A null string becomes a 4-byte 0xff marker, so the size
 * computed first has to match what the writes emit.
 */
using System;
internal class ListColumnRecord : BiffRecord {
    internal ListColumnRecord(ChartSeries5 A_0) {
        recordId = 347;
        // 48 covers the 24-byte header plus six 4-byte slots; each non-null string adds two bytes
        // per character.
        int cb = 48;
        Byte[] FlagForObject = new Byte[] {
            0xff,
            0xff,
            0xff,
            0xff
        };
        string chartlink = A_0.Name();
        if (chartlink != null) {
            cb += chartlink.Length * 2;
        }
        chartlink = A_0.Footer();
        if (chartlink != null) {
            cb += chartlink.Length * 2;
        }
        chartlink = A_0.Subtitle();
        if (chartlink != null) {
            cb += chartlink.Length * 2;
        }
        data = new byte[cb];
        Array.Copy(System.BitConverter.GetBytes(A_0.GroupId), 0, data, 0, 4);
        int num = ContentTypeCatalog.LineStyleToCode(A_0.Kind());
        Array.Copy(System.BitConverter.GetBytes(num), 0, data, 4, 4);
        // ItemIndices must hold at least three elements.
        Array.Copy(System.BitConverter.GetBytes(A_0.ItemIndices[0]), 0, data, 8, 4);
        Array.Copy(System.BitConverter.GetBytes(A_0.ItemIndices[1]), 0, data, 12, 4);
        Array.Copy(System.BitConverter.GetBytes(A_0.ItemIndices[2]), 0, data, 16, 4);
        // A group of -1 leaves bytes 20 to 23 at zero.
        if (A_0.Group() != -1) {
            Array.Copy(System.BitConverter.GetBytes(A_0.Group()), 0, data, 20, 4);
        }
        int index = 24;
        // Strings are written in Subtitle, Name, Footer order, unlike the sizing order; the total
        // is the same.
        chartlink = A_0.Subtitle();
        if (chartlink != null) {
            BinaryCodec.WriteString(data, ref index, chartlink);
        }
        else {
            Array.Copy(FlagForObject, 0, data, index, 4);
            index += 4;
        }
        chartlink = A_0.Name();
        if (chartlink != null) {
            BinaryCodec.WriteString(data, ref index, chartlink);
        }
        else {
            Array.Copy(FlagForObject, 0, data, index, 4);
            index += 4;
        }
        chartlink = A_0.Footer();
        if (chartlink != null) {
            BinaryCodec.WriteString(data, ref index, chartlink);
        }
        else {
            Array.Copy(FlagForObject, 0, data, index, 4);
            index += 4;
        }
        Array.Copy(FlagForObject, 0, data, index, 4);
        index += 4;
        Array.Copy(FlagForObject, 0, data, index, 4);
        index += 4;
        Array.Copy(FlagForObject, 0, data, index, 4);
        index += 4;
    }
}
