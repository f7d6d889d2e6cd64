using System.Collections.Generic;

/// <summary>Matches elements by position among siblings of the same type.</summary>
internal class NthOfTypeSelector : NthChildCondition
{
    public NthOfTypeSelector(Token token, IList<Token> arguments)
        : base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return MatchesNode(context.Element, NthChildCondition.NthType.Type, NthChildCondition.Direction.Forward);
    }
}
