using System;
internal class PaneRecord2 : BiffRecord {
    internal PaneRecord2() {
        recordId = 141;
    }
    internal void WritePane(Worksheet2 A_0) {
        data = new byte[10];
        Byte radio = 0;
        if (A_0.IsMerged()) {
            radio |= 1;
        }
        data[0] = radio;
        Array.Copy(System.BitConverter.GetBytes(A_0.Direction()), 0, data, 2, 4);
    }
}
