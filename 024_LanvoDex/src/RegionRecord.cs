/*
 * Reads and writes a region record as a metadata string, a 32-bit index, a current string and a
 * final property, in the same order in both directions.
 */
using System.IO;

internal partial class RegionRecord : RecordBase
{
    internal int GetIndex()
    {
        return m_Index;
    }

    internal void SetIndex(int value)
    {
        m_Index = value;
    }

    protected override void Read(BinaryReader binaryData)
    {
        m_MetadataProperty = BinaryHelper.ReadCosString(binaryData);
        this.SetIndex(binaryData.ReadInt32());
        m_CurrentProperty = BinaryHelper.ReadCosString(binaryData);
        m_DesProperty = BinaryHelper.ReadCosValue(binaryData);
    }

    protected override void Write(BinaryWriter binaryData)
    {

        BinaryHelper.WriteCosString(binaryData, m_MetadataProperty);
        // The index is written as a 32-bit int, matching the ReadInt32 in Read.
        binaryData.Write(this.GetIndex());
        BinaryHelper.WriteCosString(binaryData, m_CurrentProperty);
        BinaryHelper.WriteCosString(binaryData, m_DesProperty);

    }

    public RegionRecord()
    {
    }
}
