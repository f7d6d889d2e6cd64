/*
 * Tests whether this node's value equals any separator-delimited token in the target's text,
 * matching case only when the target's flag asks for it.
 */
using System;

internal class StringNode : ActionHelper
{
    internal StringNode(ComponentValue2 value)
        : base(value)
    {

    }

    internal override bool MatchesAnyToken(ActionTarget context)
    {
        var separator = LanvoDex.Actions.PdfNamedAction.b("", 10);

        // Text that fails this check can't match at all.
        if (!ActionHelper.iwv(context.aixe(), separator))
        {
            return false;
        }

        // Removing empty entries keeps runs of separators from producing blank tokens.
        var tokens = ActionHelper.__n7902699be42c8a8e46fbbb45(context.aixe(), separator)
            .Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var token in tokens)
        {
            // When the flag is set, the match is exact and ordinal; otherwise case is ignored.
            if (context.aixb().uqz())
            {
                if (iws().Equals(token))
                {
                    return true;
                }
            }
            else if (iws().Equals(token, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
}
