/*
 * Record made of three parts written as trailer, body, header and read back in that same order
 * after the stream's header is checked against the default signature.
 */
using System;
using System.IO;

internal class TableDirectory : BinaryRecord
{
  private RangeRecord header = new RangeRecord();
  private ClusterTable body = new ClusterTable();
  private HeaderFields trailer = new HeaderFields();

  internal RangeRecord Header() => this.header;

  internal ClusterTable Body() => this.body;

  internal HeaderFields Trailer() => this.trailer;

  internal void Trailer(HeaderFields value) => this.trailer = value;

  public static RecordHeader CreateDefault()
  {
    RecordHeader header = new RecordHeader();
    header.Version(0);
    header.Instance(0);
    header.RecordType(61446);
    return header;
  }

  protected override void Read(BinaryReader reader)
  {
    if (!RecordHeader.Matches(CreateDefault(), reader))
      throw new Exception("General header signature does not match.");
    this.Trailer().Deserialize(reader);
    this.Body().Deserialize(reader);
    this.Header().Deserialize(reader);
  }

  protected override void Write(BinaryWriter writer)
  {
    this.Trailer(CreateDefault().Header());
    // The trailer value is 16 plus 8 for each body item past the first; a body count of 3 gives 16
    // + 2 × 8 = 32.
    this.Trailer().Value(16L + (this.Body().Count() - 1L) * 8L);
    this.Trailer().Serialize(writer);
    this.Body().Serialize(writer);
    this.Header().Serialize(writer);
  }
}
