/*
 * Reads and writes a fixed 28-byte header with these fields in order: an Int32 version, a revision
 * byte, a packed bit byte, nine reserved bytes, a category byte, an Int32 length, an ignored
 * Int32, then level, mode and two trailer bytes. Read and Write keep the same field order, so
 * changing one needs the same change in the other. Fields without accessors, such as length,
 * reserved and the bit flags, are only carried from Read to Write.
 */
using System.IO;

internal class StreamHeader : RecordBase2
{
    private int version;
    private byte revision;
    private byte flags;
    private bool hasFlag4;
    private bool hasFlag8;
    private bool hasFlag16;
    private bool hasFlag32;
    private bool hasFlag64;
    /// <summary>
    /// Set only by Read; Write iterates it, so a header built by the constructor alone needs Read
    /// before Write.
    /// </summary>
    private byte[] reserved;
    private byte category;
    private int length;
    private byte level;
    private byte mode;
    private byte trailer1;
    private byte trailer2;

    [System.Runtime.CompilerServices.SpecialName]
    public int Version()
    {
        return version;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Version(int value)
    {
        version = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Revision()
    {
        return revision;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Revision(byte value)
    {
        revision = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Flags(byte value)
    {
        flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Category()
    {
        return category;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Category(byte value)
    {
        category = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Level()
    {
        return level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Level(byte value)
    {
        level = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Mode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(byte value)
    {
        mode = value;
    }

    protected override void Read(BinaryReader reader)
    {
        version = reader.ReadInt32();
        revision = reader.ReadByte();
        int packed = reader.ReadByte();
        // The low two bits are the flags value and bits 4 to 64 are booleans; bit 128 is dropped.
        // Example: packed 77 = 64+8+4+1 gives flags 1, with hasFlag4, hasFlag8 and hasFlag64 true.
        flags = (byte)(packed & 3);
        hasFlag4 = (packed & 4) == 4;
        hasFlag8 = (packed & 8) == 8;
        hasFlag16 = (packed & 16) == 16;
        hasFlag32 = (packed & 32) == 32;
        hasFlag64 = (packed & 64) == 64;
        reserved = new byte[9];
        for (int index = 0; index < reserved.Length; index++)
        {
            reserved[index] = reader.ReadByte();
        }

        category = reader.ReadByte();
        length = reader.ReadInt32();
        // Four bytes are skipped; Write puts back zero instead of the value read.
        reader.ReadInt32();
        level = reader.ReadByte();
        mode = reader.ReadByte();
        trailer1 = reader.ReadByte();
        trailer2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(version);
        writer.Write(revision);
        // flags is ORed in without masking, so only values 0 to 3 leave the boolean bits
        // untouched.
        writer.Write((byte)(flags |
                            (hasFlag4 ? 4 : 0) | (hasFlag8 ? 8 : 0) | (hasFlag16 ? 16 : 0) | (hasFlag32 ? 32 : 0) |
                            (hasFlag64 ? 64 : 0)));
        byte[] data = reserved;
        for (int index = 0; index < data.Length; index++)
        {
            byte value = data[index];
            writer.Write(value);
        }

        writer.Write(category);
        writer.Write(length);
        // The literal 0 is an int, so this writes four bytes, matching ReadInt32 on the read side.
        writer.Write(0);
        writer.Write(level);
        writer.Write(mode);
        writer.Write(trailer1);
        writer.Write(trailer2);
    }

    public StreamHeader()
    {
    }
}
