/// <summary>
/// Negates another condition: MatchesCore returns the opposite of the inner condition's Matches,
/// and Text wraps the inner condition's string in parentheses.
/// </summary>
internal class NotCondition : CssCondition
{
    private readonly CssCondition inner;
    
    public NotCondition(CssCondition condition)
         : base(TokenReader.Empty())
    {
        // A NotCondition placed directly inside another is rejected with a parse error at its
        // token.
        if (condition is NotCondition)
        {
                throw new CssParseException(condition.Token());
        }
        
        inner = condition;
    }

    public CssCondition Condition()
    {
        
        return inner;
    }


    internal override bool MatchesCore(CssElement element)
    {
        
        return (!inner.Matches(element));
    }


    internal override string Text()
    {
        
        return ("(" + inner + ")");
    }
}
