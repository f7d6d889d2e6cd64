/// <summary>
/// Matches when the value term's number exactly equals the width of the geometry's own size.
/// </summary>
internal class SameWidthRule : RuleBase, IRule
{
    public SameWidthRule(CssTerm nameTerm, CssTerm valueTerm) : base(nameTerm, valueTerm)
    {
    }

    public override bool Matches(BoxGeometry geometry)
    {
        return GetValueTerm().ToNumber() == geometry.GetSize().Width;
    }
}
