/*
 * Matches DOM nodes by name, using either a list of plain names or a list of (local name,
 * namespace) pairs, and returns 1 on a hit and 3 on a miss.
 */
using System.Collections.Generic;

internal class NameRule : MatchRule
{
	private readonly IList<string> names;

	private readonly IList<KeyValuePair<string, string>> qualifiedNames;

	private readonly bool matchesAnyName;

	private readonly bool matchesAnyQualifiedName;

	public NameRule(IEnumerable<string> names, string wildcard)
	{
		this.names = new List<string>(names);
		qualifiedNames = null;
		// A wildcard entry in the list makes the rule match every node.
		matchesAnyName = this.names.Contains(wildcard);
	}

	public NameRule(IEnumerable<KeyValuePair<string, string>> qualifiedNames, string wildcard)
	{
		names = null;
		this.qualifiedNames = new List<KeyValuePair<string, string>>(qualifiedNames);
		// For pairs, only an entry whose two halves both equal the wildcard matches everything.
		matchesAnyQualifiedName = this.qualifiedNames.Contains(new KeyValuePair<string, string>(wildcard, wildcard));
	}

	public NameRule(string name, string wildcard)
		: this(new List<string>(), wildcard)
	{
		names.Add(name);
		// The chained constructor set the flag on an empty list, so it is set again for the added
		// name.
		matchesAnyName = (name == wildcard);
	}

	public NameRule(string localName, string namespaceUri, string wildcard)
		: this(new List<KeyValuePair<string, string>>(), wildcard)
	{
		qualifiedNames.Add(new KeyValuePair<string, string>(localName, namespaceUri));
		matchesAnyQualifiedName = namespaceUri == wildcard && localName == wildcard;
	}

	public virtual short Match(DomNode node)
	{
		// Whichever list is non-null shows which kind of constructor built the rule.
		if (names != null)
		{
			if (matchesAnyName)
			{
				return 1;
			}
			if (!names.Contains(node.__nb1556dea32e9d0cdbfed038f()))
			{
				return 3;
			}
			return 1;
		}
		KeyValuePair<string, string> item = new KeyValuePair<string, string>(node.LocalName, node.NamespaceUri);
		if (matchesAnyQualifiedName)
		{
			return 1;
		}
		if (!qualifiedNames.Contains(item))
		{
			return 3;
		}
		return 1;
	}
}
