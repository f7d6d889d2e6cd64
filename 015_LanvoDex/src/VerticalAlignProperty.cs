/*
 * Parses a VerticalAlign declaration into a VerticalAlignStyle that holds either one of eight
 * keywords or a CSS length, built from the validated first token. Keyword tokens go through the
 * registered VerticalAlign converter, and every other token kind is tried as a length. A failure
 * in either path throws UnexpectedTokenException, and the default is the baseline style.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class VerticalAlignProperty : CssPropertyValue<VerticalAlignStyle>
{
	internal VerticalAlignProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.VerticalAlign, token, values)
	{
	}

	internal VerticalAlignProperty(VerticalAlignStyle value) : base(PropertyType.VerticalAlign, value)
	{
	}

	private VerticalAlignProperty()
	{
	}

	/// <summary>
	/// One of the keywords top, bottom, baseline, middle, sub, super, text-top, text-bottom, or a length.
	/// </summary>
	internal override VerticalAlignStyle ParseValue(System.Collections.Generic.IList<Token> values)
	{
		DeclarationValues declaration = new DeclarationValues(Reader(), values);
		declaration.Validate();
		Token token = declaration.FirstValue;
		switch (token.Kind)
		{
			case TokenType.KeywordTop:
			case TokenType.KeywordBottom:
			case TokenType.KeywordBaseline:
			case TokenType.KeywordMiddle:
			case TokenType.KeywordSub:
			case TokenType.KeywordSuper:
			case TokenType.KeywordTextTop:
			case TokenType.KeywordTextBottom:
				VerticalAlign keyword;
				// A keyword token that the converter rejects throws right away; it is never
				// retried as a length.
				if (CssConverterRegistry.GetConverter<VerticalAlign>().TryParse(token, out keyword))
				{
					return new VerticalAlignStyle(token, keyword);
				}
				throw new UnexpectedTokenException(token);
		}
		CssLength length;
		// Reached only for token kinds outside the eight keyword cases.
		if (new CssValueParser().TryParse(token, out length))
		{
			return new VerticalAlignStyle(token, length);
		}
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<VerticalAlignStyle> CreateInstance()
	{
		return new VerticalAlignProperty();
	}

	public static VerticalAlignProperty CreateDefault()
	{
		return new VerticalAlignProperty(VerticalAlignStyle.CreateBaseline());
	}
}
