/// <summary>
/// Converts the DML text anchoring in the chart options to the basic layout's anchoring type. The
/// options are read again on every GetAnchoring call, so changes made after construction are picked
/// up.
/// </summary>
internal class TextAnchorAdapter : ITextAnchorProvider
{
    private readonly ChartLayoutOptions options;
    public TextAnchorAdapter(ChartLayoutOptions options)
    {
        this.options = options;
    }
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ITextAnchorProvider.GetAnchoring()
    {
        return ToAnchoring(options.adoq());
    }
    private static LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ToAnchoring(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType anchoring)
    {
        switch (anchoring)
        {
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top:
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center:
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom:
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom;
        // The basic layout type has no match for Justified or Distributed, so both fall back to
        // Top. Any value not listed here also gets Top through the default branch.
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified:
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed:
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
        default:
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
        }
    }
}
