/// <summary>
/// Overrides the inherited equality test and matches when the stream's own width does not exceed
/// the value.
/// </summary>
internal class WidthAtLeastCondition : WidthEqualCondition
{
    public WidthAtLeastCondition(CssTerm first, CssTerm second) : base(first, second)
    {
    }

    public override bool IsMatch(ComponentStream stream)
    {
        return this.GetValue().ToNumber() >= stream.GetSize().Width;
    }
}
