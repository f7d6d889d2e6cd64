/*
 * Matches a node by comparing its name with a stored name, using an ordinal comparison that
 * ignores case.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

internal class NameMatcher : MatchRule
{
	private string name;

	public NameMatcher(string name)
	{
		this.name = name;
	}

	public short __n5feceb66ffc86f38d952786c(DomNode node)
	{
		// Returns 1 on a match and 2 otherwise, not a boolean.
		if ((node as ElementNode2).qvz().Equals(name, StringComparison.OrdinalIgnoreCase))
		{
			return 1;
		}
		return 2;
	}
}
