/*
 * Reading first matches the stream against the pattern from CreateHeader and throws on a mismatch.
 * It then reads a header and an unsigned 32-bit value, kept as a long. Writing emits only the
 * header and the value.
 */
using System;
using System.IO;

internal partial class SignatureBlock : SerializableBase
{
    private DrawingRecordHeader adbz;
    private long adby;

    internal SignatureBlock()
    {
        adbz = new DrawingRecordHeader();
    }

    /// <summary>
    /// Unlike DataBlock2's pattern, this one adds an extra short of 15 and uses a different int
    /// value.
    /// </summary>
    public static ValueStore CreateHeader()
    {
        ValueStore _inst = new ValueStore();
        _inst.ReplaceExtraShort(0);
        _inst.AddExtraShort(15);
        _inst.ReplaceShort(0);
        _inst.ReplaceInt(61453);   //0xF00D
        _inst.ReplaceLong(4);
        return _inst;
    }
    protected override void SerializeBody(System.IO.BinaryReader A_0)
    {
        if (!ValueStore.ReadAndMatch(CreateHeader(), A_0))
        {
            throw new Exception("");
        }
        adbz.Read(A_0);
        adby = BinaryHelper.ReadUInt32AsLong(A_0);
    }
    protected override void SerializeBody(System.IO.BinaryWriter A_0)
    {
        adbz.Write(A_0);
        BinaryHelper.WriteInt32FromLong(A_0, adby);
    }
}
