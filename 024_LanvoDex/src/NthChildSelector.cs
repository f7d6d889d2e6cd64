/*
 * Implements nth-style selector matching. The constructor checks that the selector has exactly one
 * argument token. On first match, the argument text is turned into a cached Expression. Each
 * candidate's position is counted by walking sibling links, and that position is tested against
 * the expression.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class NthChildSelector : CompositeSelector
{
	protected enum NthType
	{
		Any,
		Type
	}

	protected enum Direction
	{
		Forward,
		Backward
	}

	private Expression element;

	public NthChildSelector(CssToken attributeToken, IList<CssToken> relativeSelector)
		: base(attributeToken, relativeSelector)
	{
		// Exactly one argument token is accepted; zero or several throw with the selector's own
		// token.
		if (!(relativeSelector.Count == 1)) {
			throw new ParseException2(attributeToken);
		}
		CssToken token = relativeSelector[0];
		// The token passes if it is an NthChildExp, or if its text matches one of the fixed
		// keyword texts, compared case-insensitively.
		if (token.zcw() != TokenType.NthChildExp
			&& !token.zct().Equals("", StringComparison.OrdinalIgnoreCase)
			&& !token.zct().Equals("", StringComparison.OrdinalIgnoreCase)
			&& !token.zct().Equals("", StringComparison.OrdinalIgnoreCase)) {
			throw new ParseException2(attributeToken);
		}
	}

	internal override bool Matches(ContextScope element)
	{
		return this.MatchesNth(element.GetScope(), NthChildSelector.NthType.Any, NthChildSelector.Direction.Forward);
	}

	protected bool MatchesNth(DomNode element, NthChildSelector.NthType nthtype, NthChildSelector.Direction direction)
	{
		if (element.jms() == null) {
			return false;
		}
		if (element.jms().__nb1556dea32e9d0cdbfed038f() != NodeType.Element) {
			return false;
		}
		// The expression is built once from Texts[0], with two special texts replaced by fixed
		// forms, and then reused for every later element.
		if (this.element == null) {
			string text;
			if (Texts[0].Equals("", StringComparison.OrdinalIgnoreCase)) {
				text = "";
			} else if (Texts[0].Equals("", StringComparison.OrdinalIgnoreCase)) {
				text = "";
			} else {
				text = Texts[0];
			}
			this.element = NthTargetFactory.zci(text);
		}
		int position = GetPosition(element, nthtype, direction);
		// A bare number matches only at that exact position. A StringLiteral matches every
		// position.
		if (this.element is NumberLiteral) {
			return position == this.element.EvaluateEmpty();
		}
		if (this.element is StringLiteral) {
			return true;
		}
		NamedNumber b = new NamedNumber("", position);
		// The position is bound as the single NamedNumber. A result of 3.0 matches, while 2.5 or
		// -1 does not; only non-negative whole results count.
		double index = this.element.EvaluateTerms(new NamedNumber[] { b });
		if (index < 0d) {
			return false;
		}
		return index - (int)index == 0d;
	}

	/// <summary>
	/// Counting starts at 1 and adds one per sibling passed. With Forward it walks jmw links from
	/// the child; with Backward it walks jmx links. NthType.Type counts only siblings whose jna
	/// equals the child's. For example, three jmw steps with Any give 4.
	/// </summary>
	private static int GetPosition(DomNode child, NthChildSelector.NthType nthtype, NthChildSelector.Direction direction)
	{
		Node3 sibling = null;
		int index = 1;
		if (direction == NthChildSelector.Direction.Forward) {
			sibling = child;
			while (sibling.jmw() != null) {
				sibling = sibling.jmw();
				if (nthtype == NthChildSelector.NthType.Any) {
					index++;
				} else if (nthtype == NthChildSelector.NthType.Type && child.jna().Equals(sibling.jna())) {
					index++;
				}
			}
		} else {
			sibling = child.jmx();
			while (sibling != null) {
				if (nthtype == NthChildSelector.NthType.Any) {
					index++;
				} else if (nthtype == NthChildSelector.NthType.Type && child.jna().Equals(sibling.jna())) {
					index++;
				}
				sibling = sibling.jmx();
			}
		}
		return index;
	}
}
