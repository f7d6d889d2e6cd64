/*
 * Stores token rules in a shared static map keyed by token type.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;

internal static partial class TokenRegistry
{
    private static Dictionary<TokenType, TokenRule> map;
    private static void Add(TokenRule cc)
    {
        // A duplicate token type throws, and map must be created before this call.
        map.Add(cc.getType(), cc);
    }
}
