/*
 * Reading first matches the stream against the pattern from CreateDataHeader and throws on a
 * mismatch, then reads a header and four raw bytes. Writing emits only that header and the four
 * bytes.
 */
using System;
using System.IO;

internal partial class DataBlock2 : SerializableBase
{
    private byte[] adcc;
    private DrawingRecordHeader adcb;

    public DataBlock2()
    {
        adcc = new byte[4];
        adcb = new DrawingRecordHeader();
    }

    /// <summary>
    /// Builds a fresh expected-header pattern on each call.
    /// </summary>
    public static ValueStore CreateDataHeader()
    {
        ValueStore _inst = new ValueStore();
        _inst.ReplaceExtraShort(0);
        _inst.ReplaceShort(0);
        _inst.ReplaceInt(61457);   //0xF011
        _inst.ReplaceLong(4);
        return _inst;
    }

    protected override void SerializeBody(System.IO.BinaryReader A_0)
    {
        if (!ValueStore.ReadAndMatch(CreateDataHeader(), A_0))
        {
            throw new Exception("");
        }
        adcb.Read(A_0);
        // At end of stream, BinaryReader.ReadBytes returns fewer than four bytes without throwing.
        adcc = A_0.ReadBytes(4);
    }
    protected override void SerializeBody(System.IO.BinaryWriter A_0)
    {
        adcb.Write(A_0);
        A_0.Write(adcc);
    }
}
