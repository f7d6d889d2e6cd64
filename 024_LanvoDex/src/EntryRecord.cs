/*
 * Serializes an entry as a 32-bit identifier and a packed 32-bit flags word. When that word's
 * extension bit is set, an EntryExtension follows it and is read or written in the same call.
 */
using System.IO;



internal partial class EntryRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public int GetIdentifier()
    {
        return this.identifier;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte GetKind()
    {
        return this.kind;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public EntryExtension GetExtension()
    {
        return this.extension;
    }

    protected override void ReadData(BinaryReader reader)
    {
        this.identifier = reader.ReadInt32();
        // Bits 0–3 give kind, bit 4 the flag, bit 5 the extension marker and bits 6–13 highBits;
        // for example, 0x65 gives kind 5, flag off, an extension present and highBits 1.
        uint num2 = reader.ReadUInt32();
        this.kind = (byte)(num2 & 15U);
        this.isFlagged = ((int)num2 & 16 /*0x10*/) == 16;
        this.hasExtension = ((int)num2 & 32 /*0x20*/) == 32;
        this.highBits = (byte)(num2 >> 6 & (uint)byte.MaxValue);
        if (!this.hasExtension)
            return;
        this.extension = new EntryExtension();
        this.extension.Read(reader);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        writer.Write(this.identifier);
        // Bits are OR'ed in without masking, so kind must stay below 16 or it would overwrite the
        // flag and extension bits.
        writer.Write((uint)((int)this.kind | (this.isFlagged ? 16 /*0x10*/ : 0) | (this.hasExtension ? 32 /*0x20*/ : 0) | (int)this.highBits << 6));
        if (!this.hasExtension)
            return;
        this.extension.Write(writer);
    }
}
