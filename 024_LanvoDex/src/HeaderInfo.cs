/// <summary>
/// Create builds an empty instance and has HeaderInfoReader.Read fill its flag and offsets from
/// reader.
/// </summary>
internal class HeaderInfo {
  public bool IsEnabled;
  public short OffsetX;
  public short OffsetY;
  public static HeaderInfo Create(ByteReader2 reader, byte kind) {
    HeaderInfo info = new HeaderInfo();
    HeaderInfoReader.Read(reader, kind, info);
    return info;
  }
}
