/*
 * Stores a registered definition in Handlers, keyed by its Token() value.
 */
using LanvoDex.General;

internal static partial class CssRegexCache
{
	private static void Register(RegexKey definition)
	{
		Handlers.Add(definition.Token(), definition);
	}
}
