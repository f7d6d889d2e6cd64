/*
 * Parses text-emphasis-style by handing the declaration's first value to TextEmphasisValue. The
 * default wraps TextEmphasisValue's none value.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisStyleProperty : CssPropertyValue<TextEmphasisValue>
{
	internal TextEmphasisStyleProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.TextEmphasisStyle, token, tokens)
	{
	}

	/// <summary>
	/// Private, so outside code reaches a value-built instance only through CreateDefault.
	/// </summary>
	private TextEmphasisStyleProperty(TextEmphasisValue value)
		: base(Model.PropertyType.TextEmphasisStyle, value)
	{
	}

	private TextEmphasisStyleProperty()
	{
	}

	internal override TextEmphasisValue ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Unlike the length properties, this performs no Validate call and no token-kind check of
		// its own; TextEmphasisValue interprets the token.
		return new TextEmphasisValue(values.FirstValue);
	}

	protected override CssPropertyValue<TextEmphasisValue> CreateInstance()
	{
		return new TextEmphasisStyleProperty();
	}

	internal static TextEmphasisStyleProperty CreateDefault()
	{
		return new TextEmphasisStyleProperty(TextEmphasisValue.CreateNone());
	}
}
