/*
 * Converts ruby-align values between the RubyAlign enum, CSS keyword text and lexer tokens. ToText
 * writes an enum member as its keyword constant. TryParseToken maps the reader's current token
 * type without throwing. TryParse looks up the lowercased string in a keyword-to-index dictionary
 * that is built on the first call, stored in NamedActionTable.RubyAlignIndex and reused by later
 * calls.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RubyAlignConverter : EnumParserBase<RubyAlign>
{
	public override string ToText(RubyAlign value)
	{
		switch (value)
		{
		case RubyAlign.Left:
			return CssConstants.Left;
		case RubyAlign.Center:
			return CssConstants.Center;
		case RubyAlign.Right:
			return CssConstants.Right;
		case RubyAlign.DistributeLetter:
			return CssConstants.DistributeLetter;
		case RubyAlign.DistributeSpace:
			return CssConstants.DistributeSpace;
		case RubyAlign.LineEdge:
			return CssConstants.LineEdge;
		case RubyAlign.Auto:
			return CssConstants.Auto;
		default:
			// Only values outside the seven listed members reach this branch, for example an
			// integer cast to RubyAlign.
			throw new ArgumentException("value");
		}
	}

	public override bool TryParseToken(TokenReader source, out RubyAlign value)
	{
		switch (source.GetTokenType())
		{
		case TokenType.KeywordLeft:
			value = RubyAlign.Left;
			return true;
		case TokenType.KeywordCenter:
			value = RubyAlign.Center;
			return true;
		case TokenType.KeywordRight:
			value = RubyAlign.Right;
			return true;
		case TokenType.KeywordDistributeLetter:
			value = RubyAlign.DistributeLetter;
			return true;
		case TokenType.KeywordDistributeSpace:
			value = RubyAlign.DistributeSpace;
			return true;
		case TokenType.KeywordLineEdge:
			value = RubyAlign.LineEdge;
			return true;
		case TokenType.KeywordAuto:
			value = RubyAlign.Auto;
			return true;
		// An unknown token returns false and leaves Auto in value, so callers must check the
		// result, not the output.
		default:
			value = RubyAlign.Auto;
			return false;
		}
	}

	public override bool TryParse(string source, out RubyAlign value)
	{
		// The input is lowercased before lookup, but the dictionary then compares keys exactly, so
		// matching ignores case only if the stored constants are lowercase.
		string key = source.ToLower();
		if (NamedActionTable.RubyAlignIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(0x7);
			dictionary.Add(CssConstants.Start, 0);
			dictionary.Add(CssConstants.Left, 1);
			dictionary.Add(CssConstants.Center, 2);
			dictionary.Add(CssConstants.Right, 3);
			dictionary.Add(CssConstants.DistributeLetter, 4);
			dictionary.Add(CssConstants.DistributeSpace, 5);
			dictionary.Add(CssConstants.LineEdge, 6);
			NamedActionTable.RubyAlignIndex = dictionary;
		}
		int index;
		// A string missing from the table throws here instead of returning false, unlike
		// TryParseToken.
		if (!NamedActionTable.RubyAlignIndex.TryGetValue(key, out index))
		{
			throw new ArgumentException("source");
		}
		switch (index)
		{
		// Index 0 comes from the Start keyword, so "start" parses as Auto.
		case 0:
			value = RubyAlign.Auto;
			return true;
		case 1:
			value = RubyAlign.Left;
			return true;
		case 2:
			value = RubyAlign.Center;
			return true;
		case 3:
			value = RubyAlign.Right;
			return true;
		case 4:
			value = RubyAlign.DistributeLetter;
			return true;
		case 5:
			value = RubyAlign.DistributeSpace;
			return true;
		case 6:
			value = RubyAlign.LineEdge;
			return true;
		default:
			throw new ArgumentException("source");
		}
	}
}
