/*
 * Parses the content property into a ContentValue. Header looks at the first token: none or normal
 * yields the matching keyword value. Otherwise every token becomes one segment, and any token kind
 * not handled makes parsing fail. The static Header builds a normal value for a given context
 * without reading tokens.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class ContentProperty : TypedProperty<ContentValue> {
    internal ContentProperty( TokenReader word, IList<TokenReader> words, CssParent context ) : base( PropertyType.Content, word, words, context ) { }
    internal ContentProperty( ContentValue word, CssParent context ) : base( PropertyType.Content, word, context ) { }
    private ContentProperty() {
    }
    internal override ContentValue Header( IList<TokenReader> words ) {
        // Only the first token decides the keyword case; when it is none or normal, any later
        // tokens are not read.
        TokenReader word = words[0];
        switch ( word.GetTokenType() ) {
            case TokenType.KeywordNone:
                return ContentValue.CreateNone( word );

            case TokenType.KeywordNormal:
                return ContentValue.CreateNormal( word );

            default:
                // Segments are appended in token order, so the result keeps the order written in
                // the source.
                ContentValue p = new ContentValue();
                foreach ( TokenReader item in words ) {
                    switch ( item.GetTokenType() ) {
                        case TokenType.String:
                            p.GetSegments().Add( new ContentValue.SegmentString( item, item.GetText() ) );
                            break;

                        case TokenType.KeywordOpenQuote:
                            p.GetSegments().Add( new ContentValue.OpenQuote( item ) );
                            break;

                        case TokenType.KeywordCloseQuote:
                            p.GetSegments().Add( new ContentValue.CloseQuote( item ) );
                            break;

                        case TokenType.KeywordNoOpenQuote:
                            p.GetSegments().Add( new ContentValue.NoOpenQuote( item ) );
                            break;

                        case TokenType.KeywordNoCloseQuote:
                            p.GetSegments().Add( new ContentValue.NoCloseQuote( item ) );
                            break;

                        case TokenType.KeywordAttribute:
                            string attribute = item.GetText();
                            // Drops the first five characters and the last one, then trims: for
                            // attr( title ), length 13, Substring(5, 7) gives " title " and Trim
                            // gives title.
                            attribute = attribute.Substring( 5, item.GetText().Length - 6 ).Trim();
                            p.GetSegments().Add( new ContentValue.Attribute( item, attribute ) );
                            break;

                        case TokenType.Url:
                            string url;
                            // A url token that UrlValueParser cannot read fails the whole
                            // declaration rather than being skipped.
                            if ( !new UrlValueParser().TryParse( item, out url ) )
                                throw new CssParseException( item );

                            p.GetSegments().Add( new ContentValue.Url( item, url ) );
                            break;

                        case TokenType.Counter:
                        case TokenType.CounterWithStyle:
                            // Both counter forms share one segment type, which receives the
                            // counter set taken from GetContext().
                            p.GetSegments().Add( new ContentValue.Counter( item, GetContext().GetCounters() ) );
                            break;

                        default:
                            throw new CssParseException( item );
                    }
                }

                return p;
        }
    }
    protected override TypedProperty<ContentValue> CreateEmpty() {

        return new ContentProperty();
    }
    /// <summary>
    /// Builds a property holding the normal keyword value for the given context, without parsing
    /// any tokens.
    /// </summary>
    public static ContentProperty Header( CssParent context ) {

        return new ContentProperty( ContentValue.CreateNormal(), context );
    }
}
