/*
 * Holds four values, a 12-bit number, an enabled bit, a 32-bit position and a depth, and moves
 * them to and from a binary stream as eight bytes: a 16-bit word packing number and flag, the
 * 32-bit position, then a 16-bit word holding the depth in its upper twelve bits. ReadFields and
 * WriteFields must keep the same field order and bit layout.
 */
using System.IO;

internal partial class FlagRecord : RecordBase {
    public FlagRecord() : base() { }

    [System.Runtime.CompilerServices.SpecialName]
    public short get_Number() {
        return (vqp);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Number(short value) {
        vqp = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool get_IsEnabled() {
        return (vqq);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_IsEnabled(bool value) {
        vqq = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint get_Position() {
        return (vqr);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Position(uint value) {
        vqr = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short get_Depth() {
        return (vqs);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Depth(short value) {
        vqs = value;
    }

    protected override void ReadFields(BinaryReader reader) {
        // Bits 0 to 11 give the number and bit 12 the flag, while bits 13 to 15 are dropped; for
        // example 0x1005 reads as number 5, enabled.
        ushort bits = reader.ReadUInt16();
        vqp = (short)(bits & 4095);
        vqq = ((bits >> 12 & 1) == 1);
        vqr = reader.ReadUInt32();
        // The low four bits are discarded, so a stored word 0x0120 gives depth 18.
        bits = reader.ReadUInt16();
        vqs = (short)(bits >> 4);
    }

    protected override void WriteFields(BinaryWriter writer) {
        // Number 5 with the flag set writes 5 | 4096 = 4101.
        ushort bits = (ushort)(vqp | (vqq ? 4096 : 0));
        writer.Write(bits);
        writer.Write(vqr);
        // The low four bits are written as zero, which the read discards again.
        writer.Write((ushort)(vqs << 4));
    }
}
