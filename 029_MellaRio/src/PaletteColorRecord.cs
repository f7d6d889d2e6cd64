/*
 * WriteRgbColor turns a Cell's width, style index and option flags into a fresh 12-byte tag-125
 * payload, alongside firstColumn and lastColumn.
 */
using System;

internal class PaletteColorRecord : PacketBase {
    internal PaletteColorRecord() {
        Tag(125);
        Size(12);
    }

    internal void WriteRgbColor(Cell column, int index, int padding, int firstColumn, int lastColumn) {
        data = new byte[Size()];
        Array.Copy(BitConverter.GetBytes(firstColumn), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes(lastColumn), 0, data, 2, 2);
        double width = column.vlr();
        if (width > 255d) {
            width = 255d;
        }
        int widthUnits;
        // Widths of 1 or more add the padding once, and smaller widths scale it. Width 10 with
        // padding 5 gives 2565, while width 0.5 gives 131.
        if (width >= 1d) {
            widthUnits = (ushort)(width * 256d + padding + 0.5);
        } else {
            widthUnits = (ushort)(width * (256d + padding) + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(widthUnits), 0, data, 4, 2);
        int styleIndex = 15;
        // The style index defaults to 15 when vlw() returns -1.
        if (column.vlw() != -1) {
            styleIndex = column.vlw();
        }
        Array.Copy(BitConverter.GetBytes(styleIndex), 0, data, 6, 2);
        byte options = 2;
        if (column.vlx()) {
            options |= 1;
        }
        if (column.vmb()) {
            options |= 4;
        }
        data[8] = options;
        // Byte 9 starts from vlu() and gains bit 16 when vma() is true.
        options = column.vlu();
        if (column.vma()) {
            options |= 16;
        }
        data[9] = options;
    }
}
