/*
 * Reads and writes a fixed 28-byte binary record: a 32-bit identifier, a kind byte, a packed byte
 * holding a two-bit mode and five flags, nine bytes kept verbatim, a category byte, a 32-bit
 * number, a 32-bit slot that is not kept, and four single bytes. Write emits the fields in the
 * order Read consumes them, so a record that was read writes back with the same layout. Only some
 * fields have get and set methods; the flags, the number and the last two bytes are reached only
 * through the stream.
 */
using System.IO;

internal class FileHeader3 : RecordBase
{
    private int identifier;

    private byte kind;

    private byte mode;

    private bool flag4;

    private bool flag8;

    private bool flag16;

    private bool flag32;

    private bool flag64;

    private byte[] reserved;

    private byte category;

    private int number;

    private byte rank;

    private byte tag;

    private byte extra1;

    private byte extra2;

    [System.Runtime.CompilerServices.SpecialName]
    public int Identifier()
    {
        return this.identifier;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Identifier(int value)
    {
        this.identifier = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Kind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Kind(byte value)
    {
        this.kind = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Mode()
    {
        return this.mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(byte value)
    {
        this.mode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Category()
    {
        return this.category;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Category(byte value)
    {
        this.category = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Rank()
    {
        return this.rank;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rank(byte value)
    {
        this.rank = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Tag()
    {
        return this.tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(byte value)
    {
        this.tag = value;
    }

    protected override void Read(BinaryReader reader)
    {
        this.identifier = reader.ReadInt32();
        this.kind = reader.ReadByte();
        byte b = reader.ReadByte();
        // The low two bits hold mode and the bits 4 through 64 become five flags; bit 128 is not
        // kept, so Write emits it as zero. For example 45 gives mode 1 with flag4, flag8 and
        // flag32 set.
        this.mode = (byte) (b & 3);
        this.flag4 = ((b & 4) == 4);
        this.flag8 = ((b & 8) == 8);
        this.flag16 = ((b & 16) == 16);
        this.flag32 = ((b & 32) == 32);
        this.flag64 = ((b & 64) == 64);
        // Nine bytes are kept as read so Write can copy them back unchanged; the constructor
        // leaves this array null, so Write needs Read to have run first.
        this.reserved = new byte[9];
        for (int i = 0; i < this.reserved.Length; i++)
        {
            this.reserved[i] = reader.ReadByte();
        }

        this.category = reader.ReadByte();
        this.number = reader.ReadInt32();
        // This int is discarded; Write puts a zero in its place.
        reader.ReadInt32();
        this.rank = reader.ReadByte();
        this.tag = reader.ReadByte();
        this.extra1 = reader.ReadByte();
        this.extra2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(this.identifier);
        writer.Write(this.kind);
        // Mode is not masked, so a value above 3 set through the setter would spill into the flag
        // bits.
        writer.Write(
            (
                byte) (this.mode | (this.flag4 ? 4 : 0) |
                       (this.flag8 ? 8 : 0) | (this.flag16 ? 16 : 0) |
                       (this.flag32 ? 32 : 0) | (this.flag64 ? 64 : 0)));
        byte[] array = this.reserved;
        for (int i = 0; i < array.Length; i++)
        {
            byte value = array[i];
            writer.Write(value);
        }

        writer.Write(this.category);
        writer.Write(this.number);
        writer.Write(0);
        writer.Write(this.rank);
        writer.Write(this.tag);
        writer.Write(this.extra1);
        writer.Write(this.extra2);
    }

    public FileHeader3()
    {
    }
}
