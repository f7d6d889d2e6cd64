/*
 * Holds a fixed-size record made of four integer pane values and a flags word. AfterDataLoaded
 * fills the fields from the loaded bytes, and InfillInternalData serializes them and takes the
 * written byte count as the new record length.
 */
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class PaneInfoRecord2 : RawDataRecord
{
    #region Fields
    private int m_iRowIndex;
    private int m_iColumnIndex;
    private int m_iRowCount;
    private int m_iColumnCount;
    private ushort m_usFlags;
    #endregion

    #region Properties
    public int GetRowIndex()
    {
        return m_iRowIndex;
    }

    public void SetRowIndex(int value)
    {
        m_iRowIndex = value;
    }

    public int GetColumnIndex()
    {
        return m_iColumnIndex;
    }

    public void SetColumnIndex(int value)
    {
        m_iColumnIndex = value;
    }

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

    public ushort GetFlags()
    {
        return m_usFlags;
    }

    public void SetFlags(ushort value)
    {
        m_usFlags = value;
    }

    /// <summary>
    /// This is a fixed identifier and does not depend on any field value.
    /// </summary>
    public int GetRecordId()
    {
        return 18;
    }

    /// <summary>
    /// Always 20, whatever the field values are.
    /// </summary>
    public int GetDataSize()
    {
        return 20;
    }
    #endregion

    #region Constructors
    public PaneInfoRecord2()
    {
    }

    public PaneInfoRecord2(Stream iStream, out int iRead)
        : base(iStream, out iRead)
    {
    }

    public PaneInfoRecord2(int recordLength)
        : base(recordLength)
    {
    }
    #endregion

    #region ISerializable interface implementation
    public override void AfterDataLoaded()
    {
        ReadFieldValues();
    }

    /// <summary>
    /// The version argument is ignored, so every format version is written the same way, and
    /// m_iLength becomes whatever count WriteFieldValues returns.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = WriteFieldValues();
    }
    #endregion
}
