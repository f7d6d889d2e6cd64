/*
 * Reads a fixed 22-byte header of bounds and related fields from a binary stream and rejects it
 * unless a stored XOR checksum matches. The bounds are exposed as a rectangle together with a test
 * for a non-empty area.
 */
using System;
using System.IO;
using System.Drawing;

using LanvoDex.Actions;

internal class EmfPlusHeader2
{
    uint key;
    short handle;
    short left;
    short top;
    short right;
    short bottom;
    short inch;
    uint reserved;
    short checksum;

    internal bool IsNonEmpty
    {
        get
        {
            // Width and height must both be strictly positive, so a header whose right equals its
            // left counts as empty.
            return ((right - left) > 0) && ((bottom - top) > 0);
        }
    }

    internal RectangleF GetBounds
    {
        get
        {
            return new RectangleF(left, top,
              right - left, bottom - top);
        }
    }

    internal int RecordCount
    {
        get
        {
            // Returns the short that is read right after bottom.
            return inch;
        }
    }

    internal void Read(BinaryReader A)
    {
        key = A.ReadUInt32();
        handle = A.ReadInt16();
        left = A.ReadInt16();
        top = A.ReadInt16();
        right = A.ReadInt16();
        bottom = A.ReadInt16();
        inch = A.ReadInt16();
        reserved = A.ReadUInt32();
        checksum = A.ReadInt16();
        // The fields must be read in this order, since the checksum is computed over them as
        // stored.
        VerifyChecksum();
    }

    void VerifyChecksum()
    {
        short num = 0;
        // The 32-bit fields contribute their low and high 16-bit halves separately, so all ten
        // 16-bit words before the checksum are XORed together.
        num ^= (short)(key & 65535u);
        num ^= (short)((key & 4294901760u) >> 16);
        num ^= handle;
        num ^= left;
        num ^= top;
        num ^= right;
        num ^= bottom;
        num ^= inch;
        num ^= (short)(reserved & 65535u);
        num ^= (short)((reserved & 4294901760u) >> 16);
        if (num != checksum)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("`\x0010B>:<\x0004\b~%3\nx$m5+", 10));
        }
    }
}
