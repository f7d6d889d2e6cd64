using System;

internal class PaletteColorRecord : RecordBase {
    internal PaletteColorRecord() {
        eml(125);
        emh(12);
    }

    internal void WriteRgbColor(Cell column, int index, int padding, int firstColumn, int lastColumn) {
        emd = new byte[emg()];
        Array.Copy(BitConverter.GetBytes(firstColumn), 0, emd, 0, 2);
        Array.Copy(BitConverter.GetBytes(lastColumn), 0, emd, 2, 2);
        double width = column.vlr();
        if (width > 255d) {
            width = 255d;
        }
        int widthUnits;
        if (width >= 1d) {
            widthUnits = (ushort)(width * 256d + padding + 0.5);
        } else {
            widthUnits = (ushort)(width * (256d + padding) + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(widthUnits), 0, emd, 4, 2);
        int styleIndex = 15;
        if (column.vlw() != -1) {
            styleIndex = column.vlw();
        }
        Array.Copy(BitConverter.GetBytes(styleIndex), 0, emd, 6, 2);
        byte options = 2;
        if (column.vlx()) {
            options |= 1;
        }
        if (column.vmb()) {
            options |= 4;
        }
        emd[8] = options;
        options = column.vlu();
        if (column.vma()) {
            options |= 16;
        }
        emd[9] = options;
    }
}
