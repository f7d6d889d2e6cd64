/*
 * An abstract base whose Format ignores its node and always returns an empty string.
 */
using System.Text;

internal abstract class TextFormatter
{
	public string Format(ContentNode2 node)
	{
		return new StringBuilder().ToString();
	}
}
