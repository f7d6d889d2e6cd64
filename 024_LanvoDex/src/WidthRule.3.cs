/// <summary>
/// Matches when the value from ᜀ().ᜇ() equals the Width of context.ᜁ().
/// </summary>
internal class WidthRule : sprḟ, sprỆ
{
    public WidthRule(ITokenStream first, ITokenStream second)
        : base(first, second)
    {
    }

    public override bool Matches(IRenderContext context)
    {
        return ᜀ().ᜇ() == context.ᜁ().Width;
    }
}
