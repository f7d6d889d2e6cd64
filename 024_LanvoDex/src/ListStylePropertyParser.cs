/*
 * Parses the list-style shorthand by sorting each token by its type into an image, position or
 * style type value, adding each to the given list and failing on any other token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStylePropertyParser : CssPropertyParser {
	internal ListStylePropertyParser(CssTokenReader nameToken, IList<CssTokenReader> tokens)
		: base(PropertyType.ListStyle, nameToken, tokens)
	{
	}

	private ListStylePropertyParser()
	{
	}

	protected override ValueList ParseValues(IList<CssTokenReader> tokens, ValueList values)
	{
		// A list that allows no values is rejected at the property name token before any token is
		// read.
		if (values.GetMaxCount() == 0)
		{
			throw new ParseException(GetNameToken());
		}
		foreach (CssTokenReader token in tokens)
		{
			TokenType type = token.GetTokenType();
			switch (type)
			{
			case TokenType.Url:
			// none is taken as the image value, never as a style type.
			case TokenType.KeywordNone:
				values.Add((CssPropertyHandler)new ListImageValue(GetNameToken(), new List<CssTokenReader>
				{
					token
				}));
				break;
			case TokenType.KeywordInside:
			case TokenType.KeywordOutside:
				values.Add((CssPropertyHandler)new ListPositionValue(GetNameToken(), new List<CssTokenReader>
				{
					token
				}));
				break;
			case TokenType.KeywordDisc:
			case TokenType.KeywordCircle:
			case TokenType.KeywordSquare:
			case TokenType.KeywordDecimal:
			case TokenType.KeywordDecimalLeadingZero:
			case TokenType.KeywordLowerRoman:
			case TokenType.KeywordUpperRoman:
			case TokenType.KeywordLowerGreek:
			case TokenType.KeywordLowerLatin:
			case TokenType.KeywordUpperLatin:
			case TokenType.KeywordArmenian:
			case TokenType.KeywordGeorgian:
			case TokenType.KeywordLowerAlpha:
			case TokenType.KeywordUpperAlpha:
				values.Add((CssPropertyHandler)new ListStyleTypeValue(GetNameToken(), new List<CssTokenReader>
				{
					token
				}));
				break;
			default:
				// Any token not listed, such as an unknown keyword, stops parsing with an
				// exception at that token.
				throw new ParseException(token);
			}
		}
		return values;
	}

	protected override ValueList DefaultValues()
	{
		// Defaults are type, position, image, in that order.
		return new ValueList
		{
			(CssPropertyHandler)ListStyleTypeValue.CreateDefault(),
			(CssPropertyHandler)ListPositionValue.CreateDefault(),
			(CssPropertyHandler)ListImageValue.CreateDefault()
		};
	}

	protected override CssProperty<ICssNode> CreateParser()
	{
		// Returns a fresh instance built through the private constructor, with no name token or
		// tokens.
		return new ListStylePropertyParser();
	}
}
