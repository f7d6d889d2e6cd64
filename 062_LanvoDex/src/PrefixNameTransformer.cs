/*
 * Removes a leading prefix from names. For example, prefix "ab" turns "abc" into "c".
 */
using System;

internal class PrefixNameTransformer : INameTransformer
{
	private string prefix;

	public PrefixNameTransformer(string prefix)
	{
		this.prefix = prefix;
	}

	public string Transform(string name)
	{
		string result = name;
		// A null prefix leaves every name unchanged.
		if (prefix != null && name.StartsWith(prefix))
		{
			result = name.Remove(0, prefix.Length);
		}
		return result;
	}
}
