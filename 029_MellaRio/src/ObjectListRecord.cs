/*
 * Builds a tag-2152 payload from an EntrySource in one pass. WriteEntries sizes the buffer first,
 * then writes a range count, 8-byte cell ranges, a flag byte, the xsw() value, a length-prefixed
 * UTF-16 string and optional trailing xsq bytes.
 */
using System;
using System.Text;

internal class ObjectListRecord : PacketBase {
    public ObjectListRecord() {
        Tag(2152);
    }

    internal void WriteEntries(EntrySource source) {
        // With 2 ranges, a 3-char string and no xsq, the size is 27 + 16 + 8 + 3 + 6 = 60, and the
        // text ends at byte 59.
        Size((short)(27 + source.xsv().Count * 8 + 8 + 3 + source.xss().Length * 2));
        if (source.xsq != null) {
            Size((short)(Size() + (short)source.xsq.Length));
        }
        data = new byte[Size()];
        data[0] = 104;
        data[1] = 8;
        data[12] = 2;
        int offset = 19;
        Array.Copy(BitConverter.GetBytes((ushort)source.xsv().Count), 0, data, offset, 2);
        offset += 8;
        for (int i = 0; i < source.xsv().Count; i++) {
            // Every xsv() element must be a CellRange7, or this cast throws.
            CellRange7 range = (CellRange7)source.xsv()[i];
            Array.Copy(BitConverter.GetBytes((ushort)range.StartRow), 0, data, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.StartColumn), 0, data, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.EndRow), 0, data, offset + 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.EndColumn), 0, data, offset + 6, 2);
            offset += 8;
        }
        if (source.xsq != null) {
            // This byte is set to 1 only when xsq is present; it is zero otherwise.
            data[offset] = 1;
        }
        offset += 4;
        Array.Copy(BitConverter.GetBytes(source.xsw()), 0, data, offset, 2);
        offset += 4;
        Array.Copy(BitConverter.GetBytes((ushort)source.xss().Length), 0, data, offset, 2);
        data[offset + 2] = 1;
        offset += 3;
        Array.Copy(Encoding.Unicode.GetBytes(source.xss()), 0, data, offset, source.xss().Length * 2);
        offset += source.xss().Length * 2;
        if (source.xsq != null) {
            Array.Copy(source.xsq, 0, data, offset, source.xsq.Length);
        }
    }
}
