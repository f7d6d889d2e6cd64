using System;
using System.IO;
using System.Security;


using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.Password)]
[CLSCompliant(false)]
  internal class PasswordRecord : BiffRecordRaw
  {
    [FieldLayoutAttribute(0, 2)]
    private ushort recordData;

    /// <summary>
    /// Gets or sets the password hash.
    /// </summary>
    public ushort PasswordHash
    {
      get { return recordData; }
      set { recordData = value; }
    }

    public override int MinimumRecordSize => RecordSize;
    public int RecordSize
    {
      get { return 2; }
    }

    public override int MaximumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
      return 2;
    }

    #region CTOR

    public PasswordRecord() : base()
    {}
    /// <summary>
    /// parse stream
    /// </summary>
    /// <param name="stream">input stream</param>
    /// <param name="offset">offset</param>
    public PasswordRecord(Stream stream, out int offset) : base(stream, out offset)
    {}
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="lenContent">length of content</param>
    public PasswordRecord(int lenContent) : base(lenContent)
    {}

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
      recordData = pRecords.ReadUInt16(nOffset);

    }

    /// <summary>
    /// Fill data array internal array with current data
    /// </summary>
    /// <param name="data">data provider</param>
    /// <param name="offset">offset to start record</param>
    /// <param name="version">current excel version</param>
    public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
    {
      data.WriteUInt16(offset, recordData);
      m_iLength = RecordSize;
    }
  }
