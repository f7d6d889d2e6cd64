/// <summary>
/// Matches only when aiwa().iua() is non-null and exactly one element in the chain from its iud,
/// followed through iue, has a name equal to aiwa().sgl(), ignoring case.
/// </summary>
internal class FontNameMatcher : NodeMatcher
{
    public FontNameMatcher(CssTerm A_0) : base(A_0)
    {
    }
    internal override bool MatchesNamedFont(ElementContext2 A_0)
    {
        if (A_0.aiwa().iua() == null)
        {
            return false;
        }
        string text = A_0.aiwa().sgl();
        ActionBase sibling = A_0.aiwa().iua().iud();
        int count = 0;
        while (sibling != null)
        {
            if (sibling.__nb1556dea32e9d0cdbfed038f().Equals(text, System.StringComparison.OrdinalIgnoreCase))
            {
                count++;
            }
            if (count > 2)
            {
                break;
            }
            sibling = sibling.iue();
        }
        return count == 1;
    }
}
