/*
 * Maps TextAlignLast values to and from keyword text and tokenizer tokens through the CssProperty
 * overrides. ToKeyword and TryParseKeyword convert between enum values and strings, while
 * TryParseToken works from the kind of token the reader is on. None of the methods keeps state
 * between calls.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class CssTextAlignLast : CssProperty<TextAlignLast>
{
	public override string ToKeyword(TextAlignLast value)
	{
		// Each of the seven named members returns a fixed string; any other value falls to default
		// and throws ArgumentException.
		switch (value)
		{
			case TextAlignLast.Auto:
				return PdfNamedAction.b("688桁栁濎檿", 0);
            case TextAlignLast.Start:
                return PdfNamedAction.b("688楣槪濎樸橳", 0);
			case TextAlignLast.End:
				return PdfNamedAction.b("688垤杊濎", 0);
			case TextAlignLast.Left:
				return PdfNamedAction.b("688枒紘濎", 0);
			case TextAlignLast.Right:
				return PdfNamedAction.b("688柅焙濎", 0);
			case TextAlignLast.Center:
				return PdfNamedAction.b("688橢楙濎", 0);
			case TextAlignLast.Justify:
				return PdfNamedAction.b("688槻欒濎", 0);
			default:
				throw new ArgumentException(PdfNamedAction.b("暯暇跞缪織暎橪木徹旍杳壒", 0));
		}
	}

	public override bool TryParseKeyword(string s, out TextAlignLast result)
	{
		// The input is lowercased once and then compared against each candidate in sequence; the
		// first equal candidate sets result and returns true. A null s throws
		// NullReferenceException before any comparison.
		string value = s.ToLower();
		if (value == PdfNamedAction.b("688桁栁濎檿", 7))
		{
			result = TextAlignLast.Auto;
			return true;
		}
		if (value == PdfNamedAction.b("688枒紘濎", 7))
		{
			result = TextAlignLast.Left;
			return true;
		}
		if (value == PdfNamedAction.b("688橢楙濎", 7))
		{
			result = TextAlignLast.Center;
			return true;
		}
		if (value == PdfNamedAction.b("688氍楙濎", 7))
		{
			result = TextAlignLast.Right;
			return true;
		}
		if (value == PdfNamedAction.b("688橢召濎", 7))
		{
			result = TextAlignLast.Justify;
			return true;
		}
		if (value == PdfNamedAction.b("688柅焙濎", 7))
		{
			result = TextAlignLast.Start;
			return true;
		}
		if (value == PdfNamedAction.b("688楣槪濎樸橳", 7))
		{
			result = TextAlignLast.End;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("暯暇跞缪織暎橪木徹旍杳壒", 7));
	}

	public override bool TryParseToken(TokenReader css, out TextAlignLast result)
	{
		// Seven keyword token kinds map directly to enum members, and every other kind falls
		// through to the failure path.
		switch (css.Type)
		{
			case TokenType.KeywordAuto:                    
				result = TextAlignLast.Auto;
				return true;
			case TokenType.KeywordLeft:
				result = TextAlignLast.Left;
				return true;
			case TokenType.KeywordCenter:
				result = TextAlignLast.Center;
				return true;
			case TokenType.KeywordRight:
				result = TextAlignLast.Right;
				return true;
			case TokenType.KeywordJustify:
				result = TextAlignLast.Justify;
				return true;
			case TokenType.KeywordStart:
				result = TextAlignLast.Start;
				return true;
			case TokenType.KeywordEnd:
				result = TextAlignLast.End;
				return true;
            default:
                break;
		}
		// Auto is assigned only because an out parameter must be set on every path; the false
		// return is what tells the caller that no keyword token matched.
		result = TextAlignLast.Auto;
		return false;
	}
}
