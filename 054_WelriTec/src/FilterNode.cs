/*
 * Builds a tree of filter terms in which each node holds names and child nodes, one combinator (&,
 * comma or |) and a quantifier (*, + or ?). ParseOperator requires a term before an operator and
 * refuses different operators in one node. Matches first looks for a stored name equal to the
 * value, ignoring case, then asks each named flag option from the ParseContext and each child node
 * in turn.
 */
using System;
using System.Collections;
using System.Globalization;

internal class FilterNode
{
	private FilterNode parent;

	private ArrayList children;

	private ObjectKind2 combinator;

	private Quantifier quantifier;

	/// <summary>
	/// Set when AddTerm receives the special term, which is not stored as a child.
	/// </summary>
	private bool matchAll;

	public Quantifier Quantifier
	{
		get
		{
			return quantifier;
		}
	}

	/// <summary>
	/// True only for a node holding the special term and nothing else; a node with no terms at all
	/// reports false.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			if (matchAll)
			{
				return children.Count == 0;
			}
			return false;
		}
	}

	public FilterNode Parent
	{
		get
		{
			return parent;
		}
	}

	public FilterNode(FilterNode parent)
	{
		this.parent = parent;
		children = new ArrayList();
		combinator = ObjectKind2.None;
		quantifier = Quantifier.None;
	}

	public void AddChild(FilterNode child)
	{
		children.Add(child);
	}

	public void AddTerm(string term)
	{
		if (string.Equals(term, WelriTec.BookmarkStart.b("", 3), StringComparison.OrdinalIgnoreCase))
		{
			matchAll = true;
		}
		else
		{
			children.Add(term);
		}
	}

	public void ParseOperator(char symbol)
	{
		if (!matchAll && children.Count == 0)
		{
			throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, WelriTec.BookmarkStart.b("", 7), symbol));
		}
		ObjectKind2 kind = ObjectKind2.None;
		switch (symbol)
		{
		case '&':
			kind = ObjectKind2.And;
			break;
		case ',':
			kind = ObjectKind2.Sequence;
			break;
		case '|':
			kind = ObjectKind2.Or;
			break;
		}
		// A node keeps a single combinator: after '&' a following '|' throws, while repeating '&'
		// is allowed.
		if (combinator != ObjectKind2.None && combinator != kind)
		{
			throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, WelriTec.BookmarkStart.b("", 7), symbol, EnumNameMap.NameFromKind(combinator)));
		}
		combinator = kind;
	}

	public void SetQuantifier(char symbol)
	{
		Quantifier value = Quantifier.None;
		switch (symbol)
		{
		case '*':
			value = Quantifier.ZeroOrMore;
			break;
		case '+':
			value = Quantifier.OneOrMore;
			break;
		case '?':
			value = Quantifier.Optional;
			break;
		}
		quantifier = value;
	}

	public bool Matches(string value, ParseContext context)
	{
		if (context == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
		}
		foreach (object child in children)
		{
			if (child is string && string.Equals((string)child, value, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		// Names resolve to options through the context and only flag options are consulted; a name
		// for which the context returns null is skipped.
		foreach (object child in children)
		{
			string optionName = child as string;
			if (optionName != null)
			{
				CommandOption option = context.ptt(optionName);
				if (option != null && option.IsFlag && option.Matches(value, context))
				{
					return true;
				}
			}
			else
			{
				FilterNode node = (FilterNode)child;
				if (node.Matches(value, context))
				{
					return true;
				}
			}
		}
		return false;
	}
}
