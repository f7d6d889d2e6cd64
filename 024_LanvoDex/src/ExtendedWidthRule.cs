/// <summary>
/// Matches when the value from ᜀ().ᜇ() equals the Width of the object returned by context.ᜆ().
/// </summary>
internal class ExtendedWidthRule : sprḟ, sprỆ
{
    public ExtendedWidthRule(ITokenStream first, ITokenStream second)
        : base(first, second)
    {
    }

    public override bool Matches(IRenderContext context)
    {
        return ᜀ().ᜇ() == context.ᜆ().Width;
    }
}
