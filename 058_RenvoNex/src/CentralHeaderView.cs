/// <summary>
/// Reads one entry's fields through a ByteSegment. Each accessor takes the array returned by the
/// segment's gov(), indexes it at gok() and returns one value from that element. RawBytes and
/// Position pass straight through to the segment.
/// </summary>
internal struct CentralHeaderView
{
  private ByteSegment segment;

  internal CentralHeaderView(ByteSegment segment) => this.segment = segment;

  internal byte[] RawBytes() => this.segment.goi();

  internal int Position() => this.segment.gol();

  internal int Crc() => this.segment.gov()[this.segment.gok()].sfx();

  internal ushort CompressionMethod() => this.segment.gov()[this.segment.gok()].sft();

  internal short Version() => this.segment.gov()[this.segment.gok()].sfu();

  internal int Size() => this.segment.gov()[this.segment.gok()].sfy();

  internal bool IsDirectory() => this.segment.gov()[this.segment.gok()].sfv();

  internal bool IsEncrypted() => this.segment.gov()[this.segment.gok()].sfw();
}
