/// <summary>
/// Matches when the value term's number exactly equals the width of the geometry's other size.
/// </summary>
internal class SameWidthOfOtherRule : RuleBase, IRule
{
    public SameWidthOfOtherRule(CssTerm nameTerm, CssTerm valueTerm) : base(nameTerm, valueTerm)
    {
    }

    public override bool Matches(BoxGeometry geometry)
    {
        return GetValueTerm().ToNumber() == geometry.GetOtherSize().Width;
    }
}
