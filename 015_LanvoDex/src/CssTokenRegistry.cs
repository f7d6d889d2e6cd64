internal static partial class CssTokenRegistry
{
	private static void RegisterRule(PatternInfo rule)
	{
		// Stores the rule in tokenRules, keyed by its own token type.
		tokenRules.Add(rule.GetTokenType(), rule);
	}
}
