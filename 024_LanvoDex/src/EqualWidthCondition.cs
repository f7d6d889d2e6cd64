/// <summary>
/// Matches only when the length in pixels exactly equals the client area width.
/// </summary>
internal class EqualWidthCondition : RuleBase, IRule
{
    public EqualWidthCondition(CssTerm relOp, CssTerm length)
        : base(relOp, length)
    {
    }

    public override bool Evaluate(BoxGeometry features)
    {
        return GetLength().GetPixelLengthValue() == features.GetClientArea().Width;
    }
}
