/*
 * Removes a leading prefix from a name; a null prefix or a non-matching name comes back unchanged.
 */
using System;

internal class PrefixStripper : INameTransformer {

	private string prefix;

	public PrefixStripper(string prefix)
	{
		this.prefix = prefix;
	}

	public string Transform(string name)
	{
		if (prefix == null)
		{
			return name;
		}
		if (!name.StartsWith(prefix))
		{
			return name;
		}
		return name.Remove(0, prefix.Length);
	}
}
