/*
 * Represents a record with no content of its own: its minimum size is 0, InfillInternalData resets
 * the length to 0 before writing, and loading hands off to ReadFieldValues.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.End)]
internal class EndRecord : RawDataRecord
{
  public override int MinimumRecordSize => 0;

  public EndRecord()
  {
  }

  public EndRecord(Stream stream, out int itemSize)
    : base(stream, out itemSize)
  {
  }

  public EndRecord(int itemSize)
    : base(itemSize)
  {
  }

  public override void AfterDataLoaded() => this.ReadFieldValues();

  public override void InfillInternalData(ExcelVersion version) => this.m_iLength = 0;
}
