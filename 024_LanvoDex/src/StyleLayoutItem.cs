/// <summary>
/// Encoding map that keeps its platform and encoding ids, reports IsEmptyBox only for platform 3
/// with encoding 0, and builds one GlyphIndexTable from those ids.
/// </summary>
internal class StyleLayoutItem : EncodingMap
{
  private int PlatformId;
  private int EncodingId;

  public StyleLayoutItem(IndexTable table, int index, int platformId, int encodingId)
    : base(table, index)
  {
    this.PlatformId = platformId;
    this.EncodingId = encodingId;
  }

  public override bool IsEmptyBox
  {
    get { return this.PlatformId == 3 && this.EncodingId == 0; }
  }

  protected override FontTable[] CreateTables()
  {
    return new FontTable[1]
    {
      new GlyphIndexTable(this.PlatformId, this.EncodingId, this.ujw, this.ujv)
    };
  }
}
