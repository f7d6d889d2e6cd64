/// <summary>
/// Media condition that turns its value token into a ScanType once, in the constructor, and matches
/// when the layout context reports that same scan type.
/// </summary>
internal class ScanTypeCondition : MediaFeatureBase, Block2
{
    private LanvoDex.General.Paper.Css.ScanType _keyword;

    public ScanTypeCondition(CssToken type, CssToken item)
        : base(type, item)
    {
        _keyword = CssValueRegistry.GetConverter<LanvoDex.General.Paper.Css.ScanType>().Parse(item.Value);
    }

    public override bool Matches(LayoutBox3 context)
    {
        return _keyword == context.GetScanType();
    }
}
