/*
 * Turns a background image declaration into an ImageSourceValue. The none keyword gives the same
 * value that CreateInitial builds, and a url token is resolved through UrlValueParser. Any other
 * token raises UrlParseException.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundImageProperty : TypedCssProperty<ImageSourceValue>
{
	[SpecialName]
	public static BackgroundImageProperty CreateInitial()
	{
		return new BackgroundImageProperty(ImageSourceValue.vgl());
	}

	private BackgroundImageProperty()
	{
	}

	internal BackgroundImageProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.BackgroundImage, name, values)
	{
	}

	internal BackgroundImageProperty(ImageSourceValue value) : base(PropertyType.BackgroundImage, value)
	{
	}

	internal override ImageSourceValue Parse(IList<CssTokenReader> tokens)
	{
		// adwl() and storing adwk() through jrq() both run before adwj() is read, and only that
		// one token decides the result.
		TokenReader reader = new TokenReader(this.jrp(), tokens);
		reader.adwl();
		this.jrq(reader.adwk());
		CssTokenReader token = reader.adwj();
		if (token.zcw() == TokenType.KeywordNone)
		{
			return ImageSourceValue.vgl();
		}
		if (token.zcw() == TokenType.Url)
		{
			string url;
			if (new UrlValueParser().__n5feceb66ffc86f38d952786c(token, out url))
			{
				return new ImageSourceValue(token, url);
			}
			// A url that fails to parse is reported against the url token itself, while an
			// unsupported token type is reported against jrp().
			throw new UrlParseException(token);
		}
		throw new UrlParseException(this.jrp());
	}

	protected override TypedCssProperty<ImageSourceValue> CreateDefault()
	{
		return new BackgroundImageProperty();
	}
}
