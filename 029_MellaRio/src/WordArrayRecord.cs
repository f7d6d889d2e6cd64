using System;
using System.IO;
using System.Security;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.TabId)]
[CLSCompliant(false)]
  internal class WordArrayRecord : BiffRecordRaw, IRecordStorage
  {
    private ushort[] values = new ushort[]{1};
    public WordArrayRecord()
      : base()
    {
      ;
    }
    /// <summary>
    /// parse stream
    /// </summary>
    /// <param name="stream">input stream</param>
    /// <param name="offset">offset</param>
    public WordArrayRecord(Stream stream, out int offset)
      : base(stream, out offset)
    {
      ;
    }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="lenContent">length of content</param>
    public WordArrayRecord(int lenContent) : base(lenContent)
    {
      ;
    }

    /// <summary>
    /// Gets or sets the stored values.
    /// </summary>
    public ushort[] Values
    {
      get { return values; }
      set { values = value; }
    }
    /// <summary>
    /// Parse the structure of the records data
    /// </summary>
    /// <param name="pRecords">records data</param>
    /// <param name="nOffset">Offset</param>
    /// <param name="nLength">length</param>
    /// <param name="version">current excel version</param>
    public override void ParseStructure(DataProvider pRecords, int nOffset, int nLength, ExcelVersion version)
    {
      AdjustLength();

      values = new ushort[Length / 2];

      for (int i = 0, iLen = m_iLength + nOffset; nOffset < iLen; nOffset += 2, i++)
      {
        values[i] = pRecords.ReadUInt16(nOffset);

      }


    }

    /// <summary>
    /// Fill data array internal array with current data
    /// </summary>
    /// <param name="data">data provider</param>
    /// <param name="offset">offset to start record</param>
    /// <param name="version">current excel version</param>
    public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
    {
      m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

      for (int i = 0, len = Values.Length; i < len; i++)
      {

        data.WriteUInt16(offset, values[i]);
        offset += 2;
      }

    }
    private void AdjustLength()
    {
      if ((m_iLength % 2) != 0)
        throw new RecordFormatException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\u68B2\u7CBB\u94BE\u63A2\u74A1\u37FC\u629C", 0xE));
    }
    public override int GetStoreSize(ExcelVersion version)
    {
      return Values.Length * 2;
    }
}
