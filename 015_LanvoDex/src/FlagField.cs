/*
 * Packs thirteen booleans and a three-bit remainder into one little-endian 16-bit word. The reader
 * overload of SerializeBody unpacks it bit by bit, and the writer overload rebuilds the same
 * layout, so a word that is read and then written back keeps all sixteen bits. Only flags 1, 8 and
 * 9 have accessors.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal class FlagField : SerializableBase
{
    private bool flag0;
    private bool flag1;
    private bool flag2;
    private bool flag3;
    private bool flag4;
    private bool flag5;
    private bool flag6;
    private bool flag7;
    private bool flag8;
    private bool flag9;
    private bool flag10;
    private bool flag11;
    private bool flag12;
    private short highBits;

    [SpecialName]
    public bool Flag1()
    {
        return flag1;
    }

    [SpecialName]
    public void Flag1(bool value)
    {
        flag1 = value;
    }

    [SpecialName]
    public bool Flag8()
    {
        return flag8;
    }

    [SpecialName]
    public void Flag8(bool value)
    {
        flag8 = value;
    }

    [SpecialName]
    public bool Flag9()
    {
        return flag9;
    }

    [SpecialName]
    public void Flag9(bool value)
    {
        flag9 = value;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        // Bit n of the word becomes flagn for n from 0 to 12, so a word of 0x0302 sets flag1,
        // flag8 and flag9.
        ushort bits = reader.ReadUInt16();
        flag0 = (bits & 1) == 1;
        flag1 = (bits >> 1 & 1) == 1;
        flag2 = (bits >> 2 & 1) == 1;
        flag3 = (bits >> 3 & 1) == 1;
        flag4 = (bits >> 4 & 1) == 1;
        flag5 = (bits >> 5 & 1) == 1;
        flag6 = (bits >> 6 & 1) == 1;
        flag7 = (bits >> 7 & 1) == 1;
        flag8 = (bits >> 8 & 1) == 1;
        flag9 = (bits >> 9 & 1) == 1;
        flag10 = (bits >> 10 & 1) == 1;
        flag11 = (bits >> 11 & 1) == 1;
        flag12 = (bits >> 12 & 1) == 1;
        // The top three bits are kept as a number from 0 to 7 so that a rewrite keeps them. For
        // example, 0xE001 gives flag0 true and highBits 7.
        highBits = (short)(bits >> 13);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Each flag goes back to the bit it was read from, and highBits shifted by 13 restores
        // bits 13 to 15.
        ushort bits = (ushort)((flag0 ? 1 : 0) | (flag1 ? 1 : 0) << 1 | (flag2 ? 1 : 0) << 2 | (flag3 ? 1 : 0) << 3 | (flag4 ? 1 : 0) << 4 | (flag5 ? 1 : 0) << 5 | (flag6 ? 1 : 0) << 6 | (flag7 ? 1 : 0) << 7 | (flag8 ? 1 : 0) << 8 | (flag9 ? 1 : 0) << 9 | (flag10 ? 1 : 0) << 10 | (flag11 ? 1 : 0) << 11 | (flag12 ? 1 : 0) << 12 | highBits << 13);
        writer.Write(bits);
    }
}
