/// <summary>
/// Matches when MatchesNode accepts the context's node, with the context passed along; otherwise it
/// reports no match.
/// </summary>
internal class ElementMatchRule : NamespaceSelector
{
    public ElementMatchRule(Token rule)
        :
        base(rule)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        if (MatchesNode(context.Node, context))
        {
            return true;
        }
        return false;
    }
}
