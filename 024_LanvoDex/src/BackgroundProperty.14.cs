/*
 * Parses a shorthand value into up to four sub-properties by sorting its tokens on their
 * TokenType: color-like tokens, line keywords (none, underline, overline, line-through, blink),
 * style keywords (dotted, dashed, solid, double, wavy) and skip keywords (objects, spaces, ink,
 * edges). ParseValue fills the components list it is given, and DefaultComponents supplies one
 * default per group when no value was parsed. CreateInstance lets the base class get a fresh,
 * empty instance of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : CssShorthandProperty
{
	internal BackgroundProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.Background, nameToken, valueTokens)
	{
	}

	private BackgroundProperty()
	{
	}

	protected override ComponentList ParseValue(IList<CssToken> tokens, ComponentList components)
	{
		// An empty value is rejected outright rather than falling back to the defaults.
		if (tokens.Count == 0)
		{
			throw new CssParseException(itj());
		}
		IList<CssToken> colorTokens = new List<CssToken>();
		IList<CssToken> lineTokens = new List<CssToken>();
		IList<CssToken> styleTokens = new List<CssToken>();
		IList<CssToken> skipTokens = new List<CssToken>();
		// Tokens are only collected here, so tokens of the same group end up in one component
		// whatever their position; for example "wavy red underline" yields one color, one line and
		// one style component.
		for (int i = 0; i < tokens.Count; i++)
		{
			CssToken token = tokens[i];
			switch (token.xmi())
			{
			case TokenType.Ident:
			case TokenType.Hexcolor:
			case TokenType.Color:
				colorTokens.Add(token);
				break;
			case TokenType.KeywordNone:
			case TokenType.KeywordUnderline:
			case TokenType.KeywordOverline:
			case TokenType.KeywordLineThrough:
			case TokenType.KeywordBlink:
				lineTokens.Add(token);
				break;
			case TokenType.KeywordDotted:
			case TokenType.KeywordDashed:
			case TokenType.KeywordSolid:
			case TokenType.KeywordDouble:
			case TokenType.KeywordWavy:
				styleTokens.Add(token);
				break;
			case TokenType.KeywordObjects:
			case TokenType.KeywordSpaces:
			case TokenType.KeywordInk:
			case TokenType.KeywordEdges:
				skipTokens.Add(token);
				break;
			// Any token type outside the four groups aborts the whole parse at that token.
			default:
				throw new CssParseException(token);
			}
		}
		// Components are appended in a fixed order (color, line, style, skip), not in input order,
		// and a group with no tokens adds nothing.
		if (colorTokens.Count > 0)
		{
			components.Add(new TextDecorationColorProperty(itj(), colorTokens));
		}
		if (lineTokens.Count > 0)
		{
			components.Add(new ImageComponent(itj(), lineTokens));
		}
		if (styleTokens.Count > 0)
		{
			components.Add(new PositionComponent(itj(), styleTokens));
		}
		if (skipTokens.Count > 0)
		{
			components.Add(new TextDecorationSkipProperty(itj(), skipTokens));
		}
		return components;
	}

	/// <summary>
	/// Provides one default per group, in the same order that ParseValue appends them.
	/// </summary>
	protected override ComponentList DefaultComponents()
	{
		return new ComponentList
		{
			TextDecorationColorProperty.CreateDefault(),
			ImageComponent.alcd(),
			PositionComponent.ajgw(),
			TextDecorationSkipProperty.CreateObjectsInstance()
		};
	}

	protected override PropertyBase<AnyValue> CreateInstance()
	{
		return new BackgroundProperty();
	}
}
