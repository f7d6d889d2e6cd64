/*
 * Maps one fixed-size 28-byte binary record to fields and back, field by field in stream order.
 * Read unpacks the second byte into a two-bit Level and five single-bit flags, and Write packs
 * them again so that a record read and then written keeps the same size and layout. Most fields
 * are public properties, while the reserved block, the flags, the int extraValue and the two
 * trailing bytes are only carried through for the round trip.
 */
using System.IO;

internal class FormattedRecord : RecordBase
{
    private int characterPosition;
    private byte flags;
    private byte level;
    private bool flag04;
    private bool flag08;
    private bool flag10;
    private bool flag20;
    private bool flag40;
    private byte[] reserved;
    private byte pieceCode;
    private int extraValue;
    private byte index;
    private byte marker;
    private byte trailing1;
    private byte trailing2;

    public FormattedRecord()
    {
    }

    public int CharacterPosition
    {
        get { return characterPosition; }
        set { characterPosition = value; }
    }

    public byte Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public byte Level
    {
        get { return level; }
        set { level = value; }
    }

    public byte PieceCode
    {
        get { return pieceCode; }
        set { pieceCode = value; }
    }

    public byte Index
    {
        get { return index; }
        set { index = value; }
    }

    public byte Marker
    {
        get { return marker; }
        set { marker = value; }
    }

    protected override void Read(BinaryReader A_0)
    {
        this.characterPosition = A_0.ReadInt32();
        this.flags = A_0.ReadByte();
        // Bits 0-1 hold Level and bits 2-6 hold the five flags; bit 7 (0x80) goes into no field,
        // so Write emits it as zero.
        int bits = A_0.ReadByte();
        this.level = (byte) (bits & 3);
        this.flag04 = (bits & 4) == 4;
        this.flag08 = (bits & 8) == 8;
        this.flag10 = (bits & 0x10) == 0x10;
        this.flag20 = (bits & 0x20) == 0x20;
        this.flag40 = (bits & 0x40) == 0x40;
        // The 9 bytes are kept as read so Write can return them unchanged.
        this.reserved = new byte[9];
        for (int num = 0; num < this.reserved.Length; num++)
        {
            this.reserved[num] = A_0.ReadByte();
        }
        this.pieceCode = A_0.ReadByte();
        this.extraValue = A_0.ReadInt32();
        // This 4-byte value is skipped and not kept; Write puts an int zero in its place so the
        // record stays 28 bytes.
        A_0.ReadInt32();
        this.index = A_0.ReadByte();
        this.marker = A_0.ReadByte();
        this.trailing1 = A_0.ReadByte();
        this.trailing2 = A_0.ReadByte();
    }

    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(this.characterPosition);
        A_0.Write(this.flags);
        // Packs the bit byte again, for example Level 2 with flag04 and flag20 set gives 2 | 4 |
        // 0x20 = 0x26; Level is OR'd without a mask, so values above 3 would run into the flag
        // bits.
        A_0.Write((byte) (this.level | (this.flag04 ? 4 : 0) | (this.flag08 ? 8 : 0) | (this.flag10 ? 0x10 : 0) | (this.flag20 ? 0x20 : 0) | (this.flag40 ? 0x40 : 0)));
        byte[] buffer = this.reserved;
        for (int num = 0; num < buffer.Length; num++)
        {
            A_0.Write(buffer[num]);
        }
        A_0.Write(this.pieceCode);
        A_0.Write(this.extraValue);
        // The int overload writes four zero bytes, matching the int that Read skips.
        A_0.Write(0);
        A_0.Write(this.index);
        A_0.Write(this.marker);
        A_0.Write(this.trailing1);
        A_0.Write(this.trailing2);
    }
}
