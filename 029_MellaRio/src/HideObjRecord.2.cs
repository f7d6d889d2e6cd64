using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Security;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

[RecordTypeAttribute(TBIFFRecord.HideObj)]
	[CLSCompliant(false)]
	internal class HideObjRecord : BiffRecordRaw, IRecordStorage
  {
    #region Constants
    
    private const int DEFAULT_RECORD_LENGTH = 0x02;
    #endregion

    #region Fields
    
    [FieldLayoutAttribute(0, 2)]
    private ushort recordData;
    #endregion
    #region Property
    /// <summary>
    /// Value of Data property.
    /// </summary>
    public ushort HideMode
    {
      get { return recordData; }
      set { recordData = value; }
    }

    public override int RecordSize
    {
      get { return DEFAULT_RECORD_LENGTH; }
    }
    #endregion

    public override int GetFixedSize()
    {
      return DEFAULT_RECORD_LENGTH;
    }

    #region .ctor
    /// <summary>
    /// Ctor of the HideObj biff record
    /// </summary>
    public HideObjRecord()
      : base()
    {
    }
    /// <summary>
    /// parse stream
    /// </summary>
    /// <param name="stream">input stream</param>
    /// <param name="offset">offset</param>
    public HideObjRecord(Stream stream, out int offset)
      : base(stream, out offset)
    {
    }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="lenContent">length of content</param>
    public HideObjRecord(int lenContent)
      : base(lenContent)
    {
    }
    #endregion

    /// <summary>
    /// Parse the structure of the records data
    /// </summary>
    /// <param name="pRecords">records data</param>
    /// <param name="nOffset">Offset</param>
    /// <param name="nLength">Length</param>
    /// <param name="version">current excel version</param>
    public override void ParseStructure(DataProvider pRecords, int nOffset, int nLength, ExcelVersion version)
    {
      this.recordData = pRecords.ReadUInt16(nOffset);

    }

    /// <summary>
    /// Fill data array internal array with current data
    /// </summary>
    /// <param name="data">data provider</param>
    /// <param name="offset">offset to start record</param>
    /// <param name="version">current excel version</param>
    public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
    {
      data.WriteUInt16(offset, this.recordData);

      m_iLength = RecordSize;
    }

    /// <summary>
    /// Get the record store size depending on the excel version.
    /// </summary>
    /// <param name="version">Excel 97 to 2003 or Excel 2007</param>
    public override int GetStoreSize(ExcelVersion version)
    {
      return DEFAULT_RECORD_LENGTH;
    }
  }
