/*
 * Reads and writes a header made of two 64-bit values: one packs a kind, flags and version into
 * bit fields, and the second holds a size.
 */
using System.IO;

internal class PackedHeader : RecordBase
{
    // Fields
    private short _flags;
    private long _size;
    private int _version;
    private short _kind;

    // Properties
    internal short Flags { get { return _flags; } set { _flags = value; } }

    internal long Size { get { return _size; } set { _size = value; } }

    internal int Version { get { return _version; } set { _version = value; } }

    internal short Kind { get { return _kind; } set { _kind = value; } }

    // Methods
    protected override void ReadFields(BinaryReader reader)
    {
        long packed = BinaryHelper.ReadLong(reader);
        // Bits 0–3 hold Kind, bits 4–15 hold Flags and bits 16 and up hold Version; for example,
        // 0x30025 gives Kind 5, Flags 2 and Version 3.
        Kind = (short)(packed & 15L);
        Flags = (short)(packed >> 4 & 4095L);
        Version = (int)(packed >> 16);
        Size = BinaryHelper.ReadLong(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Uses the same layout as ReadFields, so Kind must fit in 4 bits and Flags in 12 bits to
        // read back unchanged.
        long packed = Version << 16 | Flags << 4 | Kind;
        BinaryHelper.WriteLong(writer, packed);
        BinaryHelper.WriteLong(writer, Size);
    }
}
