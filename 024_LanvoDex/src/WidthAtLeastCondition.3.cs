/// <summary>
/// Matches when the length in pixels is at least the client area width, e.g. 800 against 600.
/// </summary>
internal class WidthAtLeastCondition : EqualWidthCondition
{
    public WidthAtLeastCondition(CssTerm relOp, CssTerm length)
        : base(relOp, length)
    {
    }

    public override bool Evaluate(BoxGeometry features)
    {
        return GetLength().GetPixelLengthValue() >= features.GetClientArea().Width;
    }
}
