/// <summary>
/// Reports a fit when ᜀ().ᜇ() is at least the Width of the argument's ᜁ(), so an equal width also
/// fits.
/// </summary>
internal class WidthFitCondition : spr់
{
    public WidthFitCondition(TokenReader A_0, TokenReader A_1)
        : base(A_0, A_1)
    {
    }

    public override bool FitsWidth(sprὺ A_0)
    {
        return ᜀ().ᜇ() >= A_0.ᜁ().Width;
    }
}
