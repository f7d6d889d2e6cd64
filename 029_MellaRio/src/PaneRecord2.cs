using System;
// The view record 141 PackageWriter writes between 139 and 140, named SheetPaneRecord, as the global name PaneRecord2 is
// held by the PANE record of PaneRecord2.2.cs.
internal class SheetPaneRecord : BiffRecord {
    internal SheetPaneRecord() {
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
