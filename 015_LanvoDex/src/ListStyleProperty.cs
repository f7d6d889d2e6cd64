/*
 * Parses a list-style shorthand by routing each token, by its kind, to an image, position or type
 * sub-property and appending it to a component list. CreateItems seeds that list with the initial
 * type, position and image, so each part has a starting value before parsing adds to it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyleProperty : MultiValueProperty
{
	internal ListStyleProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.ListStyle, keyword, tokens)
	{
	}

	private ListStyleProperty()
	{
	}

	protected override ComponentList ParseValues(IList<Token> tokens, ComponentList items)
	{
		if (items.ItemCount() == 0)
		{
			throw new UnexpectedTokenException(Reader());
		}
		foreach (Token token in tokens)
		{
			switch (token.Kind)
			{
			// Url and none both go to the image sub-property, so "none" is read as "no image"
			// rather than "no marker type".
			case TokenType.Url:
			case TokenType.KeywordNone:
				items.Add(new ListStyleImageProperty(Reader(), new Token[] { token }));
				break;
			case TokenType.KeywordOutside:
			case TokenType.KeywordInside:
				items.Add(new ListStylePositionProperty(Reader(), new Token[] { token }));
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
				items.Add(new ListStyleTypeProperty(Reader(), new Token[] { token }));
				break;
			// This method sets no limit on how many tokens are taken, so each repeated token
			// appends another entry. Any other kind throws with that token.
			default:
				throw new UnexpectedTokenException(token);
			}
		}
		return items;
	}

	protected override ComponentList CreateItems()
	{
		ComponentList items = new ComponentList();
		items.Add(ListStyleTypeProperty.Initial());
		items.Add(ListStylePositionProperty.Initial());
		items.Add(ListStyleImageProperty.CreateDefault());
		return items;
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new ListStyleProperty();
	}
}
