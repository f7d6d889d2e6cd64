/*
 * Matches an element by its position among all its siblings, counted from the first. The base
 * class does the check, with no type filter and forward counting.
 */
using System.Collections.Generic;

/// <summary>Matches elements by position among all siblings.</summary>
internal class NthChildSelector : NthChildCondition
{
    public NthChildSelector(Token token, IList<Token> arguments)
        : base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return MatchesNode(context.Element, NthChildCondition.NthType.Any, NthChildCondition.Direction.Forward);
    }
}
