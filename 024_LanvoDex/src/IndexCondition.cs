/// <summary>
/// Matches when the element's ᜄ().ᜀ() equals this condition's ᜀ(), or exceeds it when that is 0;
/// the two-reader constructor rejects negatives with CssParseException.
/// </summary>
internal class IndexCondition : ConditionBase, sprể
{
    public IndexCondition(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
        if (this.ᜀ() < 0)
        {
            throw new CssParseException(A_1);
        }
    }

    public IndexCondition(TokenReader A_0) : base(A_0, 0)
    {
    }

    public override bool Matches(ElementInfo A_0)
    {
        if (this.ᜀ() == 0)
        {
            return A_0.ᜄ().ᜀ() > this.ᜀ();
        }
        return A_0.ᜄ().ᜀ() == this.ᜀ();
    }
}
