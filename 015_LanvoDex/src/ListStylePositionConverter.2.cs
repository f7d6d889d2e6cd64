/*
 * Converts the list-style position enum to and from plain text and parser tokens. Format maps each
 * of the two values to a fixed string and throws for any other value. TryParse lowercases the
 * input, compares it against two fixed strings and throws when neither matches. TryParseToken
 * switches on the reader's current token type and returns false for every other token.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStylePositionConverter : EnumConverter<ListStylePosition>
{
	public override string Format(ListStylePosition value)
	{
		switch (value)
		{
		case ListStylePosition.Outside:
			return "^|^";
		case ListStylePosition.Inside:
			return "";
		}
		throw new ArgumentException("task.algorithm1383.css.CStringEnumConverter_No_Valid_Value_Found");
	}

	public override bool TryParse(string text, out ListStylePosition result)
	{
		int key = 16;
		string b = text.ToLower();
		if (b == null)
		{
			throw new ArgumentException("task.algorithm1385.css.CStringCaseInsensitiveEnumConverter_No_Valid_Value_Found");
		}
		if (b == "task.algorithm1381.css.CStringCaseInsensitiveEnumConverter_Inside")
		{
			result = ListStylePosition.Inside;
			return true;
		}
		if (b == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = ListStylePosition.Outside;
			return true;
		}
		throw new ArgumentException("task.algorithm1385.css.CStringCaseInsensitiveEnumConverter_No_Valid_Value_Found");
	}

	public override bool TryParseToken(TokenReader reader, out ListStylePosition result)
	{
		TokenType tokenType = reader.GetTokenType();
		switch (tokenType)
		{
		case TokenType.KeywordOutside:
			result = ListStylePosition.Outside;
			return true;
		case TokenType.KeywordInside:
			result = ListStylePosition.Inside;
			return true;
		}
		// An out parameter must be assigned on every path, so Outside is set here even though
		// false tells the caller nothing was matched.
		result = ListStylePosition.Outside;
		return false;
	}
}
