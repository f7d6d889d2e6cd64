/*
 * Turns the first token of a font-size declaration into a FontSizeValue. ParseFontSize branches on
 * that token's type: absolute size keywords go to an AbsoluteFontSize resolver, larger and smaller
 * go to a RelativeFontSize resolver, and any other type goes to NumberParser2 as a length. A
 * failed resolve throws UrlParseException carrying that token.
 */
using System.Collections.Generic;
using RelativeFontSize = LanvoDex.General.Paper.Css.Model.RelativeFontSize;
using AbsoluteFontSize = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;
internal class FontSizeParser : TypedCssProperty<FontSizeValue> {
	internal FontSizeParser(CssTokenReader root, IList<CssTokenReader> more) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontSize, root, more) {
	}
	internal FontSizeParser(FontSizeValue keyframe) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontSize, keyframe) {
	}
	private FontSizeParser() {
	}
	internal override FontSizeValue ParseFontSize(IList<CssTokenReader> input) {
		if (input.Count == 0)
			throw new UrlParseException(jrp());
		// Only the first reader is inspected; any later entries in the list are ignored.
		CssTokenReader last = input[0];
		TokenType item = last.zcw();
		AbsoluteFontSize size;
		RelativeFontSize size2;
		ComputedLength length;
		switch (item) {
		case TokenType.KeywordMedium:
		case TokenType.KeywordXXSmall:
		case TokenType.KeywordXSmall:
		case TokenType.KeywordSmall:
		case TokenType.KeywordLarge:
		case TokenType.KeywordXLarge:
		case TokenType.KeywordXXLarge:
		case TokenType.KeywordXXXLarge:
			{
				ValueTypeResolver<AbsoluteFontSize> parser = new ValueTypeResolver<AbsoluteFontSize>();
				if (!parser.__n5feceb66ffc86f38d952786c(last, out size))
					throw new UrlParseException(last);
				return new FontSizeValue(last, size);
			}
		case TokenType.KeywordLarger:
		case TokenType.KeywordSmaller:
			{
				ValueTypeResolver<RelativeFontSize> parser = new ValueTypeResolver<RelativeFontSize>();
				if (!parser.__n5feceb66ffc86f38d952786c(last, out size2))
					throw new UrlParseException(last);
				return new FontSizeValue(last, size2);
			}
		// Token types not listed above, including non-numeric ones, land here, so an unknown
		// keyword fails inside the length parser.
		default:
			{
				NumberParser2 parser = new NumberParser2();
				if (!parser.__n5feceb66ffc86f38d952786c(last, out length))
					throw new UrlParseException(last);
				return new FontSizeValue(last, length);
			}
		}
	}
	protected override TypedCssProperty<FontSizeValue> CreateEmpty20() {
		return new FontSizeParser();
	}
	/// <summary>
	/// The default value comes from FontSizeValue.CreateMedium and is passed through the keyframe
	/// constructor.
	/// </summary>
	public static FontSizeParser CreateDefault() {
		return new FontSizeParser(FontSizeValue.CreateMedium());
	}
}
