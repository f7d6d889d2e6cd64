using System;

internal class TagNameMatcher : Matcher
{
	private string tagName;

	public TagNameMatcher(string tagName)
	{
		this.tagName = tagName;
	}

	public short Match(DomNode node)
	{
		// Returns 1 when the element's ᜍ() value equals tagName, ignoring case, and 2 otherwise.
		return (node as DomElement).ᜍ().Equals(tagName, StringComparison.OrdinalIgnoreCase) ? ((short)1) : ((short)2);
	}
}
