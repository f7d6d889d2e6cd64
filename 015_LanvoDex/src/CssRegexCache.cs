/*
 * Registers token definitions in a lookup keyed by their kind.
 */
using LanvoDex.General.Paper.Css.Parser;

internal static partial class CssRegexCache
{
    static void RegisterHandler(PatternInfo tokenDef)
    {
        // The key is taken from Kind() at registration.
        handlersByTokenType.Add(tokenDef.Kind(), tokenDef);
    }
}
