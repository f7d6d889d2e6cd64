/*
 * Reads and writes a fixed-shape record made of a header followed by two unsigned 32-bit values,
 * which are held as longs. On read, the header is read and checked by Validate before the two
 * values are consumed, so a record with the wrong header throws before anything more is read.
 * Validate is virtual, so subclasses can require a different header.
 */
using System;
using System.IO;

internal partial class BinaryRecord2 : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public DrawingRecordHeader Header()
    {
        return adbr;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public long Length()
    {
        return adbs;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLength(long A_0)
    {
        adbs = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public long Offset()
    {
        return adbt;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOffset(long A_0)
    {
        adbt = A_0;
    }
    /// <summary>
    /// Requires Kind and Category to be zero, Length to be 61460 and Offset to be 8; any other
    /// value throws.
    /// </summary>
    protected virtual void Validate()
    {
        if(0 != Header().Kind)
        {
            throw new Exception("");
        }
        if(0 != Header().Category)
        {
            throw new Exception("");
        }
        if(61460 != Header().Length)
        {
            throw new Exception("");
        }
        if(8 != Header().Offset)
        {
            throw new Exception("");
        }
    }
    protected override void SerializeBody(System.IO.BinaryReader A_0)
    {
        Header().Read(A_0);
        // The check runs before the trailing values are read, so nothing more is read from a
        // rejected record.
        Validate();
        SetLength(BinaryHelper.ReadUInt32AsLong(A_0));
        SetOffset(BinaryHelper.ReadUInt32AsLong(A_0));
    }
    protected override void SerializeBody(System.IO.BinaryWriter A_0)
    {
        Header().Write(A_0);
        // The write order matches the read order: header, then Length, then Offset.
        BinaryHelper.WriteInt32FromLong(A_0, Length());
        BinaryHelper.WriteInt32FromLong(A_0, Offset());
    }

    public BinaryRecord2()
    { }
}
