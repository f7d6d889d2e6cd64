/*
 * Matches a node by its 1-based position among its siblings against the selector's single
 * argument. The constructor checks that argument's token kind or keyword. The expression is parsed
 * on the first match and cached, and MatchNth compares the node's sibling index with it. Matches
 * always counts all siblings from the front.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class NthChildSelector : RuleBase
{
	private ChartSeries expression;

	protected enum Direction
	{
		Forward,
		Backward
	}

	protected enum NthType
	{
		Any,
		Type
	}

	public NthChildSelector(CssToken content, IList<CssToken> args)
		: base(content, args)
	{
		if (args.Count != 1)
		{
			throw new CssParseException(content);
		}

		CssToken token = args[0];

		if (token.TokenKind != TokenType.NthChildExp
		    && !token.Value.Equals("even", StringComparison.OrdinalIgnoreCase)
		    && !token.Value.Equals("odd", StringComparison.OrdinalIgnoreCase)
		    && !token.Value.Equals("nth-keyword", StringComparison.OrdinalIgnoreCase))
		{
			throw new CssParseException(content);
		}
	}

	internal override bool Matches(MatchContext context)
	{
		return MatchNth(context.Node, NthType.Any, Direction.Forward);
	}

	protected bool MatchNth(DomNode node, NthType type, Direction direction)
	{
		// A node with no parent, or whose parent is not an element, never matches.
		if (node.ParentNode == null)
		{
			return false;
		}

		if (node.ParentNode.NodeType != NodeType.Element)
		{
			return false;
		}

		// Parsed once per selector instance, and later calls reuse the cached expression.
		if (expression == null)
		{
			string pattern;

			if (Arguments[0].Equals("even", StringComparison.OrdinalIgnoreCase))
			{
				pattern = "even-pattern";
			}
			else if (Arguments[0].Equals("odd", StringComparison.OrdinalIgnoreCase))
			{
				pattern = "odd-pattern";
			}
			else
			{
				pattern = Arguments[0];
			}

			expression = MatcherFactory.Parse(pattern);
		}

		int index = CountNthSiblingsByType(node, type, direction);

		if (expression is IntegerValue)
		{
			return index == expression.GetInteger();
		}

		if (expression is NameMatchEvaluator)
		{
			return true;
		}

		// The index is bound to the expression's variable. The node matches when the result is
		// non-negative and whole, so 2.0 matches and 1.5 does not.
		var term = new NumericTerm("nth-variable", index);
		double termCount = expression.Evaluate(new NumericTerm[] { term });

		if (termCount < 0d)
		{
			return false;
		}

		return termCount - (int)termCount == 0d; // is integer
	}

	private static int CountNthSiblingsByType(DomNode node, NthType type, Direction direction)
	{
		// Counting starts at 1 for the node itself. Forward adds each earlier sibling and backward
		// adds each later one, so a node with two earlier siblings gets 3 going forward. Type
		// counts only siblings with the same node name.
		int index = 1;

		if (direction == Direction.Forward)
		{
			ContextNode sibling = node;

			while (sibling.PreviousSibling != null)
			{
				sibling = sibling.PreviousSibling;

				if (type == NthType.Any)
				{
					index++;
				}
				else if (type == NthType.Type && node.NodeName.Equals(sibling.NodeName))
				{
					index++;
				}
			}
		}
		else
		{
			ContextNode sibling = node.NextSibling;

			while (sibling != null)
			{
				if (type == NthType.Any)
				{
					index++;
				}
				else if (type == NthType.Type && node.NodeName.Equals(sibling.NodeName))
				{
					index++;
				}

				sibling = sibling.NextSibling;
			}
		}

		return index;
	}
}
