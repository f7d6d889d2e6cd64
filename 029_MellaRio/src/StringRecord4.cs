/*
 * Builds a tag 0x800 payload holding a rectangle's bounds and UTF-16 text, with the first two
 * bytes repeating the tag.
 */
using System;
using System.Text;

internal class StringRecord4 : PacketBase
{
    internal StringRecord4()
    {
        base.Tag(0x800);
    }

    internal void BuildStringRecord(RangeBounds bounds, string text)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        // The size is ten header bytes plus the text plus two trailing bytes left zero.
        base.Size((short) (bytes.Length + 12));
        base.data = new byte[base.Size()];
        base.data[1] = 8;
        Array.Copy(BitConverter.GetBytes((ushort) bounds.FirstX), 0, base.data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) bounds.LastX), 0, base.data, 4, 2);
        // The Y bounds keep only their low byte, and each is followed by a zero byte.
        base.data[6] = (byte) bounds.FirstY;
        base.data[8] = (byte) bounds.LastY;
        Array.Copy(bytes, 0, base.data, 10, bytes.Length);
    }
}
