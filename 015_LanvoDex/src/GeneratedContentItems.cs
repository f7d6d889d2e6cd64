/*
 * Defines the kinds of item a generated-content list holds. Every item keeps its kind and source
 * token, and by default it renders as that token's raw value. StringItem renders its cleaned text
 * instead, and CounterItem formats a counter that it reads through the context set by
 * GeneratedContent.Apply. UrlItem and AttributeItem only store the string they were given, and the
 * four quote items carry nothing beyond their kind.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal partial class GeneratedContent
{
	internal abstract partial class ContentItem
	{
		internal ContentItem(ValueType kind, Token token)
		{
			this.kind = kind;
			this.token = token;
		}

		internal CssStyleContext Context()
		{
			return context;
		}

		public ValueType Kind()
		{
			return kind;
		}

		internal void SetContext(CssStyleContext context)
		{
			this.context = context;
		}

		public override string ToString()
		{
			return token.Value();
		}
	}

	internal partial class StringItem : ContentItem
	{
		internal StringItem(Token token, string value)
			: base(ValueType.String, token)
		{
			// Unescapes the value first, then replaces each match of the registry's
			// double-whitespace pattern with one space.
			text = CssTokenRegistry.GetRegex(Parser.TokenType.DoubleWhiteSpaces, CssTokenRegistry.Position.Any).Replace(Regex.Unescape(value), CollapseSpaces);
			// Drops the first and last characters, which are the enclosing quotes; text shorter
			// than two characters at this point makes Substring throw.
			text = text.Substring(1, text.Length - 2);
		}

		public string Text()
		{
			return text;
		}

		private static string CollapseSpaces(Match match)
		{
			return " ";
		}

		public override string ToString()
		{
			return Text();
		}
	}

	internal partial class UrlItem : ContentItem
	{
		public UrlItem(Token token, string value)
			: base(ValueType.Url, token)
		{
			url = value;
		}

		public string Url()
		{
			return url;
		}
	}

	internal partial class AttributeItem : ContentItem
	{
		internal AttributeItem(Token token, string value)
			: base(ValueType.Attribute, token)
		{
			attributeName = value;
		}

		public string AttributeName()
		{
			return attributeName;
		}
	}

	internal partial class CounterItem : ContentItem
	{
		public CounterItem(Token token, NodeCollection styles)
			: base(ValueType.Counter, token)
		{
			TokenStream stream = new TokenStream(token.Value);
			stream.PushBack(TokenPattern.GetPattern(Parser.TokenType.Ident));
			stream.MoveNext();
			// The result of the first MoveNext is ignored; the second must find a token, which
			// becomes the counter name, or the whole token is rejected.
			if (!stream.MoveNext())
			{
				throw new UnexpectedTokenException(token);
			}
			counterName = stream.CurrentToken().Value();
			if (!stream.MoveNext())
			{
				// With no token after the name, the counter falls back to the decimal style.
				counterStyle = styles.Get("decimal").Style();
				return;
			}
			// The style name is lowercased before lookup, so a token reading Decimal is found as
			// decimal; a name not in styles is rejected.
			string text = stream.CurrentToken().Value().ToLower();
			if (!styles.Contains(text))
			{
				throw new UnexpectedTokenException(token);
			}
			counterStyle = styles.Get(text).Style();
		}

		public override string ToString()
		{
			// Looks up the counter's current value at render time, so SetContext must already have
			// been called on this item.
			int value = Context().Visitor().GetCounter(counterName)
				.Value();
			return counterStyle.Format(value);
		}
	}

	internal class OpenQuoteItem : ContentItem
	{
		public OpenQuoteItem(Token token)
			: base(ValueType.OpenQuote, token)
		{
		}
	}

	internal class CloseQuoteItem : ContentItem
	{
		public CloseQuoteItem(Token token)
			: base(ValueType.CloseQuote, token)
		{
		}
	}

	internal class NoOpenQuoteItem : ContentItem
	{
		public NoOpenQuoteItem(Token token)
			: base(ValueType.NoOpenQuote, token)
		{
		}
	}

	internal class NoCloseQuoteItem : ContentItem
	{
		public NoCloseQuoteItem(Token token)
			: base(ValueType.NoCloseQuote, token)
		{
		}
	}
}
