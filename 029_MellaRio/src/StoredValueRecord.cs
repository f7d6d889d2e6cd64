/*
 * Represents a cell record whose value is a single 32-bit integer, StoredValue. The instance
 * ReadValue and WriteValue use the offset they are given. The static helpers read or write the
 * integer directly in a provider buffer at a fixed distance from the record start, so callers can
 * update stored data without building a record; that distance is 10 bytes for 97-2003 and 14 bytes
 * for other versions, matching GetSizeForVersion.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelSST)]
internal class StoredValueRecord : BiffCellRecordBase, ICloneable
{
    #region Fields
    private int m_index;
    #endregion Fields

    #region Properties

    public int StoredValue
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public override int GetLegacySize
    {
        get { return 10; }
    }

    public override int GetDataLength
    {
        get { return 10; }
    }

    public override int MaximumRecordSize
    {
        get { return 10; }
    }
    #endregion Properties

    public StoredValueRecord()
    {
    }

    public override int GetSizeForVersion(ExcelVersion version)
    {
        // Newer versions add 4 bytes, giving 14 bytes instead of 10.
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
            size += 4;

        return size;
    }

    #region Method
    protected override void ReadValue(DataProvider provider, int offset, ExcelVersion version)
    {
        m_index = provider.ReadInt32(offset);
    }

    protected override void WriteValue(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, m_index);
    }

    public static void WriteValueAt(DataProvider provider, int offset, int iIndex, ExcelVersion version)
    {
        if (provider == null)
            throw new ArgumentNullException();

        // For example, a record at offset 100 has its value at 110 in 97-2003 and at 114
        // otherwise.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
            offset += 4;

        provider.WriteInt32(offset, iIndex);
    }

    public static int ReadValueAt(DataProvider provider, int offset, ExcelVersion version)
    {
        if (provider == null)
            throw new ArgumentNullException();

        // This uses the same positioning as WriteValueAt, so a value written there reads back
        // unchanged.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
            offset += 4;

        return provider.ReadInt32(offset);
    }
    #endregion Method
}
