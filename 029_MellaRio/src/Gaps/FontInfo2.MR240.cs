// Written from its callers (session 30, MR240), for the chart (Worksheet2.2.cs, SheetModel) that names the font FontFormat:
// FontFormat.cs (out, FontInfo2's second rendering, see Gaps/FontInfo2.MR236.cs) held IsFontHolderTag, whether the font
// belongs to a ColumnBounds (the chart's font holder; SheetModel.FindOrAddFont skips two fonts of the same holder).
internal partial class FontInfo2
{
    internal bool IsFontHolderTag
    {
        get { return this.tag != null && this.tag is ColumnBounds; }
    }
}
