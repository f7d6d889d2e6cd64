/*
 * Turns a stream of CSS selector tokens into a tree of CssSelector objects. ParseSelectorGroup
 * splits a comma-separated group, ParseComplexSelector joins compound selectors with combinators,
 * ParseCompoundSelector chains simple selectors, and ParseSimpleSelector handles one token,
 * recursing for negation and delegating to ParseFunctionArguments and ParseAttribute. All of them
 * share the stream's position: each reads the current token through apgd() and stops on the token
 * that ended its part, which the caller then inspects.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SelectorParser
{
	public IList<CssSelector> ParseSelectorGroup(TokenStream stream)
	{
		List<CssSelector> selectors = new List<CssSelector>();
		// Each pass parses one selector; a LeftCurlyBracket after it ends the group, any other
		// token is stepped past with MoveNext, and the loop also ends when MoveNext returns false.
		do
		{
			CssSelector selector = ParseComplexSelector(stream);
			// Null means the first token was already a separator, such as a leading comma, so it
			// is reported as an error at that token.
			if (selector == null)
			{
				throw new ParseException2(stream.apgd());
			}
			selectors.Add(selector);
			if (TokenType.LeftCurlyBracket == stream.apgd().zcw())
			{
				break;
			}
		}
		while (stream.MoveNext());
		return selectors;
	}

	private CssSelector ParseComplexSelector(TokenStream stream)
	{
		CssSelector selector = ParseCompoundSelector(stream);
		while (true)
		{
			TokenType current = stream.apgd().zcw();
			// A brace or comma directly after the compound ends the complex selector without
			// adding a combinator.
			if (current == TokenType.LeftCurlyBracket || current == TokenType.Comma)
			{
				return selector;
			}
			// Whitespace alone leaves Descendant; a following +, > or ~ replaces it.
			Combinator combinator = Combinator.Descendant;
			if (stream.apgd().zcw() == TokenType.S)
			{
				stream.apgd(true);
			}
			switch (stream.apgd().zcw())
			{
			// Checked again after the whitespace step so that space before a brace or comma does
			// not create a descendant combinator.
			case TokenType.LeftCurlyBracket:
			case TokenType.Comma:
				return selector;
			case TokenType.Plus:
				combinator = Combinator.Sibling;
				stream.apgd(true);
				break;
			case TokenType.GreaterThanSign:
				combinator = Combinator.Child;
				stream.apgd(true);
				break;
			case TokenType.Tilde:
				combinator = Combinator.IndirectSibling;
				stream.apgd(true);
				break;
			}
			// Selectors nest to the left: a > b c gives CombinatorSelector(CombinatorSelector(a,
			// b, Child), c, Descendant).
			selector = new CombinatorSelector(selector, ParseCompoundSelector(stream), combinator);
			current = stream.apgd().zcw();
			if (current == TokenType.LeftCurlyBracket || current == TokenType.Comma)
			{
				return selector;
			}
			// When apgd(true) returns false, the selector built so far is returned.
			if (!stream.apgd(true))
			{
				return selector;
			}
		}
	}

	private CssSelector ParseCompoundSelector(TokenStream stream)
	{
		// Stays null if the first token is a separator or combinator, which ParseSelectorGroup
		// treats as an error.
		CssSelector selector = null;
		while (true)
		{
			CssToken token = stream.apgd();
			switch (token.zcw())
			{
			// These tokens end the compound selector and remain the current token for the caller.
			case TokenType.S:
			case TokenType.Comma:
			case TokenType.LeftCurlyBracket:
			case TokenType.Plus:
			case TokenType.GreaterThanSign:
			case TokenType.Tilde:
				return selector;
			case TokenType.Function:
			case TokenType.Class:
			case TokenType.Type:
			case TokenType.Universal:
			case TokenType.Id:
			case TokenType.Pseudo:
			case TokenType.Attribute:
				break;
			// Any other token type can neither start nor continue a selector.
			default:
				throw new ParseException2(token);
			}
			// Later simple selectors wrap the earlier result, so Type, Class, Id tokens give
			// CompoundSelector(CompoundSelector(type, class), id).
			if (selector != null)
			{
				selector = new CompoundSelector(selector, ParseSimpleSelector(stream));
			}
			else
			{
				selector = ParseSimpleSelector(stream);
			}
			if (!stream.MoveNext())
			{
				return selector;
			}
		}
	}

	private CssSelector ParseSimpleSelector(TokenStream stream)
	{
		CssToken token = stream.apgd();
		switch (token.zcw())
		{
		case TokenType.Function:
			// A function whose name differs from the special name (compared ignoring case) reads
			// its arguments with the NthChildExp pattern passed to apgc before and to apgd after.
			if (!token.zct().Equals(PdfNamedAction.b("", 13), StringComparison.OrdinalIgnoreCase))
			{
				TokenPattern pattern = TokenPattern.ForType(TokenType.NthChildExp);
				stream.apgc(pattern);
				IList<CssToken> arguments = ParseFunctionArguments(stream);
				stream.apgd(pattern);
				return CompositeSelector.CreateWithArguments(token, arguments);
			}
			// Otherwise the argument is a single simple selector wrapped in a NegationSelector,
			// and the token after it must be a right round bracket.
			stream.apgd(true);
			CssSelector negation = new NegationSelector(ParseSimpleSelector(stream));
			stream.apgd(true);
			if (stream.apgd().zcw() == TokenType.RigthRoundBracket)
			{
				return negation;
			}
			throw new ParseException2(stream.apgd());
		case TokenType.Class:
			return CssSelector.CreateChildCombinator(token);
		case TokenType.Type:
			return CssSelector.CreateNthSelector(token);
		case TokenType.Universal:
			return CssSelector.CreateFirstChildSelector(token);
		case TokenType.Id:
			return CssSelector.CreateAdjacentSelector(token);
		case TokenType.Pseudo:
			return CssSelector.CreateSelector(token);
		case TokenType.Attribute:
			AttributeSelector attribute = new AttributeSelector(token);
			// ParseContext is set to AttributeSelector while the bracket body is read and set back
			// to Rules afterwards.
			ParseContext.ajmm(stream, ParseContext.Use.AttributeSelector);
			ParseAttribute(stream, ref attribute);
			ParseContext.ajmm(stream, ParseContext.Use.Rules);
			return attribute;
		default:
			throw new ParseException2(token);
		}
	}

	private static IList<CssToken> ParseFunctionArguments(TokenStream stream)
	{
		CssToken start = stream.apgd();
		List<CssToken> arguments = new List<CssToken>();
		// The value of apgf() is saved, apgc(false) is set for the scan, and the saved value is
		// restored in finally, including when the empty-argument exception is thrown.
		bool previous = stream.apgf();
		stream.apgc(false);
		try
		{
			while (stream.MoveNext())
			{
				CssToken token = stream.apgd();
				if (token.zcw() == TokenType.RigthRoundBracket)
				{
					break;
				}
				// Commas are dropped, so tokens A , B ) yield [A, B]; the closing bracket ends the
				// scan and is not added.
				if (token.zcw() != TokenType.Comma)
				{
					arguments.Add(token);
				}
			}
			// An empty list, as with () or a stream that ends early, is an error reported at the
			// function token.
			if (arguments.Count == 0)
			{
				throw new ParseException2(start);
			}
			return arguments;
		}
		finally
		{
			stream.apgc(previous);
		}
	}

	private static void ParseAttribute(TokenStream stream, ref AttributeSelector attribute)
	{
		// EqualName is the default, kept when no operator token appears inside the brackets.
		attribute.pas(MatchingType.EqualName);
		while (stream.MoveNext())
		{
			CssToken token = stream.apgd();
			if (token.zcw() == TokenType.RigthSquareBracket)
			{
				break;
			}
			switch (token.zcw())
			{
			case TokenType.Ident:
				attribute.pas(token.zcv());
				break;
			case TokenType.String:
				// Trim removes every leading and trailing quote of either kind, so 'x' and "x"
				// both give x.
				attribute.pas(token.zct().Trim('\'', '"'));
				break;
			case TokenType.Equal:
				attribute.pas(MatchingType.EqualValue);
				break;
			case TokenType.InList:
				attribute.pas(MatchingType.InList);
				break;
			case TokenType.Hyphenated:
				attribute.pas(MatchingType.Hyphenated);
				break;
			case TokenType.BeginsWith:
				attribute.pas(MatchingType.BeginsWith);
				break;
			case TokenType.EndsWith:
				attribute.pas(MatchingType.EndsWith);
				break;
			case TokenType.Contains:
				attribute.pas(MatchingType.Contains);
				break;
			default:
				throw new ParseException2(token);
			}
		}
		// Any operator other than EqualName is rejected at the current token when par() is still
		// null.
		if (attribute.pat() != MatchingType.EqualName && attribute.par() == null)
		{
			throw new ParseException2(stream.apgd());
		}
	}
}
