/*
 * Selector that takes one argument and matches elements by a value resolved through the element
 * and its ancestors. The constructor checks the argument. Matches compares the value that
 * InheritedValue finds for the element with the selector's first name, lowercased. InheritedValue
 * returns an accepted attribute value from the nearest element that has one, and a fixed fallback
 * once no element parent is left.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Dom;

internal class TagNameSelector : CssSelectorList
{
    public TagNameSelector(CssToken token, IList<CssToken> arguments)
		: base(token, arguments)
    {
		int num = 5;
		// Zero or several arguments are rejected with the selector's own token as the error
		// position.
		if (arguments.Count != 1)
		{
			throw new CssUnexpectedTokenException(token);
		}
		// The argument is lowercased before checking, so upper and lower case spellings are
		// accepted alike. An unaccepted value is reported at the argument token itself.
		string text = arguments[0].Value.ToLower();
		if (text != PdfNamedAction.b("", num)
			&& text != PdfNamedAction.b("", num)
			&& text != PdfNamedAction.b("", num))
		{
			throw new CssUnexpectedTokenException(arguments[0]);
		}
	}

    internal override bool Matches(MatchContext context)
    {
		int num = 14;
		string text = InheritedValue(context.Element);
		string text2 = this.GetSelectorNames()[0].ToLower();
		// The resolved value is compared as is, with no lowercasing. Only the selector name is
		// lowercased.
		if (text.Equals(text2))
		{
			return true;
		}
		if (text.Equals(PdfNamedAction.b("", num)) && text2.Equals(PdfNamedAction.b("", num)))
		{
			return true;
		}
		return false;
    }

    /// <summary>
    /// Recurses once per ancestor, so the depth equals the number of element ancestors.
    /// </summary>
    private static string InheritedValue(ElementNode2 element)
    {
		int num = 2;
		if (ActionFilterBase.HasAttribute(element, PdfNamedAction.b("", num)))
		{
			string text = ActionFilterBase.GetAttributeValue(element, PdfNamedAction.b("", num));
			// An attribute whose value is not accepted is ignored, and the search goes on to the
			// parent.
			if (text == PdfNamedAction.b("", num)
				|| text == PdfNamedAction.b("", num)
				|| text == PdfNamedAction.b("", num))
			{
				return text;
			}
		}
		// A missing or non-element parent, such as the document, ends the climb with the fallback
		// value.
		if (element.GetParentNode() == null || element.GetParentNode().GetNodeType() != NodeType.Element)
		{
			return PdfNamedAction.b("", num);
		}
		return TagNameSelector.InheritedValue(element.GetParentNode() as ElementNode2);
	}
}
