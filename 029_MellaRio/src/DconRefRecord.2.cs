/*
 * Holds one DCONREF record's fields and moves them between a DataProvider buffer and memory.
 * ParseStructure reads the four fixed fields and the file name from fixed offsets.
 * InfillInternalData writes them back in the same order and then records the size from
 * GetStoreSize, so a parsed record written unchanged keeps the same layout. The fixed part takes
 * six bytes, and the 16-bit string follows at offset 6.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.OLE;
using MellaRio.Core.Spreadsheet.Defines;
using MellaRio.Core.Spreadsheet.AutoShapes;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// DCONREF record: a reference to a source range of a data consolidation.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.DCONRef)]
internal class DconRefRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields

    /// <summary>
    /// The FieldLayout offsets and widths here match the offsets that ParseStructure and
    /// InfillInternalData use, so change them together.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_column;
    [FieldLayout(2, 2)]
    private ushort m_row;
    [FieldLayout(4, 1)]
    private byte m_level;
    [FieldLayout(5, 1)]
    private byte m_nTw;
    [FieldLayout(6, TFieldType.String16Bit)]
    private string m_filename;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public DconRefRecord()
        : base()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Used to create new copy of a Record.</param>
    /// <param name="iOffset">Offset in datastream.</param>
    public DconRefRecord(Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iLength">Length necessary to record right writes.</param>
    public DconRefRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Properties

    public ushort GetRowIndex()
    {
        return m_column;
    }

    public void SetRowIndex(ushort value)
    {
        m_column = value;
    }

    public ushort GetColumnIndex()
    {
        return m_row;
    }

    public void SetColumnIndex(ushort value)
    {
        m_row = value;
    }

    public byte GetFlags()
    {
        return m_level;
    }

    public void SetFlags(byte value)
    {
        m_level = value;
    }

    public byte GetOptions()
    {
        return m_nTw;
    }

    public void SetOptions(byte value)
    {
        m_nTw = value;
    }

    public string GetSourcePath()
    {
        return m_filename;
    }

    public void SetSourcePath(string value)
    {
        m_filename = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads each field at its fixed offset from iOff; iLen is not checked, so the string read
    /// alone decides how many bytes the name takes.
    /// </summary>
    public override void ParseStructure(DataProvider DataProvider, int iOff, int iLen, ExcelVersion iVer)
    {
        m_column = DataProvider.ReadUInt16(iOff);
        m_row = DataProvider.ReadUInt16(iOff + 2);
        m_level = DataProvider.ReadByte(iOff + 4);
        m_nTw = DataProvider.ReadByte(iOff + 5);

        int iStrSize;
        m_filename = DataProvider.ReadString16Bit(iOff + 6, out iStrSize);
    }

    public override void InfillInternalData(DataProvider DataProvider, int iOffset, ExcelVersion iExcelVersion)
    {
        DataProvider.WriteUInt16(iOffset, m_column);
        DataProvider.WriteUInt16(iOffset + 2, m_row);
        DataProvider.WriteByte(iOffset + 4, m_level);
        DataProvider.WriteByte(iOffset + 5, m_nTw);
        DataProvider.WriteString16Bit(iOffset + 6, m_filename);
        // The stored length comes from GetStoreSize after writing, so it follows the current file
        // name.
        m_iLength = GetStoreSize(iExcelVersion);
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        // Six fixed bytes plus three more, then two bytes per character: a name of 6 characters
        // gives 9 + 12 = 21. The name must be set before this runs, because a null string throws
        // here.
        return (9 + m_filename.Length * 2);
    }

    #endregion
}
