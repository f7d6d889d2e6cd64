/// <summary>
/// Matches when the length in pixels is at most the client area width, e.g. 400 against 600.
/// </summary>
internal class WidthAtMostCondition : EqualWidthCondition
{
    public WidthAtMostCondition(CssTerm relOp, CssTerm length)
        : base(relOp, length)
    {
    }

    public override bool Evaluate(BoxGeometry features)
    {
        return GetLength().GetPixelLengthValue() <= features.GetClientArea().Width;
    }
}
