/// <summary>
/// CSS selector whose Matches returns false unless ivt accepts the context's aivz(). It then splits
/// the string from CssSelector.Matches, dropping empty pieces, and returns true at the first piece
/// equal to ivq(). The comparison is case-sensitive when aivw().upp() is true and ordinal
/// ignore-case otherwise. For example, pieces "A" and "b" with ivq() "B" match only in ignore-case
/// mode.
/// </summary>
internal class NamedActionMatcher : CssSelector
{
    internal NamedActionMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        int key = 1;
        if (!CssSelector.ivt(context.aivz(), LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            return false;
        }
        string[] names = CssSelector.Matches(context.aivz(), LanvoDex.Actions.PdfNamedAction.b("", key)).Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", key) }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string name in names)
        {
            if (context.aivw().upp())
            {
                if (ivq().Equals(name))
                {
                    return true;
                }
            }
            else if (ivq().Equals(name, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
