/*
 * Holds one border description and moves it to and from a binary stream. The stream holds a header
 * block, a one-byte colour index, a one-byte line style, then a 16-bit word packing the width and
 * two flags. Both SerializeBody overloads use the same field order, so a record written and read
 * back keeps its values.
 */
using System.IO;

internal partial class BorderRecord : SerializableBase
{
    internal ByteQuad Header
    {
        get { return pcd; }
        set { pcd = value; }
    }

    internal short ColorIndex
    {
        get { return pce; }
        set { pce = value; }
    }

    internal BrcType LineStyle
    {
        get { return pcf; }
        set { pcf = value; }
    }

    internal byte LineWidth
    {
        get { return pcg; }
        set { pcg = value; }
    }

    internal bool IsSolid
    {
        get { return pch; }
        set { pch = value; }
    }

    internal bool IsPatterned
    {
        get { return pci; }
        set { pci = value; }
    }

    internal BorderRecord()
    {
        // The header is created here because the reading SerializeBody fills the existing Header
        // instance instead of assigning a new one.
        pcd = new ByteQuad();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        Header.__n5feceb66ffc86f38d952786c(reader);
        ColorIndex = BinaryHelper.ReadByteAsShort(reader);
        LineStyle = (BrcType)BinaryHelper.ReadByteAsShort(reader);
        int flags = BinaryHelper.ReadUInt16Value(reader);
        // Bits 0 to 4 give the width (0 to 31), bit 5 is solid and bit 6 is patterned; for example
        // 0x65 yields width 5 with both flags set.
        LineWidth = (byte)(flags & 0x1F);
        IsSolid = ((flags >> 5) & 1) == 1;
        IsPatterned = ((flags >> 6) & 1) == 1;
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        Header.Write(writer);
        BinaryHelper.WriteByteFromShort(writer, ColorIndex);
        BinaryHelper.WriteByteFromShort(writer, (short)LineStyle);
        // Rebuilds the same word, so width 5 with both flags gives 5 | 0x20 | 0x40 = 0x65.
        int flags = LineWidth | (IsSolid ? 0x20 : 0) | (IsPatterned ? 0x40 : 0);
        BinaryHelper.WriteInt16FromInt(writer, flags);
    }
}
