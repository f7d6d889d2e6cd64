#if _USE_GUID_ID_

using System.IO;

internal class CountRecord : Record
{
    private int count;

    private int prefix;

    private int marker;

    private long reference;

    internal int GetCount()
    {
        return count;
    }

    internal void SetCount(int A_0)
    {
        count = A_0;
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        prefix = BinaryUtil.ReadUInt16(A_0);
        SetCount(A_0.ReadInt32());
        marker = BinaryUtil.ReadUInt16(A_0);
        reference = BinaryUtil.ReadUInt32(A_0);
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        BinaryUtil.WriteUInt16(A_0, prefix);
        A_0.Write(GetCount());
        BinaryUtil.WriteUInt16(A_0, marker);
        BinaryUtil.WriteUInt32(A_0, reference);
    }
}

#endif
