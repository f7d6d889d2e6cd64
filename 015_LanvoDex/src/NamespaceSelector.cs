/*
 * Parses a namespace-qualified selector token and matches elements or attributes by the prefix
 * they carry. The constructor drops a leading '[', splits an optional prefix from the name with
 * the shared NamespacePrefix pattern, and picks one matching strategy for that result. Matches and
 * the protected helpers pass the node's prefix to that strategy together with the match context,
 * which supplies the namespace scope.
 */
using System;
using System.Text.RegularExpressions;

internal class NamespaceSelector : AttributeSequence
{
	private static TokenPattern prefixPattern;

	private string namespaceUri;
	private MatchStrategy strategy;

	public NamespaceSelector(Token token)
		: base(token)
	{
		// Compiled on first construction and kept in a static field shared by all instances.
		if (prefixPattern == null)
		{
			prefixPattern = TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.NamespacePrefix);
		}

		string text = token.Value;

		if (!string.IsNullOrEmpty(text) && text[0] == '[')
		{
			text = text.Substring(1);
		}

		Match match = prefixPattern.Expression.Match(text);
		string prefix = null;
		string name;

		if (match.Success)
		{
			// The matched text without its final separator character is the prefix and the text
			// after the match is the name; a 4-character match gives a 3-character prefix and a
			// name starting at index 4.
			prefix = match.Value.Substring(0, match.Value.Length - 1);
			name = text.Substring(match.Length);
		}
		else
		{
			name = text;
		}

		SetNamespace(prefix, name);
	}

	private void SetNamespace(string prefix, string uri)
	{
		namespaceUri = uri;

		// The checks run in order: no match means owner-namespace matching, the fixed special
		// prefix is tested before the empty-prefix case, and any other prefix must be bound in
		// scope.
		if (prefix == null)
		{
			strategy = new MatchOwnerNamespace();
		}
		else if (prefix.Equals(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			strategy = new MatchAll();
		}
		else if (prefix.Length == 0)
		{
			strategy = new MatchEmptyName();
		}
		else
		{
			strategy = new MatchBoundPrefix(prefix);
		}
	}

	internal override bool Matches(MatchContext context)
	{
		return MatchesNode(context.GetElement(), context);
	}

	protected bool MatchesNode(DomElement element, MatchContext context)
	{
		return strategy.IsMatch(element.GetPrefix(), context);
	}

	protected bool MatchesDescriptor(DomAttribute attribute, MatchContext context)
	{
		return strategy.IsMatch(attribute.GetPrefix(), context);
	}

	protected string NamespaceUri
	{
		get{ return namespaceUri; }
	}

	private abstract class MatchStrategy
	{
		protected MatchStrategy()
		{
		}

		public abstract bool IsMatch(string value, MatchContext context);
	}

	private class MatchAll : MatchStrategy
	{
		public MatchAll()
		{
		}

		public override bool IsMatch(string value, MatchContext context)
		{
			return true;
		}
	}

	private class MatchOwnerNamespace : MatchStrategy
	{
		public MatchOwnerNamespace()
		{
		}

		public override bool IsMatch(string value, MatchContext context)
		{
			// With no scope, or a scope without a default namespace, every value matches;
			// otherwise the value must equal the default namespace, ignoring case.
			if (context.GetScope() == null)
			{
				return true;
			}

			if (!context.GetScope().GetNamespaces().HasDefaultNamespace())
			{
				return true;
			}

			string defaultNamespace = context.GetScope().GetNamespaces().DefaultNamespace();

			return value.Equals(defaultNamespace, StringComparison.OrdinalIgnoreCase);
		}
	}

	private class MatchEmptyName : MatchStrategy
	{
		public MatchEmptyName()
		{
		}

		public override bool IsMatch(string value, MatchContext context)
		{
			return string.IsNullOrEmpty(value);
		}
	}

	private class MatchBoundPrefix : MatchStrategy
	{
		private string prefix;

		public MatchBoundPrefix(string prefix)
		{
			this.prefix = prefix;
		}

		public override bool IsMatch(string value, MatchContext context)
		{
			// A prefix that is not bound in the current scope never matches; a bound one compares
			// its namespace with the value, ignoring case.
			if (!context.GetScope().GetNamespaces().HasPrefix(prefix))
			{
				return false;
			}

			string boundNamespace = context.GetScope().GetNamespaces().LookupNamespace(prefix);

			return value.Equals(boundNamespace, StringComparison.OrdinalIgnoreCase);
		}
	}
}
