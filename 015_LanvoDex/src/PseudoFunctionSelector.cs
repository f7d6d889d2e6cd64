/*
 * Decides matches through NthChildCondition.MatchesNode, counting siblings of the same type from
 * the end according to the constructor arguments.
 */
using System;
using System.Collections.Generic;

//<summary>
// Implements :nth-last-of-type() pseudo class selector.
//</summary>
internal class PseudoFunctionSelector : NthChildCondition
{
    public PseudoFunctionSelector(Token token, IList<Token> arguments) : base(token, arguments)
    { }

    internal override bool Matches(MatchContext context)
    {
        return MatchesNode(context.GetElement(), NthChildCondition.NthType.Type, NthChildCondition.Direction.Backward);
    }
}
