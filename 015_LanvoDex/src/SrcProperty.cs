/*
 * Parses a Src declaration into a FontFaceSource by collecting its url, format-keyword and
 * local-uri tokens in their original order. Commas act only as separators and are dropped. Every
 * other token kind aborts parsing with UnexpectedTokenException. CreateInstance passes the current
 * value into the new instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class SrcProperty : CssPropertyValue<FontFaceSource>
{
	private SrcProperty()
	{
	}

	internal SrcProperty(Token token, IList<Token> values) : base(PropertyType.Src, token, values)
	{
	}

	internal SrcProperty(FontFaceSource value) : base(PropertyType.Src, value)
	{
	}

	internal override FontFaceSource ParseValue(IList<Token> values)
	{
		List<Token> list = new List<Token>();
		using (IEnumerator<Token> enumerator = values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Token token = enumerator.Current;
				if (token.Kind == TokenType.Url || token.Kind == TokenType.KeywordFontFaceFormat || token.Kind == TokenType.KeywordLocalUri)
				{
					list.Add(token);
				}
				else if (token.Kind != TokenType.Comma)
				{
					throw new UnexpectedTokenException(token);
				}
			}
		}
		// An empty token list, or one holding only commas, produces a FontFaceSource with no
		// tokens rather than an error.
		return new FontFaceSource(list);
	}

	protected override CssPropertyValue<FontFaceSource> CreateInstance()
	{
		return new SrcProperty(this.Value());
	}
}
