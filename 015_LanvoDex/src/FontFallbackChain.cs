/// <summary>
/// Holds an ordered array of SortedLookup components. Lookup returns the value from the first
/// component whose start test and end test both match, or 0 when none matches.
/// </summary>
internal class FontFallbackChain {
    internal SortedLookup[] components;
	internal FontFallbackChain(SortedLookup[] lookups)
	{
		components = lookups;
	}
	internal virtual float Lookup(int startPosition, int endPosition, string startText, string endText)
	{
		for (int i = 0; i < components.Length; i++)
		{
			if (components[i].MatchesStart(startPosition, startText) && components[i].__n5feceb66ffc86f38d952786c(endPosition, endText))
			{
				return components[i].__n5feceb66ffc86f38d952786c();
			}
		}
		return 0f;
	}
}
