/*
 * Removes a set leading prefix from strings; with a null prefix or no match, the value is returned
 * unchanged.
 */
using System;
internal class PrefixFilter : IStringResolver
{
	private string prefix;

	public PrefixFilter(string prefix)
	{
		this.prefix = prefix;
	}

	public string Resolve(string value)
	{
		string text = value;
		if (this.prefix != null && value.StartsWith(this.prefix))
		{
			text = value.Remove(0, this.prefix.Length);
		}
		return text;
	}
}
