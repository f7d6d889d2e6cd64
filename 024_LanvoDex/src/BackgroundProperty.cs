/*
 * Parses a list of text-decoration tokens into up to four grouped values. Color-like tokens, line
 * keywords, style keywords and skip keywords each go into their own list, and each list that is
 * not empty becomes one value appended to A_1. Any other token type stops parsing with an
 * exception naming that token.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : AnimationPropertyBase
{
	internal BackgroundProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.Background, A_0, A_1)
	{
	}

	private BackgroundProperty()
	{
	}

	protected override PropertyList2 ParseValues(IList<CssTokenReader> A_0, PropertyList2 A_1)
	{
		// An empty token list is rejected before sorting, so A_1 never receives an empty group.
		if (A_0.Count == 0)
		{
			throw new UrlParseException(jrp());
		}
		IList<CssTokenReader> list = new List<CssTokenReader>();
		IList<CssTokenReader> list2 = new List<CssTokenReader>();
		IList<CssTokenReader> list3 = new List<CssTokenReader>();
		IList<CssTokenReader> list4 = new List<CssTokenReader>();
		// Tokens of one group may repeat and may be mixed with other groups; for example
		// "underline red overline" puts both line keywords into list2 and red into list.
		for (int i = 0; i < A_0.Count; i++)
		{
			CssTokenReader token = A_0[i];
			TokenType token_ty = token.zcw();
			switch (token_ty)
			{
			case TokenType.Ident:
			case TokenType.Hexcolor:
			case TokenType.Color:
				list.Add(token);
				break;
			case TokenType.KeywordNone:
			case TokenType.KeywordUnderline:
			case TokenType.KeywordOverline:
			case TokenType.KeywordLineThrough:
			case TokenType.KeywordBlink:
				list2.Add(token);
				break;
			case TokenType.KeywordSolid:
			case TokenType.KeywordDouble:
			case TokenType.KeywordDotted:
			case TokenType.KeywordDashed:
			case TokenType.KeywordWavy:
				list3.Add(token);
				break;
			case TokenType.KeywordObjects:
			case TokenType.KeywordSpaces:
			case TokenType.KeywordInk:
			case TokenType.KeywordEdges:
				list4.Add(token);
				break;
			// All Adds to A_1 happen after this loop, so an invalid token leaves A_1 unchanged.
			default:
				throw new UrlParseException(token);
			}
		}
		// Output order is always color, line, style, skip, whatever the input order; groups with
		// no tokens are left out.
		if (list.Count > 0)
		{
			A_1.Add(new DecorationColorValue(jrp(), list));
		}
		if (list2.Count > 0)
		{
			A_1.Add(new DecorationLineValue(jrp(), list2));
		}
		if (list3.Count > 0)
		{
			A_1.Add(new DecorationStyleKind(jrp(), list3));
		}
		if (list4.Count > 0)
		{
			A_1.Add(new DecorationSkipKind(jrp(), list4));
		}
		return A_1;
	}

	/// <summary>
	/// Supplies one default per group, in the same order ParseValues uses; the color default is
	/// black (see DecorationColorValue.CreateDefault).
	/// </summary>
	protected override PropertyList2 GetInitialValues()
	{
		return new PropertyList2
		{
			DecorationColorValue.CreateDefault(),
			DecorationLineValue.CreateNone(),
			DecorationStyleKind.alni(),
			DecorationSkipKind.ankg()
		};
	}

	protected override TypedCssProperty<CssNode> CreateEmpty()
	{
		return new BackgroundProperty();
	}
}
