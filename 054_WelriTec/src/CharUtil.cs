/// <summary>
/// Static helpers that change character case under the invariant culture, so results don't depend
/// on the current culture, and test for private-use characters.
/// </summary>
internal class CharUtil
{
	private CharUtil()
	{
	}

	public static char ToUpperInvariant(char value)
	{
		return char.ToUpper(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static char ToLowerInvariant(char value)
	{
		return char.ToLower(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static bool IsPrivateUse(char value)
	{
		return char.GetUnicodeCategory(value) == System.Globalization.UnicodeCategory.PrivateUse;
	}
}
