/*
 * Converts the three page policy values Start, First and Last to and from their CSS keywords.
 * ReadPagePolicy takes the next non-whitespace token from a CssTokenReader, ParsePagePolicy
 * matches a string after lowercasing it, and FormatPagePolicy writes the lowercase keyword back.
 * The methods share no state, so they can be called in any order.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class PagePolicyConverter : cValueBind<PagePolicy>
{
	public override bool ReadPagePolicy(CssTokenReader reader, out PagePolicy value)
	{
		// An out parameter must be assigned on every path, so a false return still leaves value as
		// Start.
		value = PagePolicy.Start;
		switch (reader.NextNoneWhiteSpaceToken())
		{
			case TokenType.KeywordFirst:
				{
					value = PagePolicy.First;
					break;
				}
			case TokenType.KeywordLast:
				{
					value = PagePolicy.Last;
					break;
				}
			case TokenType.KeywordStart:
				{
					value = PagePolicy.Start;
					break;
				}
			default:
				{
					return false;
				}
		}
		return true;
	}

	public override string FormatPagePolicy(PagePolicy value)
	{
		switch (value)
		{
			case PagePolicy.Start:
				{
					return "start";
				}
			case PagePolicy.First:
				{
					return "first";
				}
			case PagePolicy.Last:
				{
					return "last";
				}
		}
		throw new ArgumentException("value");
	}

	public override bool ParsePagePolicy(string s, out PagePolicy value)
	{
		switch (s.ToLower())
		{
			case "start":
				{
					value = PagePolicy.Start;
					return true;
				}
			case "first":
				{
					value = PagePolicy.First;
					return true;
				}
			case "last":
				{
					value = PagePolicy.Last;
					return true;
				}
		}
		throw new ArgumentException("str");
	}
}
