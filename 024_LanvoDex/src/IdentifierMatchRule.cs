using System;

/// <summary>
/// Matches a node by its identifier, ignoring case.
/// </summary>
internal class IdentifierMatchRule : MatchRuleBase
{
    public IdentifierMatchRule(CssToken token)
      : base(token)
    {
    }

    /// <summary>
    /// Nodes that the base check rejects never reach the identifier comparison.
    /// </summary>
    internal override bool Matches(MatchContext context)
    {
        DomNode node = context.Node;
        if (!CanMatch(node, context))
            return false;

        // Case is ignored, so "Main" and "main" match the same node.
        return node.Id.Equals(Identifier, StringComparison.OrdinalIgnoreCase);
    }
}
