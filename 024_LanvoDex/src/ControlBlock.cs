/*
 * Reads and writes a record made of one tag byte followed by six RecordField values in a fixed
 * order. Read rejects a stream whose first byte is not 48, then loads the fields first through
 * sixth. Write emits the same byte and saves the fields in the same order, so its output is laid
 * out the way Read expects.
 */
using System;
using System.IO;

internal class ControlBlock : BinaryRecord
{
    internal RecordField GetFirst()
    {
        return first;
    }
    internal void SetFirst(RecordField A_0)
    {
        first = A_0;
    }
    internal RecordField GetSecond()
    {
        return second;
    }
    internal void SetSecond(RecordField A_0)
    {
        second = A_0;
    }
    internal RecordField GetThird()
    {
        return third;
    }
    internal void SetThird(RecordField A_0)
    {
        third = A_0;
    }
    internal RecordField GetFourth()
    {
        return fourth;
    }
    internal void SetFourth(RecordField A_0)
    {
        fourth = A_0;
    }
    internal RecordField GetFifth()
    {
        return fifth;
    }
    internal void SetFifth(RecordField A_0)
    {
        fifth = A_0;
    }
    internal RecordField GetSixth()
    {
        return sixth;
    }
    internal void SetSixth(RecordField A_0)
    {
        sixth = A_0;
    }
    protected override void Read(BinaryReader A_0)
    {
        // The tag is checked before any field is loaded, so a stream with another first byte
        // throws and no field is changed.
        if (A_0.ReadByte() != 48)
        {
            throw new Exception("Invalid content. The stream should start with aCDE tag.");
        }
        // Each Load continues from where the previous one stopped, so this order must match the
        // order in Write.
        GetFirst().Load(A_0);
        GetSecond().Load(A_0);
        GetThird().Load(A_0);
        GetFourth().Load(A_0);
        GetFifth().Load(A_0);
        GetSixth().Load(A_0);
    }
    protected override void Write(BinaryWriter A_0)
    {
        // The tag is written first, because Read checks it before loading any field.
        A_0.Write((byte)48);
        GetFirst().Save(A_0);
        GetSecond().Save(A_0);
        GetThird().Save(A_0);
        GetFourth().Save(A_0);
        GetFifth().Save(A_0);
        GetSixth().Save(A_0);
    }
    /// <summary>
    /// Each field starts as a new RecordField, so Read and Write work without any setter being
    /// called first.
    /// </summary>
    private RecordField first = new RecordField();
    private RecordField second = new RecordField();
    private RecordField third = new RecordField();
    private RecordField fourth = new RecordField();
    private RecordField fifth = new RecordField();
    private RecordField sixth = new RecordField();
}
