/*
 * Reads a placeable metafile header from a binary stream: a 32-bit key, a handle, a bounding box
 * as four 16-bit edges, a units-per-inch value, a reserved 32-bit value and a checksum. Read fills
 * the fields in stream order and then validates the checksum, throwing InvalidOperationException
 * on mismatch. HasArea and Bounds derive a size and a rectangle from the box edges.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

using LanvoDex.Actions;

internal class PlaceableMetafileHeader
{
    private short bottom;

    private short checksum;

    private short handle;

    private short inch;

    private uint key;

    private short left;

    private uint reserved;

    private short right;

    private short top;

    internal bool HasArea()
    {
        // The subtraction is done in int so it cannot wrap as a short would. For example, left 0
        // and right 1000 give a width of 1000, while a zero or negative width or height gives
        // false.
        return (int)this.right - (int)this.left > 0 && (int)this.bottom - (int)this.top > 0;
    }

    internal RectangleF Bounds()
    {
        return new RectangleF((float)this.left, (float)this.top, (float)((int)this.right - (int)this.left), (float)((int)this.bottom - (int)this.top));
    }

    internal int Inch()
    {
        return (int)this.inch;
    }

    /// <summary>
    /// Consumes 22 bytes in order: four for the key, two for each of the six short fields, four for
    /// the reserved value and two for the checksum.
    /// </summary>
    internal void Read(BinaryReader reader)
    {
        this.key = reader.ReadUInt32();
        this.handle = reader.ReadInt16();
        this.left = reader.ReadInt16();
        this.top = reader.ReadInt16();
        this.right = reader.ReadInt16();
        this.bottom = reader.ReadInt16();
        this.inch = reader.ReadInt16();
        this.reserved = reader.ReadUInt32();
        this.checksum = reader.ReadInt16();
        this.ValidateChecksum();
    }

    private void ValidateChecksum()
    {
        // The checksum is the XOR of every 16-bit word that comes before it, with each 32-bit
        // field adding its low half and its high half separately.
        short num = 0;
        num ^= (short)(this.key & 65535u);
        num ^= (short)((this.key & 4294901760u) >> 16);
        num ^= this.handle;
        num ^= this.left;
        num ^= this.top;
        num ^= this.right;
        num ^= this.bottom;
        num ^= this.inch;
        num ^= (short)(this.reserved & 65535u);
        num ^= (short)((this.reserved & 4294901760u) >> 16);
        if (num != this.checksum)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 7));
        }
    }
}
