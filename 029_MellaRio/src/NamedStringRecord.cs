/*
 * Builds a tag-2190 payload from up to two optional Container strings. The layout is a 20-byte
 * header followed by both strings in UTF-16, with each char count stored as one byte.
 */
using System;
using System.Text;

internal class NamedStringRecord : PacketBase {
    internal NamedStringRecord(Container container) {
        Tag(2190);
        Size(20);
        if (container.aqvw() != null) {
            // Each non-null string adds two bytes per char, matching Encoding.Unicode output, so
            // "ab" and "xyz" give 20 + 4 + 6 = 30.
            Size((short)(Size() + (short)(container.aqvw().Length * 2)));
        }
        if (container.aqvx() != null) {
            Size((short)(Size() + (short)(container.aqvx().Length * 2)));
        }
        data = new byte[Size()];
        data[0] = 142;
        data[1] = 8;
        data[12] = 145;
        int offset = 20;
        if (container.aqvw() != null) {
            data[16] = (byte)container.aqvw().Length;
            byte[] first = Encoding.Unicode.GetBytes(container.aqvw());
            Array.Copy(first, 0, data, offset, first.Length);
            offset += first.Length;
        }
        if (container.aqvx() != null) {
            // The second string's text starts right after the first, or at offset 20 when the
            // first is null.
            data[18] = (byte)container.aqvx().Length;
            byte[] second = Encoding.Unicode.GetBytes(container.aqvx());
            Array.Copy(second, 0, data, offset, second.Length);
        }
    }
}
