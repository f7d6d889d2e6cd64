/*
 * Converts DropInitialBeforeAdjust values to and from CSS keywords in three ways: ToText writes
 * the keyword, TryParse reads a string, and TryParseToken maps the token type that the reader
 * supplies. The two reading paths fail differently: TryParse throws, while TryParseToken returns
 * false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialBeforeAdjustConverter : sprᴊ<DropInitialBeforeAdjust>
{
	public override string ToText(DropInitialBeforeAdjust value)
	{
		// Any value outside the six named members, such as a cast integer, throws
		// ArgumentException.
		return value switch
		{
			DropInitialBeforeAdjust.BeforeEdge => "before-edge", 
			DropInitialBeforeAdjust.TextBeforeEdge => "text-before-edge", 
			DropInitialBeforeAdjust.Middle => "middle", 
			DropInitialBeforeAdjust.Central => "central", 
			DropInitialBeforeAdjust.Hanging => "hanging", 
			DropInitialBeforeAdjust.Mathematical => "mathematical", 
			_ => throw new ArgumentException("DropInitialBeforeAdjust"), 
		};
	}

	public override bool TryParse(string text, out DropInitialBeforeAdjust value)
	{
		// The text is lowercased first, so "Middle" and "MIDDLE" both match; a null text throws
		// NullReferenceException before any case is checked.
		switch (text.ToLower())
		{
		case "before-edge":
			value = DropInitialBeforeAdjust.BeforeEdge;
			return true;
		case "text-before-edge":
			value = DropInitialBeforeAdjust.TextBeforeEdge;
			return true;
		case "central":
			value = DropInitialBeforeAdjust.Central;
			return true;
		case "middle":
			value = DropInitialBeforeAdjust.Middle;
			return true;
		case "hanging":
			value = DropInitialBeforeAdjust.Hanging;
			return true;
		case "mathematical":
			value = DropInitialBeforeAdjust.Mathematical;
			return true;
		// This method never returns false; any unmatched text throws, so callers that expect a
		// false result must catch the exception.
		default:
			throw new ArgumentException("DropInitialBeforeAdjust");
		}
	}

	public override bool TryParseToken(TokenReader reader, out DropInitialBeforeAdjust value)
	{
		// Only the token type from reader.ᜅ() decides the result, and the six keyword types map
		// one to one onto the enum members.
		TokenType tokenType = reader.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordMiddle:
			value = DropInitialBeforeAdjust.Middle;
			return true;
		case TokenType.KeywordCentral:
			value = DropInitialBeforeAdjust.Central;
			return true;
		case TokenType.KeywordBeforeEdge:
			value = DropInitialBeforeAdjust.BeforeEdge;
			return true;
		case TokenType.KeywordMathematical:
			value = DropInitialBeforeAdjust.Mathematical;
			return true;
		case TokenType.KeywordTextBeforeEdge:
			value = DropInitialBeforeAdjust.TextBeforeEdge;
			return true;
		case TokenType.KeywordHanging:
			value = DropInitialBeforeAdjust.Hanging;
			return true;
		// BeforeEdge is assigned only because an out parameter must be set, so callers must check
		// the false result before using value.
		default:
			value = DropInitialBeforeAdjust.BeforeEdge;
			return false;
		}
	}
}
