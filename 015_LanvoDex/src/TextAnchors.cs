/// <summary>
/// Two shape styles whose Transform rewrites one TextSize field from the current horizontal scale
/// and passes the others through.
/// </summary>
internal class TextAnchorTopCentered : ShapeStyle
{
    public override TextSize Transform(TextSize src)
    {
        return new TextSize(src.Width, MathUtil.DoubleRound(src.Height * CurrentScale.ScaleX), src.Left, src.Right);
    }

    protected override ShapeStyle Clone()
    {
        return new TextAnchorTopCentered();
    }
}

internal class AlphaScaledStyle : ShapeStyle
{
    public override TextSize Transform(TextSize src)
    {
        // Left becomes 255 times ScaleX, rounded, while width, height and right are kept.
        return new TextSize(src.Width, src.Height, MathUtil.DoubleRound(255d * CurrentScale.ScaleX), src.Right);
    }

    protected override ShapeStyle Clone()
    {
        return new AlphaScaledStyle();
    }
}
