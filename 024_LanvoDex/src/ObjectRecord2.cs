/// <summary>
/// Reads and writes one fixed-size record: a header matching version 0, type 61448 and length 8,
/// then two 32-bit values held as Offset and Length. The header's Kind travels through Flags, so
/// Read fills Flags from the loaded header and Write copies Flags back into a freshly built header.
/// </summary>
internal class ObjectRecord2 : RecordBase
{
  private RecordHeader2 header = new RecordHeader2();
  private long offset;
  private long length;
  /// <summary>
  /// -1 marks Flags as unset; Write refuses to run until Read or a caller has replaced it.
  /// </summary>
  private short flags = -1;

  internal RecordHeader2 Header
  {
    get
    {
      return this.header;
    }
    set
    {
      this.header = value;
    }
  }

  internal long Offset
  {
    get
    {
      return this.offset;
    }
    set
    {
      this.offset = value;
    }
  }

  internal long Length
  {
    get
    {
      return this.length;
    }
    set
    {
      this.length = value;
    }
  }

  internal short Flags
  {
    get
    {
      return this.flags;
    }
    set
    {
      this.flags = value;
    }
  }

  public static ByteBlock2 Create()
  {
    ByteBlock2 top = new ByteBlock2();
    top.SetVersion(0);
    top.SetType(61448);
    top.SetLength(8L);
    return top;
  }

  protected override void Read(System.IO.BinaryReader A_0)
  {
    if (!ByteBlock2.Matches(ObjectRecord2.Create(), A_0))
      throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("?쒒㐶楪ɰᝲ㥴鱶𩸸ᑺ刼ᑾၐ", 8));
    this.Header.Load(A_0);
    // Kind is copied out here because Write later rebuilds Header from the template and would
    // otherwise lose it.
    this.Flags = this.Header.Kind;
    this.Offset = ByteConverter.ReadUInt32(A_0);
    this.Length = ByteConverter.ReadUInt32(A_0);
  }

  protected override void Write(System.IO.BinaryWriter A_0)
  {
    if (this.Flags == -1)
      throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("?쒒㐶楪ɰᝲ㥴鱶𩸸ᑺ刼ᑾၐ", 12));
    // The header is rebuilt from the template, so any earlier changes to Header are dropped; only
    // Flags survives, through Kind.
    this.Header = ObjectRecord2.Create().ToHeader();
    this.Header.Kind = this.Flags;
    this.Header.Save(A_0);
    ByteConverter.WriteUInt32(A_0, this.Offset);
    ByteConverter.WriteUInt32(A_0, this.Length);
  }
}
