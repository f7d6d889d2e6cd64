/*
 * Builds record 137 as a 30-byte body describing a worksheet's view state: flag bits, starting row
 * and column, tab color, direction and fixed constants.
 */
using System;

internal class SheetViewRecord : BiffRecord {
    internal SheetViewRecord() {
        this.recordId = 137;
    }

    internal void WriteSheetView(Worksheet2 A_0) {
        this.data = new byte[30];
        // Byte 0 packs seven sheet states into bits 1–7, and bit 0 stays clear. For example, a
        // hidden, selected sheet gives 2 | 16 = 18.
        byte b = 0;
        if (A_0.IsHidden()) {
            b |= 2;
        }
        if (A_0.IsLocked()) {
            b |= 4;
        }
        if (A_0.IsProtected()) {
            b |= 8;
        }
        if (A_0.IsSelected()) {
            b |= 16;
        }
        if (A_0.IsGridShown()) {
            b |= 32;
        }
        if (A_0.IsMerged()) {
            b |= 64;
        }
        if (A_0.IsVerticalText()) {
            b |= 128;
        }
        this.data[0] = b;
        b = 0;
        if (A_0.IsFrozen()) {
            b |= 1;
        }
        this.data[1] = b;
        // Bytes 2–5 stay zero. FirstRow, FirstColumn and TabColorIndex each take four bytes
        // starting at 6, and Direction takes two bytes at 18.
        Array.Copy(BitConverter.GetBytes(A_0.FirstRow()), 0, this.data, 6, 4);
        Array.Copy(BitConverter.GetBytes(A_0.FirstColumn()), 0, this.data, 10, 4);
        Array.Copy(BitConverter.GetBytes(A_0.TabColorIndex()), 0, this.data, 14, 4);
        Array.Copy(BitConverter.GetBytes((ushort)A_0.Direction()), 0, this.data, 18, 2);
        // Bytes 20, 22 and 24 get the fixed values 100, 60 and 100, with zero high bytes. Byte 26
        // is already zero in the new array.
        this.data[20] = 100;
        this.data[22] = 60;
        this.data[24] = 100;
        this.data[26] = 0;
    }
}
