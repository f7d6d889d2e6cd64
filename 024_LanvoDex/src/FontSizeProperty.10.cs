/*
 * Holds the font-size longhand and turns its tokens into a FontSizeValue made from an absolute
 * keyword, a relative keyword or a dimension. FontProperty's shorthand parser builds it from one
 * token at a time and treats a thrown CssParseException as no match.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssProperty2<FontSizeValue>
{
	internal FontSizeProperty(CssValue source, IList<CssValue> values) : base(PropertyType.FontSize, source, values)
	{
	}
	internal FontSizeProperty(FontSizeValue value) : base(PropertyType.FontSize, value)
	{
	}
	private FontSizeProperty()
	{
	}
	/// <summary>
	/// Only the first token is read and later ones are ignored; an empty list throws with the
	/// property's source.
	/// </summary>
	internal override FontSizeValue Compute(IList<CssValue> values)
	{
		if (values.Count == 0)
		{
			throw new CssParseException(ivs());
		}
		CssValue value = values[0];
		TokenType tokenType = value.xos();
		// The eight absolute size keyword token types go only through the AbsoluteFontSize enum
		// parser. A failure there throws rather than falling through to the dimension parser.
		if (tokenType == TokenType.KeywordMedium || tokenType == TokenType.KeywordXXSmall || tokenType == TokenType.KeywordXSmall || tokenType == TokenType.KeywordSmall || tokenType == TokenType.KeywordLarge || tokenType == TokenType.KeywordXLarge || tokenType == TokenType.KeywordXXLarge || tokenType == TokenType.KeywordXXXLarge)
		{
			AbsoluteFontSize absoluteSize = default(AbsoluteFontSize);
			if (new EnumParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(value, out absoluteSize))
			{
				return new FontSizeValue(value, absoluteSize);
			}
			throw new CssParseException(value);
		}
		// The larger and smaller keywords are mapped through RelativeFontSize instead.
		if (tokenType == TokenType.KeywordLarger || tokenType == TokenType.KeywordSmaller)
		{
			RelativeFontSize relativeSize = default(RelativeFontSize);
			if (new EnumParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(value, out relativeSize))
			{
				return new FontSizeValue(value, relativeSize);
			}
			throw new CssParseException(value);
		}
		// Any other token must parse as a dimension through AbsoluteFontSizeParser; otherwise the
		// token itself is reported in the exception.
		CssDimension dimension = default(CssDimension);
		if (new AbsoluteFontSizeParser().__n5feceb66ffc86f38d952786c(value, out dimension))
		{
			return new FontSizeValue(value, dimension);
		}
		throw new CssParseException(value);
	}
	protected override CssProperty2<FontSizeValue> Create()
	{
		return new FontSizeProperty();
	}
	/// <summary>
	/// Each call returns a new instance around FontSizeValue.iuv(); FontProperty.DefaultValues
	/// relies on it for the shorthand's default size.
	/// </summary>
	public static FontSizeProperty InitialValue()
	{
		return new FontSizeProperty(FontSizeValue.iuv());
	}
}
