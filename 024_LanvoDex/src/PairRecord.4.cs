/*
 * Reads and writes a record made of a 16-bit count and a PairArray whose length is derived from
 * that count; a 16-bit offset is read only when the count is zero.
 */
using System.IO;

internal class PairRecord : RecordBase
{
    private short m_Count;
    private short m_Offset;
    private PairArray m_Pairs;

    internal short GetCount()
    {
        return m_Count;
    }

    internal void SetCount(short value)
    {
        m_Count = value;
    }

    internal short GetOffset()
    {
        return m_Offset;
    }

    internal void SetOffset(short value)
    {
        m_Offset = value;
    }

    #region 重写方法
    protected override void Read(BinaryReader binaryData)
    {
        SetCount(BinaryHelper.ReadShort(binaryData));

        if (GetCount() == 0)
        {
            SetOffset(BinaryHelper.ReadShort(binaryData));
        }

        // A count of 3 gives an array length of 2*3-1 = 5; a count of 0 gives twice the offset.
        m_Pairs.SetLength(GetCount() != 0 ? 2 * GetCount() - 1 : 2 * GetOffset());
        m_Pairs.ReadData(binaryData);
    }


    protected override void Write(BinaryWriter binaryData)
    {
        // The count is recomputed from the array length: length 5 gives 5/2+1 = 3, which matches
        // Read. The offset is never written.
        SetCount((short)(m_Pairs.GetLength() / 2 + 1));

        BinaryHelper.WriteShort(binaryData, GetCount());

        m_Pairs.WriteData(binaryData);
    }


    #endregion

    public PairRecord()
    {
        m_Pairs = new PairArray();
    }
}
