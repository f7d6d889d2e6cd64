/*
 * Converts between the three TextSpaceCollapse values and text. Serialize returns a
 * PdfNamedAction.b string per value, and TryParse checks lowercased input against Collapse,
 * Preserve, then PreserveBreaks. TryParseToken checks the Collapse keyword first and then switches
 * over the other two.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
class TextSpaceCollapseParser : sprᴊ<TextSpaceCollapse>
{
	public override string Serialize(TextSpaceCollapse value)
	{
		switch (value)
		{
		case TextSpaceCollapse.Collapse:
			return PdfNamedAction.b("", 17);
		case TextSpaceCollapse.Preserve:
			return PdfNamedAction.b("", 17);
		case TextSpaceCollapse.PreserveBreaks:
			return PdfNamedAction.b("", 17);
		default:
			// Values outside the three members end in an ArgumentException.
			throw new ArgumentException(PdfNamedAction.b("", 17));
		}
	}

	public override bool TryParse(string value, out TextSpaceCollapse result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 17))
			{
				result = TextSpaceCollapse.Collapse;
				return true;
			}
			if (text == PdfNamedAction.b("", 17))
			{
				result = TextSpaceCollapse.Preserve;
				return true;
			}
			if (text == PdfNamedAction.b("", 17))
			{
				result = TextSpaceCollapse.PreserveBreaks;
				return true;
			}
		}
		// Input equal to none of the three strings throws ArgumentException, so false is never
		// returned here.
		throw new ArgumentException(PdfNamedAction.b("", 17));
	}

	public override bool TryParseToken(TokenReader reader, out TextSpaceCollapse result)
	{
		TokenType tokenType = reader.ᜅ();
		// Collapse is handled ahead of the switch, and the result matches what a third switch case
		// would give.
		if (tokenType == TokenType.KeywordCollapse)
		{
			result = TextSpaceCollapse.Collapse;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordPreserve:
			result = TextSpaceCollapse.Preserve;
			return true;
		case TokenType.KeywordPreserveBreaks:
			result = TextSpaceCollapse.PreserveBreaks;
			return true;
		default:
			// Collapse fills the out value only because C# requires it, and false signals no
			// match.
			result = TextSpaceCollapse.Collapse;
			return false;
		}
	}
}
