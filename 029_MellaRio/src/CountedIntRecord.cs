/*
 * Holds a record made of row count, column count, sheet index, offset and a 16-bit flags word, and
 * declares a size range of 18 to 20 bytes. Loading hands parsing to ReadFieldValues once the base
 * class has the raw data. Saving sets the record length to the byte count that WriteFieldValues
 * returns. The accessors only read and write the backing fields.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class CountedIntRecord : RawDataRecord
{
    #region Fields
    private int m_iRowCount;
    private int m_iColumnCount;
    private int m_iSheetIndex;
    private int m_iOffset;
    private ushort m_uiFlags;
    #endregion

    #region Accessors
    public int GetRowCount()
    {
        return m_iRowCount;
    }

    public void SetRowCount(int value)
    {
        m_iRowCount = value;
    }

    public int GetColumnCount()
    {
        return m_iColumnCount;
    }

    public void SetColumnCount(int value)
    {
        m_iColumnCount = value;
    }

    public int GetSheetIndex()
    {
        return m_iSheetIndex;
    }

    public void SetSheetIndex(int value)
    {
        m_iSheetIndex = value;
    }

    public int GetOffset()
    {
        return m_iOffset;
    }

    public void SetOffset(int value)
    {
        m_iOffset = value;
    }

    public ushort GetFlags()
    {
        return m_uiFlags;
    }

    public void SetFlags(ushort value)
    {
        m_uiFlags = value;
    }
    #endregion

    #region Overrides
    /// <summary>
    /// The minimum size is the constant 18 from GetRecordLength, two bytes below the 20 that
    /// GetDataLength gives as the maximum.
    /// </summary>
    public override int MinimumRecordSize => GetRecordLength();
    /// <summary>
    /// Gets length of record
    /// </summary>
    public int GetRecordLength()
    {
        return 18;
    }

    public override int MaximumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 20;
    }
    #endregion

    #region Constructors
    public CountedIntRecord()
    {
    }

    public CountedIntRecord(System.IO.Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    public CountedIntRecord(int preReservedLength)
        : base(preReservedLength)
    {
    }
    #endregion

    public override void AfterDataLoaded()
    {
        ReadFieldValues();
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // The length comes from WriteFieldValues' return value, not from the 18 or 20 byte size
        // constants, so the saved length follows whatever that method actually wrote.
        m_iLength = WriteFieldValues();
    }
}
