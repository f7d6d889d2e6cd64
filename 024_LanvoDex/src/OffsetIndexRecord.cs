/*
 * Keeps a table of 64-bit keys paired by position with OffsetRecord items. Each item is written
 * padded to at least 22 bytes, and each read skips to a slot boundary. FindRecord maps a key to
 * its item with a linear search.
 */
#region Namespaces

using System.Collections;
using System.IO;

#endregion

/// <summary>
/// Indexed record table keyed by offsets.
/// </summary>
internal partial class OffsetIndexRecord : IndexedRecordBase
{
  #region Constructors

  public OffsetIndexRecord(long value)
    : base(value)
  {
    hxa(26L);
  }

  public OffsetIndexRecord()
  {
    hxa(26L);
  }

  #endregion

  #region Properties

  internal ArrayList Records
  {
    get { return records; }
  }

  internal ArrayList Indexes
  {
    get { return indexes; }
  }

  #endregion

  #region Methods

  protected override object ReadValue(BinaryReader reader)
  {
    return BinaryHelper.hyn(reader);
  }

  protected override object ReadItem(BinaryReader reader)
  {
    long position = reader.BaseStream.Position;
    OffsetRecord record = new OffsetRecord();
    record.__n5feceb66ffc86f38d952786c(reader);
    // Jumping to the start plus hwz() skips any padding, so the next item is read at its slot
    // boundary however many bytes the record consumed.
    reader.BaseStream.Position = position + hwz();
    return record;
  }

  protected override void WriteValue(BinaryWriter writer, object value)
  {
    BinaryHelper.hym(writer, (long)value);
  }

  protected override void WriteItem(BinaryWriter writer, object value)
  {
    long position = writer.BaseStream.Position;
    OffsetRecord record = (OffsetRecord)value;
    record.__n06de973bb45531d52cdbd483(writer);
    long written = writer.BaseStream.Position - position;
    // A record shorter than 22 bytes is padded with zero bytes. A longer one is left as written.
    if (written < 22L)
    {
      writer.Write(new byte[22L - written]);
    }
  }

  internal OffsetRecord FindRecord(long offset)
  {
    int index = -1;
    // Keys and items are matched by list position. The first equal key wins, and a missing key
    // gives null. Each key must be a boxed long for the cast to succeed.
    for (int i = 0; i < records.Count; i++)
    {
      if ((long)records[i] == offset)
      {
        index = i;
        break;
      }
    }

    if (index == -1)
      return null;

    return Indexes[index] as OffsetRecord;
  }

  #endregion
}
