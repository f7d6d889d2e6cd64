/*
 * Parses the content property. A leading none or normal keyword alone decides the value, and the
 * rest of the list is ignored. Otherwise each token, in order, becomes one item in vey(), with
 * quotes, attr(), counters, strings and urls each mapped to its own item type. Any other token
 * type, or a url that fails to parse, raises UrlParseException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ContentProperty : TypedCssProperty<ContentValue>
{
	public static ContentProperty Create(ReportBuilder builder)
	{
		// Create calls vfa() with no token, the same factory that Parse calls with the first token
		// for normal.
		return new ContentProperty(ContentValue.vfa(), builder);
	}

	internal ContentProperty(CssTokenReader name, IList<CssTokenReader> values, ReportBuilder builder) : base(PropertyType.Content, name, values, builder)
	{
	}

	internal ContentProperty(ContentValue value, ReportBuilder builder) : base(PropertyType.Content, value, builder)
	{
	}

	private ContentProperty()
	{
	}

	internal override ContentValue Parse(IList<CssTokenReader> tokens)
	{
		// Needs at least one token, because on an empty list tokens[0] throws before any keyword
		// check.
		CssTokenReader first = tokens[0];
		if (TokenType.KeywordNone == first.zcw())
		{
			return ContentValue.vez(first);
		}
		if (TokenType.KeywordNormal == first.zcw())
		{
			return ContentValue.vfa(first);
		}
		ContentValue content = new ContentValue();
		using (IEnumerator<CssTokenReader> enumerator = tokens.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CssTokenReader current = enumerator.Current;
				switch (current.zcw())
				{
				case TokenType.KeywordOpenQuote:
				{
					content.vey().Add(new ContentValue.ez(current));
					break;
				}
				case TokenType.KeywordCloseQuote:
				{
					content.vey().Add(new ContentValue.fa(current));
					break;
				}
				case TokenType.KeywordNoOpenQuote:
				{
					content.vey().Add(new ContentValue.fb(current));
					break;
				}
				case TokenType.KeywordNoCloseQuote:
				{
					content.vey().Add(new ContentValue.fc(current));
					break;
				}
				case TokenType.KeywordAttribute:
				{
					string text = current.zct();
					// Drops the first five characters and the last one, then trims. For attr(
					// title ), which is 13 characters, Substring(5, 7) gives " title " and then
					// title. Text shorter than six characters makes Substring throw.
					text = text.Substring(5, current.zct().Length - 6).Trim();
					content.vey().Add(new ContentValue.ex(current, text));
					break;
				}
				case TokenType.Counter:
				case TokenType.CounterWithStyle:
				{
					// Both counter token types share one item type, which also receives the
					// Settings from jrt().
					content.vey().Add(new ContentValue.ey(current, this.jrt().Settings));
					break;
				}
				default:
					if (TokenType.String == current.zcw())
					{
						content.vey().Add(new ContentValue.ev(current, current.zct()));
					}
					else if (TokenType.Url == current.zcw())
					{
						string url;
						if (!new UrlValueParser().__n5feceb66ffc86f38d952786c(current, out url))
						{
							throw new UrlParseException(current);
						}
						content.vey().Add(new ContentValue.ew(current, url));
					}
					else
					{
						throw new UrlParseException(current);
					}
					break;
				}
			}
		}
		return content;
	}

	protected override TypedCssProperty<ContentValue> CreateDefault()
	{
		return new ContentProperty();
	}
}
