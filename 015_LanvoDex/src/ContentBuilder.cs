/*
 * Abstract base class whose Describe method ignores its node and always returns an empty string.
 */
using System.Text;

internal abstract class ContentBuilder
{
	public string Describe(PatternNode node)
	{
		return new StringBuilder().ToString();
	}
}
