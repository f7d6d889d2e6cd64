internal partial class SymbolCmapRecord : CmapRecord
{
  public SymbolCmapRecord(FontTableData data, int offset, int platformId, int encodingId)
    : base(data, offset)
  {
    this.adui = platformId;
    this.aduh = encodingId;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override bool IsSymbolEncoding()
  {
    // Only platform 3 with encoding 0 counts as symbol encoding; platform 3 with encoding 1, or
    // any other platform, gives false.
    if (this.adui == 3)
      return this.aduh == 0;
    return false;
  }

  protected override CmapSubtable[] __nef2d127de37b942baad06145()
  {
    // Always a one-element array, built from the stored ids and the inherited sqy and sqx.
    CmapSubtable[] subtables = new CmapSubtable[1];
    int index = 0;
    CmapSubtableFormat subtable = new CmapSubtableFormat(this.adui, this.aduh, this.sqy, this.sqx);
    subtables[index] = subtable;
    return subtables;
  }
}
