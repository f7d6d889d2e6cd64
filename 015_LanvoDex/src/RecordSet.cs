/*
 * Models a container record with a mandatory preamble and index and up to ten optional parts,
 * always in a fixed order. ReadContent first requires the leading header to match CreateDefault
 * and throws otherwise. It then reads the preamble, and for each optional part it checks with
 * HeaderRecord2.Matches whether that part's header comes next, creating and reading the part only
 * on a match. WriteContent writes the preamble, the index and every non-null part in the same
 * order. It then seeks back and rewrites the preamble with the measured length, so the target
 * stream must be seekable.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
internal partial class RecordSet : RecordBase2
{
  public RecordHeader GetPreamble()
  {
    return preamble;
  }

  public void SetPreamble(RecordHeader value)
  {
    preamble = value;
  }

  public FooterRecord GetFooter()
  {
    return footer;
  }

  public void SetFooter(FooterRecord value)
  {
    footer = value;
  }

  public IndexRecord GetIndex()
  {
    return index;
  }

  public void SetIndex(IndexRecord value)
  {
    index = value;
  }

  public MetadataRecord GetMetadata()
  {
    return metadata;
  }

  public void SetMetadata(MetadataRecord value)
  {
    metadata = value;
  }

  public BodyRecord GetBody()
  {
    return body;
  }

  public void SetBody(BodyRecord value)
  {
    body = value;
  }

  public TableRecord2 GetTable()
  {
    return table;
  }

  public void SetTable(TableRecord2 value)
  {
    table = value;
  }

  public HeaderedRecord GetSection()
  {
    return section;
  }

  public void SetSection(HeaderedRecord value)
  {
    section = value;
  }

  public SummaryRecord GetSummary()
  {
    return summary;
  }

  public void SetSummary(SummaryRecord value)
  {
    summary = value;
  }

  public ChunkRecord GetChunk()
  {
    return chunk;
  }

  public void SetChunk(ChunkRecord value)
  {
    chunk = value;
  }

  public RootRecord GetRoot()
  {
    return root;
  }

  public void SetRoot(RootRecord value)
  {
    root = value;
  }

  public TailRecord GetTail()
  {
    return tail;
  }

  public void SetTail(TailRecord value)
  {
    tail = value;
  }

  public TableRecord2 GetAppendix()
  {
    return appendix;
  }

  public void SetAppendix(TableRecord2 value)
  {
    appendix = value;
  }

  public HeaderedRecord GetExtension()
  {
    return extension;
  }

  public void SetExtension(HeaderedRecord value)
  {
    extension = value;
  }

  /// <summary>
  /// Builds the expected container header with version 15, instance 0 and record type 61444. It
  /// serves both as the check at the start of reading and as the source of the preamble when
  /// writing.
  /// </summary>
  public static HeaderRecord2 CreateDefault()
  {
    HeaderRecord2 header = new HeaderRecord2();
    header.SetVersion(15);
    header.SetInstance((short)0);
    header.SetRecordType(61444);
    return header;
  }

  protected override void ReadContent(BinaryReader reader)
  {
    if (!HeaderRecord2.Matches(CreateDefault(), reader))
    {
      // A stream that does not start with the expected header is rejected before anything is read
      // into this object.
      throw new Exception(LanvoDex.Actions.PdfNamedAction.GetString("", 11));
    }
    GetPreamble().Read(reader);
    // Parts whose header does not match are left null, and WriteContent skips null parts, so
    // absent parts stay absent on a round trip.
    if (HeaderRecord2.Matches(FooterRecord.CreateDefaultHeader(), reader))
    {
      SetFooter(new FooterRecord());
      GetFooter().Read(reader);
    }
    GetIndex().Read(reader);
    // Unlike the other parts, metadata is present only when the index sets its metadata flag and
    // does not suppress metadata; no header check is made.
    if (GetIndex().HasMetadataFlag() && !GetIndex().SuppressesMetadata())
    {
      SetMetadata(new MetadataRecord());
      GetMetadata().Read(reader);
    }
    if (HeaderRecord2.Matches(BodyRecord.CreateDefaultHeader(), reader))
    {
      SetBody(new BodyRecord());
      GetBody().Read(reader);
    }
    if (HeaderRecord2.Matches(TableRecord2.CreateDefaultHeader(), reader))
    {
      SetTable(new TableRecord2());
      GetTable().Read(reader);
    }
    if (HeaderRecord2.Matches(HeaderedRecord.CreateDefaultHeader(), reader))
    {
      SetSection(new HeaderedRecord());
      GetSection().Read(reader);
    }
    if (HeaderRecord2.Matches(SummaryRecord.CreateDefaultHeader(), reader))
    {
      SetSummary(new SummaryRecord());
      GetSummary().Read(reader);
    }
    if (HeaderRecord2.Matches(ChunkRecord.CreateDefaultHeader(), reader))
    {
      SetChunk(new ChunkRecord());
      GetChunk().Read(reader);
    }
    if (HeaderRecord2.Matches(RootRecord.CreateDefaultHeader(), reader))
    {
      SetRoot(new RootRecord());
      GetRoot().Read(reader);
    }
    if (HeaderRecord2.Matches(TailRecord.CreateDefaultHeader(), reader))
    {
      SetTail(new TailRecord());
      GetTail().Read(reader);
    }
    // Table and appendix share one header type, so the first matching table fills table and a
    // second one fills appendix; section and extension below work the same way.
    if (HeaderRecord2.Matches(TableRecord2.CreateDefaultHeader(), reader))
    {
      SetAppendix(new TableRecord2());
      GetAppendix().Read(reader);
    }
    if (HeaderRecord2.Matches(HeaderedRecord.CreateDefaultHeader(), reader))
    {
      SetExtension(new HeaderedRecord());
      GetExtension().Read(reader);
    }
  }

  protected override void WriteContent(BinaryWriter writer)
  {
    // The preamble is rebuilt from the default header on each write, so any preamble values read
    // earlier are replaced.
    SetPreamble(CreateDefault().GetHeader());
    long start = writer.BaseStream.Position;
    GetPreamble().Write(writer);
    if (GetFooter() != null)
    {
      GetFooter().Write(writer);
    }
    GetIndex().Write(writer);
    if (GetMetadata() != null)
    {
      GetMetadata().Write(writer);
    }
    if (GetBody() != null)
    {
      GetBody().Write(writer);
    }
    if (GetTable() != null)
    {
      GetTable().Write(writer);
    }
    if (GetSection() != null)
    {
      GetSection().Write(writer);
    }
    if (GetSummary() != null)
    {
      GetSummary().Write(writer);
    }
    if (GetChunk() != null)
    {
      GetChunk().Write(writer);
    }
    if (GetRoot() != null)
    {
      GetRoot().Write(writer);
    }
    if (GetTail() != null)
    {
      GetTail().Write(writer);
    }
    if (GetAppendix() != null)
    {
      GetAppendix().Write(writer);
    }
    if (GetExtension() != null)
    {
      GetExtension().Write(writer);
    }
    long end = writer.BaseStream.Position;
    writer.BaseStream.Position = start;
    // The length counts everything written after the first 8 bytes from start. For example, if
    // writing starts at 100 and ends at 160, the length is 52. The preamble is rewritten in place,
    // so it must take the same number of bytes both times.
    GetPreamble().SetLength(end - start - 8L);
    GetPreamble().Write(writer);
    // Restores the position to the end so that later writes follow this record rather than
    // overwriting it.
    writer.BaseStream.Position = end;
  }

  /// <summary>
  /// Only the preamble and index are created here. The optional parts stay null until ReadContent
  /// finds them or a setter assigns them.
  /// </summary>
  public RecordSet()
  {
    preamble = new RecordHeader();
    index = new IndexRecord();
  }
}
