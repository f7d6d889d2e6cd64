/*
 * Parses a column-rule shorthand into up to three components by sorting each token, by its kind,
 * into a style, color or width sub-property. CreateItems supplies the initial style, black color
 * and initial width. Because ParseValues routes each token by kind alone, the order in which the
 * tokens are written does not decide which component they become.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleProperty : MultiValueProperty
{
	internal ColumnRuleProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.ColumnRule, keyword, tokens)
	{
	}

	private ColumnRuleProperty()
	{
	}

	protected override ComponentList ParseValues(IList<Token> tokens, ComponentList items)
	{
		// An empty value list is rejected. The exception is built from the reader because there is
		// no token to name.
		if (tokens.Count == 0)
		{
			throw new UnexpectedTokenException(Reader());
		}
		int count = 0;
		foreach (Token token in tokens)
		{
			// The fourth token throws, so "solid red thin 2px" fails on "2px" after the first
			// three are added.
			if (count == 3)
			{
				throw new UnexpectedTokenException(token);
			}
			items.Add(ParseComponent(token));
			count++;
		}
		return items;
	}

	protected override ComponentList CreateItems()
	{
		ComponentList items = new ComponentList();
		items.Add(ColumnRuleStyleProperty.InitialColumnRuleStyle());
		items.Add(ColumnRuleColorProperty.FromColor(System.Drawing.Color.Black));
		items.Add(ColumnRuleWidthProperty.Initial());
		return items;
	}

	private CssProperty ParseComponent(Token token)
	{
		switch (token.Kind)
		{
		case TokenType.Hexcolor:
		case TokenType.Color:
		// A plain identifier is treated as a color name and left to the color sub-property to
		// accept or reject.
		case TokenType.Ident:
			return new ColumnRuleColorProperty(Reader(), new Token[] { token });
		case TokenType.KeywordNone:
		case TokenType.KeywordHidden:
		case TokenType.KeywordDotted:
		case TokenType.KeywordDashed:
		case TokenType.KeywordSolid:
		case TokenType.KeywordDouble:
		case TokenType.KeywordGroove:
		case TokenType.KeywordRidge:
		case TokenType.KeywordInset:
		case TokenType.KeywordOutset:
			return new ColumnRuleStyleProperty(Reader(), new Token[] { token });
		case TokenType.KeywordThin:
		case TokenType.KeywordThick:
		case TokenType.KeywordMedium:
		case TokenType.Number:
		case TokenType.ValueEms:
		case TokenType.ValueExs:
		case TokenType.ValuePx:
		case TokenType.ValueCm:
		case TokenType.ValueMm:
		case TokenType.ValueIn:
		case TokenType.ValuePt:
		case TokenType.ValuePc:
			return new ColumnRuleWidthProperty(Reader(), new Token[] { token });
		default:
			throw new UnexpectedTokenException(token);
		}
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new ColumnRuleProperty();
	}
}
