/// <summary>
/// A selector whose Matches returns false for every context.
/// </summary>
internal class NoMatchSelector : CssSelectorList
{
    public NoMatchSelector(CssToken vValue)
        : base(vValue)
    { }

    internal override bool Matches(MatchContext vValue)
    {
        return false;
    }
}
