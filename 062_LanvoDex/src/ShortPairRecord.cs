#if _USE_GUID_ID_

using System.IO;

internal class ShortPairRecord : Record
{
    private short firstValue;

    private short secondValue;

    internal PayloadRecord nested = new PayloadRecord();

    internal short GetFirstValue()
    {
        return firstValue;
    }

    internal void SetFirstValue(short A_0)
    {
        firstValue = A_0;
    }

    internal short GetSecondValue()
    {
        return secondValue;
    }

    internal void SetSecondValue(short A_0)
    {
        secondValue = A_0;
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        SetFirstValue(BinaryUtil.ReadByte(A_0));
        if (GetFirstValue() == 0)
        {
            SetSecondValue(BinaryUtil.ReadByte(A_0));
        }
        nested.PayloadSize(GetFirstValue() != 0 ? (2 * GetFirstValue() - 1) : (2 * GetSecondValue()));
        nested.Load(A_0);
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        SetFirstValue((short)(nested.PayloadSize() / 2 + 1));
        BinaryUtil.WriteByte(A_0, GetFirstValue());
        nested.Save(A_0);
    }
}

#endif
