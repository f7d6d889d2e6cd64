using System;
using System.IO;
using System.Security;


using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.RefMode)]
[CLSCompliant(false)]
  internal class RefModeRecord : BiffRecordRaw
  {
    private const int DEFAULT_RECORD_LENGTH = 2;
    
#region Fields
    [FieldLayoutAttribute(0, 2)]
    private ushort recordData = 1;
#endregion

    #region .ctor
    /// <summary>
    /// Ctor of the RefMode biff record
    /// </summary>
    public RefModeRecord()
      : base()
    {
    }
    /// <summary>
    /// parse stream
    /// </summary>
    /// <param name="stream">input stream</param>
    /// <param name="offset">offset</param>
    public RefModeRecord(Stream stream, out int offset)
      : base(stream, out offset)
    {
    }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="lenContent">length of content</param>
    public RefModeRecord(int lenContent)
      : base(lenContent)
    {
    }
    #endregion
    
        #region Property
    /// <summary>
    /// Value of Data property.
    /// </summary>
    public ushort Value
    {
      get { return recordData; }
      set { recordData = value; }
    }
    #endregion
    /// <summary>
    /// Parse the structure of the records data
    /// </summary>
    /// <param name="pRecords">records data</param>
    /// <param name="offset">Offset</param>
    /// <param name="length">Length</param>
    /// <param name="version">current excel version</param>
    public override void ParseStructure(DataProvider pRecords, int offset, int length, ExcelVersion version)
    {
      this.recordData = pRecords.ReadUInt16(offset);


    }

    /// <summary>
    /// Fill data array internal array with current data
    /// </summary>
    /// <param name="data">data provider</param>
    /// <param name="offset">offset to start record</param>
    /// <param name="version">current excel version</param>
    public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
    {
      this.m_iLength = RecordSize;
      data.WriteUInt16(offset, this.recordData);
    }
    public override int MinimumRecordSize => RecordSize;
    /// <summary>
    /// Get the stored record length
    /// </summary>
    /// <returns>the number of bytes the record stored</returns>
    public int RecordSize
    {
      get { return DEFAULT_RECORD_LENGTH; }
    }
    public override int MaximumRecordSize => GetFixedSize();
    /// <summary>
    /// Get the fixed record size.
    /// </summary>
    public int GetFixedSize()
    {
      return DEFAULT_RECORD_LENGTH;
    }
  }
