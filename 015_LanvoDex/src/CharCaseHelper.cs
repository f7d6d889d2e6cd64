/*
 * Character helpers that use the invariant culture for case conversion, and a test for the Unicode
 * private-use category.
 */
using System.Globalization;

static class CharCaseHelper
{
	public static char ToUpperInvariant(char value)
	{
		return char.ToUpper(value, CultureInfo.InvariantCulture);
	}

	public static char ToLowerInvariant(char value)
	{
		return char.ToLower(value, CultureInfo.InvariantCulture);
	}

	public static bool IsPrivateUse(char value)
	{
		return char.GetUnicodeCategory(value) == global::System.Globalization.UnicodeCategory.PrivateUse;
	}
}
