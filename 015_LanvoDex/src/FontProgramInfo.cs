/// <summary>
/// Reports facts about the font held by the shared DocumentContext3: Length is the data stream's
/// length, or 0 when there is no stream, and HasData checks for non-empty cmap encoding data for
/// the pair (3, 0).
/// </summary>
internal class FontProgramInfo : IFontProgramInfo
{
  private DocumentContext3 context;

  internal FontProgramInfo(DocumentContext3 context) => this.context = context;

  public long Length
  {
    get
    {
      if (this.context.Font.DataStream == null)
      {
        return 0;
      }
      return this.context.Font.DataStream.Length;
    }
  }

  public bool HasData
  {
    get
    {
      return this.context.Font.CmapTable.GetEncodingData((ushort) 3, (ushort) 0).Length > 0;
    }
  }
}
