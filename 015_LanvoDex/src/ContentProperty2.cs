/// <summary>
/// Parses the content property into a GeneratedContent. A leading none or normal yields a single
/// keyword result; otherwise each token becomes one item in order. Both public constructors carry
/// the ReportDocument, and counter items read the theme from Context() while parsing.
/// </summary>
internal class ContentProperty2 : CssPropertyValue<GeneratedContent>
{
	internal ContentProperty2(Token name, System.Collections.Generic.IList<Token> values, ReportDocument document) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, name, values, document)
	{
	}

	internal ContentProperty2(GeneratedContent value, ReportDocument document) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, value, document)
	{
	}

	private ContentProperty2()
	{
	}

	internal override GeneratedContent ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// Reading tokens[0] needs at least one token. When that token is none or normal, the rest
		// of the list is never examined.
		Token first = tokens[0];
		if (first.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			return GeneratedContent.CreateNone(first);
		}
		if (first.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			return GeneratedContent.CreateInitial(first);
		}
		// Items are appended in the same order as the tokens.
		GeneratedContent content = new GeneratedContent();
		foreach (Token token in tokens)
		{
			switch (token.Kind)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.String:
					content.Items().Add(new GeneratedContent.StringItem(token, token.Value));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
					// A url token that UrlValueParser rejects throws UnexpectedTokenException for
					// that token.
					string url;
					if (!new UrlValueParser().TryParse(token, out url))
					{
						throw new UnexpectedTokenException(token);
					}
					content.Items().Add(new GeneratedContent.UrlItem(token, url));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.Counter:
				case LanvoDex.General.Paper.Css.Parser.TokenType.CounterWithStyle:
					content.Items().Add(new GeneratedContent.CounterItem(token, Context().GetTheme()));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpenQuote:
					content.Items().Add(new GeneratedContent.OpenQuoteItem(token));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCloseQuote:
					content.Items().Add(new GeneratedContent.CloseQuoteItem(token));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoOpenQuote:
					content.Items().Add(new GeneratedContent.NoOpenQuoteItem(token));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCloseQuote:
					content.Items().Add(new GeneratedContent.NoCloseQuoteItem(token));
					break;
				// The name is cut out by dropping the first five characters and the last one, then
				// trimming. For a 13-character value such as attr( title ), Substring(5, 7) gives
				// " title ", which trims to title.
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAttribute:
					string attributeName = token.Value;
					attributeName = attributeName.Substring(5, token.Value.Length - 6).Trim();
					content.Items().Add(new GeneratedContent.AttributeItem(token, attributeName));
					break;
				// Any other token kind throws, including a none or normal that appears after the
				// first token.
				default:
					throw new UnexpectedTokenException(token);
			}
		}
		return content;
	}

	protected override CssPropertyValue<GeneratedContent> CreateInstance()
	{
		return new ContentProperty2();
	}

	/// <summary>
	/// The default value comes from GeneratedContent.CreateDefault and is bound to the given
	/// document.
	/// </summary>
	public static ContentProperty2 Create(ReportDocument document)
	{
		return new ContentProperty2(GeneratedContent.CreateDefault(), document);
	}
}
