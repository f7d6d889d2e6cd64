internal partial class MinimumCondition : BinaryCondition, sprể
{
    /// <summary>
    /// Parses a limit from the second reader; an element matches when its ᜈ().ᜇ() is at least that
    /// limit's ᜇ().
    /// </summary>
    public MinimumCondition(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
        this.minimum = new CssValueParser().ᜀ(A_1);
    }

    public override bool Matches(ElementInfo A_0)
    {
        return A_0.ᜈ().ᜇ() >= this.minimum.ᜇ();
    }
}
