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
/// InterfaceHdr record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.InterfaceHdr)]
internal class InterfaceHeaderRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts

    //Size of the record in the file, including data sizes.
    private const int DEF_RECORD_SIZE = 2;

    #endregion

    #region Fields

    [FieldLayout(0, 2)]
    private UInt16 iCodepage = 1200;

    #endregion

    #region Properties

    /// <summary>
    /// Codepage of the code page.
    /// </summary>
    public UInt16 GetCodePage()
    {
        return iCodepage;
    }

    public void SetCodePage(UInt16 value)
    {
        iCodepage = value;
    }

    public override int MinimumRecordSize => GetDataLength();
    /// <summary>
    /// Gets length of the record part without header information.
    /// </summary>
    public int GetDataLength()
    {
        return DEF_RECORD_SIZE;
    }

    public override int MaximumRecordSize => GetRecordLength();
    public int GetRecordLength()
    {
        return DEF_RECORD_SIZE;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public InterfaceHeaderRecord()
        : base()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Used to create new copy of a Record.</param>
    /// <param name="iOffset">Offset in datastream.</param>
    public InterfaceHeaderRecord(Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iLength">Length necessary to record right writes.</param>
    public InterfaceHeaderRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Methods

    public override void ParseStructure(DataProvider DataProvider, int iOff, int iLen, ExcelVersion iVer)
    {
        iCodepage = DataProvider.ReadUInt16(iOff);
    }

    public override void InfillInternalData(DataProvider DataProvider, int iOffset, ExcelVersion iExcelVersion)
    {
        DataProvider.WriteUInt16(iOffset, iCodepage);
        m_iLength = DEF_RECORD_SIZE;
    }

    #endregion

    #region IStorage Members

    public override int GetStoreSize(ExcelVersion iVersion)
    {
       return DEF_RECORD_SIZE;
    }

    #endregion
}
