/*
 * Keeps four boolean flags and a group id packed into one 16-bit word, which is followed on disk
 * by two padding bytes.
 */
using System.IO;

internal partial class FlagsRecord : RecordBase2
{
    public FlagsRecord()
    {
    }

    public bool GetVisible()
    {
        return this.visible;
    }

    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    protected override void ReadFlags(BinaryReader reader)
    {
        ushort flags = reader.ReadUInt16();
        this.visible = (flags & 1) == 1;
        this.locked = (flags & 2) == 2;
        this.selectable = (flags & 4) == 4;
        this.printable = (flags & 8) == 8;
        // groupId takes the upper 12 bits; e.g. flags 0x0035 gives groupId 3, with visible and
        // selectable true and the other two false.
        this.groupId = (ushort)(flags >> 4);
        // Skips the two trailing bytes, matching the zero word that WriteFlags emits.
        reader.ReadBytes(2);
    }

    protected override void WriteFlags(BinaryWriter writer)
    {
        // A groupId wider than 12 bits would lose its top bits in the ushort cast.
        ushort i = (ushort)(groupId << 4 |
            (visible ? 1 : 0) |
            (locked ? 2 : 0) |
            (selectable ? 4 : 0) |
            (printable ? 8 : 0));

        writer.Write(i);
        writer.Write((ushort)0);
    }
}
