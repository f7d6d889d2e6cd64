/*
 * Extracts the address from a url(...) or local(...) token by removing the function prefix, a
 * trailing '(' and any surrounding quotes.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class UrlValueParser : ValueParser<string>
{
	public override bool TryParse(TokenReader reader, out string value)
	{
		value = reader.GetValue();
		// The prefix is removed only when it matches the token type, so other tokens keep their
		// value apart from the final trimming.
		if (reader.GetTokenType() == TokenType.Url)
		{
			if (value.StartsWith("url("))
			{
				value = value.Substring(4);
			}
		}
		else if (reader.GetTokenType() == TokenType.KeywordLocalUri)
		{
			if (value.StartsWith("local("))
			{
				value = value.Substring(6);
			}
		}
		if (value.EndsWith("("))
		{
			value = value.Substring(0, value.Length - 1);
		}
		// Trim removes every leading and trailing single or double quote, so "'a.png'" and
		// "\"a.png'" both become a.png.
		value = value.Trim('\'', '"');
		return true;
	}

	public override string Parse(TokenReader reader)
	{
		if (!TryParse(reader, out string value))
		{
			throw new CssParseException(reader);
		}
		return value;
	}
}
