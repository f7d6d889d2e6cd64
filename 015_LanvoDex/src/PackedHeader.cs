/*
 * Reads and writes a header of two 32-bit words: the first packs Kind, Level and Index into bit
 * fields, and the second holds Offset.
 */
using System.IO;

internal partial class DrawingRecordHeader : SerializableBase
{
    internal short Level
    {
        get => this.vnw;
        set => this.vnw = value;
    }

    internal long Offset
    {
        get => this.vnx;
        set => this.vnx = value;
    }

    internal int Index
    {
        get => this.vny;
        set => this.vny = value;
    }

    internal short Kind
    {
        get => this.vnz;
        set => this.vnz = value;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        long packed = BinaryHelper.ReadUInt32AsLong(reader);
        // Kind is bits 0–3, Level bits 4–15 and Index bits 16 and up, so 0x00030025 gives Kind 5,
        // Level 2 and Index 3.
        this.Kind = (short)(packed & 15L);
        this.Level = (short)(packed >> 4 & 4095L);
        this.Index = (int)(packed >> 16);
        this.Offset = BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Fields are not masked here, so Kind must stay below 16 and Level below 4096, or they
        // spill into the neighbouring fields.
        long packed = this.Index << 16 | this.Level << 4 | this.Kind;
        BinaryHelper.WriteInt32FromLong(writer, packed);
        BinaryHelper.WriteInt32FromLong(writer, this.Offset);
    }

    public DrawingRecordHeader()
    {
    }
}
