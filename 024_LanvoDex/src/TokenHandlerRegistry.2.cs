/*
 * Stores each registered token handler in a static collection, keyed by a value the handler
 * supplies.
 */
using LanvoDex.General.Paper.Css.Parser;

internal static partial class TokenHandlerRegistry {
    /// <summary>
    /// The key comes from the handler's own scy result.
    /// </summary>
    private static void Register(TokenHandler handler) { sco.Add(handler.scy(), handler); }
}
