/*
 * Reads and writes a record as two longs through BinaryHelper. The first long packs kind, code and
 * index into bit fields, and the second holds the offset. ReadFields and WriteFields share this
 * layout, and the accessors only read and write the backing fields.
 */
using System.IO;

internal partial class PackedHeader2 : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal short GetCode()
    {
        return this.qhj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCode(short value)
    {
        this.qhj = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetOffset()
    {
        return this.qhk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOffset(long value)
    {
        this.qhk = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndex()
    {
        return this.qhl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value)
    {
        this.qhl = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetKind()
    {
        return this.qhm;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetKind(short value)
    {
        this.qhm = value;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        long packed = BinaryHelper.fil(reader);
        // The low 4 bits give kind (0–15), the next 12 bits give code (0–4095), and the bits from
        // 16 up give the index. Values outside these ranges do not survive a write followed by a
        // read.
        this.SetKind((short)(packed & 15));
        this.SetCode((short)((packed >> 4) & 4095));
        this.SetIndex((int)(packed >> 16));
        this.SetOffset(BinaryHelper.fil(reader));
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // This reverses ReadFields. For example, index 2, code 10 and kind 3 give 131072 + 160 + 3
        // = 131235.
        long packed = ((GetIndex() << 16) | (GetCode() << 4)) | this.GetKind();
        BinaryHelper.fik(writer, packed);
        BinaryHelper.fik(writer, this.GetOffset());
    }
}
