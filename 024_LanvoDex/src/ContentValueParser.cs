/*
 * Turns the terms of a content declaration into a ContentValue. A leading none or normal keyword
 * returns a special value at once and ignores any later terms. Otherwise each term, in order,
 * becomes one item appended to the value's item list. Any unsupported term aborts the parse with a
 * CssParseException naming that term.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ContentValueParser:PropertyBase<ContentValue>
{
	internal ContentValueParser(CssTerm name,System.Collections.Generic.IList< CssTerm > terms,ParseContext context):base(PropertyType.Content,name,terms,context)
	{}
	internal ContentValueParser(ContentValue value,ParseContext context) :base(PropertyType.Content,value,context)
	{}
	private ContentValueParser()
	{}
	internal override ContentValue ParseTokens( System.Collections.Generic.IList< CssTerm > terms )
	{
		CssTerm first;
		CssTerm term;
		string attributeName;
		string url;
		ContentValue result;
		System.Collections.Generic.IEnumerator< CssTerm > enumerator;
		TokenType tokenType;
		// The list must hold at least one term, since the first is read before any check to decide
		// whether a keyword shortcut applies.
		first = terms[0];
		if( first.ykk() == TokenType.KeywordNone )
		{
			return ContentValue.umq(first);
		}
		if( first.ykk() == TokenType.KeywordNormal )
		{
			return ContentValue.ump(first);
		}
		// A new value is built per call, and items are appended in term order, so source order is
		// kept.
		result = new ContentValue();
		enumerator = terms.GetEnumerator();
		
		// The finally block disposes the enumerator even when a term throws a parse error partway
		// through.
		try {
			while( enumerator.MoveNext() )
			{
				term = enumerator.Current;
				tokenType = term.ykk();
				switch( tokenType )
				{
					case TokenType.KeywordNoOpenQuote:
						result.umo().Add(new ContentValue.NoOpenQuoteItem(term));
						break;
					case TokenType.KeywordOpenQuote:
						result.umo().Add(new ContentValue.OpenQuoteItem(term));
						break;
					case TokenType.KeywordCloseQuote:
						result.umo().Add(new ContentValue.CloseQuoteItem(term));
						break;
					case TokenType.KeywordNoCloseQuote:
						result.umo().Add(new ContentValue.NoCloseQuoteItem(term));
						break;
					case TokenType.Counter:
					case TokenType.CounterWithStyle:
						result.umo().Add(new ContentValue.CounterItem(term,jad().aomu()));
						break;
					case TokenType.String:
						{
							result.umo().Add(new ContentValue.StringItem(term,term.ykh()));
							break;
						}
					case TokenType.KeywordAttribute:
						{
							attributeName = term.ykh();
							// The first five characters and the last one are cut off, then the
							// rest is trimmed. If the text is attr( title ), Substring(5, 13 - 6)
							// gives " title ", which trims to title.
							attributeName = attributeName.Substring(5,term.ykh().Length - 6).Trim();
							result.umo().Add(new ContentValue.AttributeItem(term,attributeName));
							break;
						}
					case TokenType.Url:
						// A url term becomes an item only when the reader reports success through
						// its out parameter. A false result is a parse error on that term.
						if( new StringValueReader().__n5feceb66ffc86f38d952786c(term,out url) )
						{
							result.umo().Add(new ContentValue.UrlItem(term,url));
						}
						else
						{
							throw new CssParseException(term);
						}
						break;
					default:
						throw new CssParseException(term);
				}
			}
		}
		finally
		{
			if( enumerator != null )
			{
				enumerator.Dispose();
			}
		}
		return result;
	}
	protected override PropertyBase< ContentValue > CreateEmpty()
	{
		return new ContentValueParser();
	}
	public static ContentValueParser Create(ParseContext context)
	{
		ContentValueParser parser;
		// The default uses the same ContentValue.umq factory as the none shortcut, but with no
		// term.
		parser = new ContentValueParser(ContentValue.umq(),context);
		return parser;
	}
}
