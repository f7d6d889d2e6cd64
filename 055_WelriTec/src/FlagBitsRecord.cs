/*
 * Wraps one BitRegister as an Escher record and exposes three boolean flags at bit positions 1, 2
 * and 4, along with the raw bits and the register state. Every accessor reads or writes that same
 * register, and the byte-array constructors hand their input to the base class.
 */
using System;

[CLSCompliant(false)]
internal class FlagBitsRecord : EscherRecordBase
{
    internal const int HeaderBits = 0x8;
    private BitRegister bits = new BitRegister();

    internal bool GetFlagOne()
    {
        return EscherRecordBase.IsBitSet((int)bits.GetValue(), 1);
    }

    /// <summary>
    /// Read-modify-write: fetches the current value, changes only bit 1 and stores the result
    /// narrowed to ushort, so the other bits keep their values.
    /// </summary>
    internal void SetFlagOne(bool A_0)
    {
        bits.SetValue((ushort)EscherRecordBase.SetBit((int)bits.GetValue(), 1, A_0));
    }

    internal bool GetFlagTwo()
    {
        return EscherRecordBase.IsBitSet((int)bits.GetValue(), 2);
    }

    internal void SetFlagTwo(bool A_0)
    {
        bits.SetValue((ushort)EscherRecordBase.SetBit((int)bits.GetValue(), 2, A_0));
    }

    internal bool GetFlagFour()
    {
        return EscherRecordBase.IsBitSet((int)bits.GetValue(), 4);
    }

    internal void SetFlagFour(bool A_0)
    {
        bits.SetValue((ushort)EscherRecordBase.SetBit((int)bits.GetValue(), 4, A_0));
    }

    internal uint GetRawBits()
    {
        return bits.GetRawBits();
    }

    internal void SetRawBits(uint A_0)
    {
        bits.SetRawBits(A_0);
    }

    internal RegisterState GetState()
    {
        return bits.GetState();
    }

    internal void SetState(RegisterState A_0)
    {
        bits.SetState(A_0);
    }

    /// <summary>
    /// Gives the base class this record's register as its backing store.
    /// </summary>
    protected override BinaryRecordBase GetStore()
    {
        return bits;
    }

    internal override int GetBitLength()
    {
        return bits.GetLength();
    }

    internal FlagBitsRecord()
    {
    }

    internal FlagBitsRecord(byte[] A_0) : base(A_0)
    {
    }

    internal FlagBitsRecord(byte[] A_0, int A_1) : base(A_0, A_1)
    {
    }
}
