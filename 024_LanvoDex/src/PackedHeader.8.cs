/*
 * Packs a header into one 32-bit value: bits 0-7 hold level, 8-15 code, 16-23 the extra byte,
 * 24-28 kind, bit 29 hidden and bit 30 visible, and bit 31 is unused. Decode and WriteTo convert
 * in the two directions of this layout, and ToRecord copies the fields into a DescriptorBuilder.
 */
using System.IO;

internal class PackedHeader : RecordBase
{
    private short level;
    private short code;
    private PackedByte extra;
    private byte kind;
    private bool isHidden;
    private bool isVisible;

    internal short GetLevel() { return level; }
    internal void SetLevel(short value) { level = value; }
    internal short GetCode() { return code; }
    internal void SetCode(short value) { code = value; }
    internal PackedByte GetExtra() { return extra; }
    internal void SetExtra(PackedByte value) { extra = value; }
    internal byte GetKind() { return kind; }
    internal void SetKind(byte value) { kind = value; }
    internal bool GetIsHidden() { return isHidden; }
    internal void SetIsHidden(bool value) { isHidden = value; }
    internal bool GetIsVisible() { return isVisible; }
    internal void SetIsVisible(bool value) { isVisible = value; }

    internal PackedHeader() { extra = new PackedByte(); }

    internal PackedHeader(short levelValue, short codeValue, short extraValue, byte kindValue, bool hidden, bool visible)
    {
        extra = new PackedByte();
        level = levelValue;
        code = codeValue;
        // The short is cast to byte, keeping only its low 8 bits.
        extra.ltw((byte)extraValue);
        kind = kindValue;
        isHidden = hidden;
        isVisible = visible;
    }

    internal PackedHeader(int packed)
    {
        extra = new PackedByte();
        Decode(packed);
    }

    /// <summary>
    /// For example, 0x41021003 gives level 3, code 16, extra 2, kind 1 (0x41 masked to 5 bits),
    /// hidden false and visible true.
    /// </summary>
    private void Decode(int packed)
    {
        SetLevel((short)(packed & 255));
        SetCode((short)((packed >> 8) & 255));
        GetExtra().ltw((byte)((packed >> 16) & 255));
        SetKind((byte)((packed >> 24) & 31));
        SetIsHidden(((packed >> 29) & 1) == 1);
        SetIsVisible(((packed >> 30) & 1) == 1);
    }

    internal DescriptorBuilder ToRecord()
    {
        DescriptorBuilder record = new DescriptorBuilder();
        record.lui(GetLevel());
        record.lui((DescriptorBuilder.BrcType)(int)GetCode());
        record.lui(GetKind());
        record.lui(GetIsHidden());
        record.lul(GetIsVisible());
        record.lui(GetExtra().ltw());
        return record;
    }

    /// <summary>
    /// BinaryReader reads the four bytes little-endian, so the level is the first byte in the
    /// stream.
    /// </summary>
    protected override void ReadFrom(BinaryReader reader) { Decode(reader.ReadInt32()); }

    protected override void WriteTo(BinaryWriter writer)
    {
        // Level, code and kind are shifted without masking, so level and code must lie in 0-255
        // and kind in 0-31 to stay in their fields. A larger kind would spill into the hidden and
        // visible bits.
        int packed = GetLevel() | (GetCode() << 8) | (GetExtra().ltv() << 16) | (GetKind() << 24) | (GetIsHidden() ? 1 << 29 : 0) | (GetIsVisible() ? 1 << 30 : 0);
        writer.Write(packed);
    }
}
