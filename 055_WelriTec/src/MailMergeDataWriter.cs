/*
 * Serializes mail-merge settings into a binary document stream as two blocks, one right after the
 * other, and records where each block lands in the document context's Fib. WriteMergeData stores
 * its arguments in fields that every other method reads, so it must run first. It then writes a
 * fixed-layout merge block through WriteMailMergeInfo and a tagged property block through
 * WriteOdso. The tagged block is built from small helpers: WriteProperty emits id, length and
 * value triples, and WriteEnd closes an element. The Begin and Patch pairs write placeholder
 * lengths and fill them in once the contents are written, which needs a seekable stream.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;

internal class MailMergeDataWriter
{
  private const int StringRecordKind = 3;
  private const int NoSourceRecord = 65523;
  private const int MaxStringLength = 255;
  private OdsoSettings settings;
  private DocumentContext2 context;
  private RecordFactory recordFactory;
  private BinaryWriter writer;

  internal void WriteMergeData(OdsoSettings settings, DocumentContext2 context, RecordFactory recordFactory, BinaryWriter writer)
  {
    // Empty settings write nothing and leave both Fib ranges untouched.
    if (settings.IsEmpty())
      return;
    this.settings = settings;
    this.context = context;
    this.recordFactory = recordFactory;
    this.writer = writer;
    // The offset is taken before writing, so together with the byte count returned by
    // WriteMailMergeInfo it forms a range that starts exactly at the block.
    this.context.Fib.MailMerge.Offset = (int) this.writer.BaseStream.Position;
    this.context.Fib.MailMerge.Length = this.WriteMailMergeInfo(true);
    // Runs straight after the merge block, so the tagged block's recorded offset directly follows
    // it.
    this.WriteOdso();
  }

  /// <summary>
  /// Returns the number of bytes written, measured from the stream position on entry; extended adds
  /// one more empty string and a trailing int.
  /// </summary>
  private int WriteMailMergeInfo(bool extended)
  {
    int start = (int) this.writer.BaseStream.Position;
    bool hasDataSource = StringHelper.HasText(this.settings.DataSource());
    bool hasHeaderSource = StringHelper.HasText(this.settings.HeaderSource());
    // Example: with both sources present, main document type 2 and merged data not viewed, flags
    // are 1|2|4 = 7, plus (2 & 15) << 3 = 16, plus 1024, giving 1047 before the destination bits
    // from bit 13 up; the short cast keeps only the low 16 bits.
    int flags = 0;
    flags |= 1;
    if (hasDataSource)
      flags |= 2;
    if (hasHeaderSource)
      flags |= 4;
    flags |= ((int) this.settings.MainDocumentType() & 15) << 3;
    if (!this.settings.ViewMergedData())
      flags |= 1024;
    flags |= (int) this.settings.Destination() << 13;
    this.writer.Write((short) flags);
    this.writer.Write((byte) (hasHeaderSource ? 1 : 0));
    this.writer.Write((byte) 0);
    this.writer.Write(this.settings.ActiveRecord());
    // Without a data source the descriptor keeps DataType None and NoSourceRecord instead of a
    // record index.
    MergeSourceDescriptor dataSource = new MergeSourceDescriptor();
    dataSource.DataType = MailMergeDataType.None;
    dataSource.Value = NoSourceRecord;
    if (hasDataSource)
    {
      dataSource.DataType = this.settings.DataType();
      // The index returned by AddRecord becomes the descriptor's value, which links the descriptor
      // to the string record that holds the source text.
      dataSource.Value = this.recordFactory.AddRecord(StringRecordKind, this.settings.DataSource());
      dataSource.Flag1 = this.settings.LinkToQuery();
      // Separators are set only for text-file sources; other types keep the descriptor defaults.
      if (dataSource.DataType == MailMergeDataType.TextFile)
      {
        dataSource.PrimarySeparator = this.settings.DataSourceFieldSeparator();
        dataSource.SecondarySeparator = this.settings.DataSourceRecordSeparator();
      }
    }
    dataSource.Write(this.writer);
    MergeSourceDescriptor headerSource = new MergeSourceDescriptor();
    // Unlike the data source, an absent header source defaults to TextFile, not None.
    headerSource.DataType = MailMergeDataType.TextFile;
    headerSource.Value = NoSourceRecord;
    if (hasHeaderSource)
    {
      headerSource.DataType = this.settings.DataType();
      headerSource.Value = this.recordFactory.AddRecord(StringRecordKind, this.settings.HeaderSource());
      headerSource.Flag1 = this.settings.LinkToQuery();
      if (headerSource.DataType == MailMergeDataType.TextFile)
      {
        headerSource.PrimarySeparator = this.settings.HeaderFieldSeparator();
        headerSource.SecondarySeparator = this.settings.HeaderRecordSeparator();
      }
    }
    headerSource.Write(this.writer);
    int options = 0;
    if (this.settings.MailAsAttachment())
      options |= 1;
    // Subtraction binds tighter than the shift, so a CheckErrors value of 3 gives (3 - 1) << 1 =
    // 4.
    options |= (int) this.settings.CheckErrors() - 1 << 1;
    if (!this.settings.SuppressBlankLines())
      options |= 128;
    this.writer.Write((short) options);
    this.writer.Write((short) 18080);
    // The query is cut to MaxStringLength characters before its length prefix is computed, so the
    // prefix describes exactly what WriteString emits; with no query, a zero length is written.
    if (StringHelper.HasText(this.settings.Query()))
    {
      string query = Truncate(this.settings.Query());
      this.writer.Write((short) BinaryDocHelper.GetStringLength(query));
      BinaryDocHelper.WriteString(query, this.writer);
    }
    else
      this.writer.Write((short) 0);
    // The order is positional: connect string, an empty slot, address field name, mail subject,
    // and in extended mode one more empty slot.
    StringCollection strings = new StringCollection();
    strings.Add(this.settings.ConnectString());
    strings.Add("");
    strings.Add(this.settings.AddressFieldName());
    strings.Add(this.settings.MailSubject());
    if (extended)
      strings.Add("");
    StringCollectionWriter.Write(this.writer, strings);
    if (extended)
      this.writer.Write((int) this.settings.MainDocumentType());
    return (int) this.writer.BaseStream.Position - start;
  }

  /// <summary>
  /// String properties with no text are skipped, but the int, short and flag properties are always
  /// written, so a reader cannot expect every property to be present.
  /// </summary>
  private void WriteOdso()
  {
    this.context.Fib.Odso.Offset = (int) this.writer.BaseStream.Position;
    MergeSource source = this.settings.GetMergeSource();
    this.WriteProperty(0, source.ConnectionString());
    this.WriteProperty(1, source.TableName());
    this.WriteProperty(2, source.SourcePath());
    this.WriteProperty(16, (int) source.SourceType());
    this.WriteProperty(17, (short) source.ColumnDelimiter());
    this.WriteProperty(18, source.FirstRowIsHeader() ? 1 : 0);
    this.WriteRecipientData();
    this.WriteFieldMapData();
    // Length is measured after the recipient and field-map data, so it covers both optional
    // sections.
    this.context.Fib.Odso.Length = (int) this.writer.BaseStream.Position - this.context.Fib.Odso.Offset;
  }

  private void WriteRecipientData()
  {
    OdsoRecipientDataCollection recipientData = this.settings.GetMergeSource().RecipientData();
    // With no recipients, no record header is written at all, not even an empty record.
    if (recipientData.Count == 0)
      return;
    int recordLengthPosition = this.BeginLongRecord(OpenOfficePropertyId.RecipientInfo);
    int recordStart = (int) this.writer.BaseStream.Position;
    // The length slots are nested. The record length counts from just after its own slot, so it
    // includes the array header. The array length counts from just after the array's slot and
    // covers only the recipient elements.
    int arrayLengthPosition = this.BeginLongArray(recipientData.Count);
    int arrayStart = (int) this.writer.BaseStream.Position;
    foreach (OdsoRecipientData recipient in recipientData)
      this.WriteRecipient(recipient);
    // Each patch restores the stream position, so the two patches can run in either order.
    this.PatchLongLength(recordLengthPosition, recordStart);
    this.PatchLongLength(arrayLengthPosition, arrayStart);
  }

  private void WriteRecipient(OdsoRecipientData recipient)
  {
    // Only inactive recipients carry property 1; a zero hash and a null tag are likewise left out.
    if (!recipient.Active)
      this.WriteProperty(1, (byte) 0);
    this.WriteProperty(2, recipient.Column);
    if (recipient.Hash != 0)
      this.WriteProperty(3, recipient.Hash);
    if (recipient.UniqueTag != null)
      this.WriteProperty(4, recipient.UniqueTag);
    // Every recipient ends with the 4-byte terminator, which separates it from the next element.
    this.WriteEnd();
  }

  private void WriteFieldMapData()
  {
    DataSourceList mappings = this.settings.GetMergeSource().FieldMappings();
    if (mappings.Count() == 0)
      return;
    // Uses the same layout as the recipient section but with 2-byte length slots, so this
    // section's lengths must stay below 32768 bytes to survive the short cast.
    int recordLengthPosition = this.BeginShortRecord(OpenOfficePropertyId.FieldMapInfo);
    int recordStart = (int) this.writer.BaseStream.Position;
    int arrayLengthPosition = this.BeginShortArray(mappings.Count());
    int arrayStart = (int) this.writer.BaseStream.Position;
    foreach (OdsoFieldMapping mapping in mappings)
      this.WriteFieldMapping(mapping);
    this.PatchShortLength(recordLengthPosition, recordStart);
    this.PatchShortLength(arrayLengthPosition, arrayStart);
  }

  private void WriteFieldMapping(OdsoFieldMapping mapping)
  {
    // Every mapping writes at least the terminator, so the element count in the array header still
    // matches; only column mappings carry properties.
    switch (mapping.FieldMappingType())
    {
      case OdsoFieldMappingType.Column:
        this.WriteProperty(1, 1);
        this.WriteProperty(2, mapping.TableName());
        this.WriteProperty(3, mapping.DataSourceName());
        this.WriteProperty(4, mapping.RecordNumber());
        this.WriteEnd();
        break;
      case OdsoFieldMappingType.Null:
        this.WriteEnd();
        break;
      default:
        this.WriteEnd();
        break;
    }
  }

  /// <summary>
  /// Returns the position of the 4-byte zero placeholder that PatchLongLength later overwrites.
  /// </summary>
  private int BeginLongRecord(OpenOfficePropertyId id)
  {
    this.writer.Write((short) id);
    this.writer.Write((short) -1);
    int position = (int) this.writer.BaseStream.Position;
    this.writer.Write(0);
    return position;
  }

  /// <summary>
  /// Returns the position of the 2-byte placeholder that PatchShortLength later overwrites.
  /// </summary>
  private int BeginShortRecord(OpenOfficePropertyId id)
  {
    this.writer.Write((short) id);
    int position = (int) this.writer.BaseStream.Position;
    this.writer.Write((short) 0);
    return position;
  }

  /// <summary>
  /// Differs from BeginShortArray only by the extra -1 short and the 4-byte length slot; count is
  /// an int, so it takes 4 bytes.
  /// </summary>
  private int BeginLongArray(int count)
  {
    this.writer.Write((short) 0);
    this.writer.Write((short) 4);
    this.writer.Write(count);
    this.writer.Write((short) 1);
    this.writer.Write((short) -1);
    int position = (int) this.writer.BaseStream.Position;
    this.writer.Write(0);
    return position;
  }

  private int BeginShortArray(int count)
  {
    this.writer.Write((short) 0);
    this.writer.Write((short) 4);
    this.writer.Write(count);
    this.writer.Write((short) 1);
    int position = (int) this.writer.BaseStream.Position;
    this.writer.Write((short) 0);
    return position;
  }

  /// <summary>
  /// Example: with start at 100 and the current position at 160, it writes 60 at lengthPosition,
  /// then returns the stream to 160 so writing continues after the contents.
  /// </summary>
  private void PatchLongLength(int lengthPosition, int start)
  {
    int position = (int) this.writer.BaseStream.Position;
    int num = position - start;
    this.writer.BaseStream.Position = (long) lengthPosition;
    this.writer.Write(num);
    this.writer.BaseStream.Position = (long) position;
  }

  private void PatchShortLength(int lengthPosition, int start)
  {
    int position = (int) this.writer.BaseStream.Position;
    short num = (short) (position - start);
    this.writer.BaseStream.Position = (long) lengthPosition;
    this.writer.Write(num);
    this.writer.BaseStream.Position = (long) position;
  }

  /// <summary>
  /// The length prefix counts bytes of UTF-16 little-endian text, not characters: "abc" becomes 6,
  /// and after truncation to 255 characters the prefix is at most 510.
  /// </summary>
  private void WriteProperty(int id, string value)
  {
    if (!StringHelper.HasText(value))
      return;
    this.writer.Write((short) id);
    value = Truncate(value);
    byte[] bytes = Encoding.Unicode.GetBytes(value);
    this.writer.Write((short) bytes.Length);
    this.writer.Write(bytes);
  }

  private void WriteProperty(int id, int value)
  {
    this.writer.Write((short) id);
    this.writer.Write((short) 4);
    this.writer.Write(value);
  }

  private void WriteProperty(int id, short value)
  {
    this.writer.Write((short) id);
    this.writer.Write((short) 2);
    this.writer.Write(value);
  }

  private void WriteProperty(int id, byte value)
  {
    this.writer.Write((short) id);
    this.writer.Write((short) 1);
    this.writer.Write(value);
  }

  private void WriteProperty(int id, byte[] value)
  {
    this.writer.Write((short) id);
    this.writer.Write((short) value.Length);
    this.writer.Write(value);
  }

  /// <summary>
  /// Marks the end of an element with two zero shorts, which is four zero bytes.
  /// </summary>
  private void WriteEnd()
  {
    this.writer.Write((short) 0);
    this.writer.Write((short) 0);
  }

  /// <summary>
  /// Cuts by UTF-16 code units, so a 300-unit string keeps its first 255.
  /// </summary>
  private static string Truncate(string value)
  {
    if (value.Length > MaxStringLength)
      return value.Substring(0, MaxStringLength);
    else
      return value;
  }
}
