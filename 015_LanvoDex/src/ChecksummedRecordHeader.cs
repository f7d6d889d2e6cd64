/*
 * Parses a fixed 22-byte record header made of a key, a handle, four edge coordinates, flags, a
 * reserved word and a checksum, and rejects the header when the checksum does not match. After a
 * successful read, the edges give the bounds rectangle and the area test.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal class ChecksummedRecordHeader {
    private short bottom;
    private short checksum;
    private short handle;
    private short flags;
    private uint key;
    private short left;
    private uint reserved;
    private short right;
    private short top;

    /// <summary>
    /// Width and height must both be strictly positive, so zero-width or reversed edges report no
    /// area.
    /// </summary>
    internal bool HasArea() {
        return right - left > 0 && bottom - top > 0;
    }

    internal RectangleF Bounds() {
        return new RectangleF(left, top, right - left, bottom - top);
    }

    internal int Flags() {
        return flags;
    }

    /// <summary>
    /// Fields are read in stream order, and the check runs only after every field has been filled.
    /// </summary>
    internal void Read(BinaryReader reader) {
        key = reader.ReadUInt32();
        handle = reader.ReadInt16();
        left = reader.ReadInt16();
        top = reader.ReadInt16();
        right = reader.ReadInt16();
        bottom = reader.ReadInt16();
        flags = reader.ReadInt16();
        reserved = reader.ReadUInt32();
        checksum = reader.ReadInt16();
        VerifyChecksum();
    }

    /// <summary>
    /// XORs every 16-bit word before the checksum, splitting key and reserved into their low and
    /// high halves; any mismatch throws InvalidOperationException.
    /// </summary>
    private void VerifyChecksum() {
        short num = 0;
        num ^= (short) (key & 65535U);
        num ^= (short) ((key & 4294901760U) >> 16);
        num ^= handle;
        num ^= left;
        num ^= top;
        num ^= right;
        num ^= bottom;
        num ^= flags;
        num ^= (short) (reserved & 65535U);
        num ^= (short) ((reserved & 4294901760U) >> 16);
        if (num != checksum) {
            throw new InvalidOperationException(PdfNamedAction.b("", 0));
        }
    }
}
