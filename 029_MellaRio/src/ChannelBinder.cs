/*
 * Scans a record stream from a BinaryBufferReader, turning each record of type 447 into a
 * PrintOptions added to the bound worksheet's Protection2 collection. Any other record is skipped
 * by its length until type 448 ends the scan.
 */
using System;

internal class ChannelBinder
{
  private Workbook2 workbook;
  private WorkbookPackageReader packageReader;
  private BinaryBufferReader reader;
  private Worksheet2 worksheet;
  private ItemIndex itemIndex;
  private RecordIndex recordIndex;
  private int recordType;
  private byte[] buffer;
  private int recordLength;

  internal ChannelBinder(WorkbookPackageReader A_0)
  {
    this.packageReader = A_0;
    this.workbook = A_0.Workbook;
    this.recordIndex = A_0.Model;
  }

  internal void Bind(ItemIndex A_0, BinaryBufferReader A_1)
  {
    this.reader = A_1;
    this.itemIndex = A_0;
    this.worksheet = A_0.Schema;
    // Only record 448 ends this loop.
    while (true)
    {
      this.recordType = this.reader.ReadVarInt();
      switch (this.recordType)
      {
        case 447:
          this.ReadPrintOptions();
          break;
        case 448:
          this.reader.Skip(1L);
          return;
        default:
          this.recordLength = this.reader.ReadVarUInt();
          this.reader.Skip(this.recordLength);
          break;
      }
    }
  }

  private void ReadPrintOptions()
  {
    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
    PrintOptions printOptions = new PrintOptions();
    this.worksheet.Protection2().AddItem(printOptions);
    // The record's first four bytes form a flag word in which 0x20 sets PrintableState and 0x800
    // sets SelectableState, so 0x820 sets both.
    int int32 = BitConverter.ToInt32(this.buffer, 0);
    printOptions.PrintableState = (int32 & 32) > 0;
    printOptions.SelectableState = (int32 & 2048) > 0;
  }
}
