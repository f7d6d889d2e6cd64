/*
 * Parses the content property's tokens into a ContentList and passes a ParseContext2 to the base
 * class along with the tokens or the value. Parse first checks the first token for the none and
 * normal keywords. It then walks every token, turning strings, URLs, counters, attr references and
 * quote keywords into list items in token order. Any other token, or a URL that CssUrlParser
 * rejects, throws TokenException for that token, so no partial list is returned.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

    internal class ContentProperty : PropertyBase<ContentList>
    {
        internal ContentProperty(ComponentValue2 conditionToken, IList<ComponentValue2> valueTokens, ParseContext2 syntaxErrorCollection)
            : base(PropertyType.Content, conditionToken, valueTokens, syntaxErrorCollection)
        { }

        internal ContentProperty(ContentList value, ParseContext2 syntaxErrorCollection)
            : base(PropertyType.Content, value, syntaxErrorCollection)
        { }

        private ContentProperty()
        { }

        internal override ContentList Parse(IList<ComponentValue2> A_0)
        {
            // Only the first token is examined here: when it is the none or normal keyword the
            // method returns at once, and any following tokens are never read.
            if (A_0[0].yla() == TokenType.KeywordNone)
            {
                return ContentList.unf(A_0[0]);
            }
            if (A_0[0].yla() == TokenType.KeywordNormal)
            {
                return ContentList.ung(A_0[0]);
            }

            ContentList result = new ContentList();
            IEnumerator<ComponentValue2> enumerator = A_0.GetEnumerator();

            // The explicit enumerator inside try/finally makes sure it is disposed even when a
            // TokenException leaves the loop early.
            try
            {
                while (enumerator.MoveNext())
                {
                    ComponentValue2 token = enumerator.Current;

                    switch (token.yla())
                    {
                        case TokenType.String:
                            result.une().Add(new ContentList.StringItem(token, token.ykx()));
                            break;
                        case TokenType.Url:
                            var url = default(string);
                            // The parser hands back the extracted URL through its out parameter; a
                            // false result turns the token into an error rather than skipping it.
                            if (new CssUrlParser().__n5feceb66ffc86f38d952786c(token, out url))
                            {
                                result.une().Add(new ContentList.UrlItem(token, url));
                            }
                            else
                            {
                                throw new TokenException(token);
                            }
                            break;

                        case TokenType.Counter:
                        case TokenType.CounterWithStyle:
                            result.une().Add(new ContentList.CounterItem(token, jam().aono()));
                            break;

                        case TokenType.KeywordAttribute:
                            var value = token.ykx();
                            // Drops the first five characters and the last one, then trims. For a
                            // 12-character text such as attr( href ), Substring(5, 6) gives " href
                            // " and Trim leaves "href". Texts shorter than six characters make
                            // Substring throw ArgumentOutOfRangeException.
                            value = value.Substring(5, token.ykx().Length - 6).Trim();
                            result.une().Add(new ContentList.AttrItem(token, value));
                            break;

                        case TokenType.KeywordOpenQuote:
                            result.une().Add(new ContentList.OpenQuoteItem(token));
                            break;
                        case TokenType.KeywordCloseQuote:
                            result.une().Add(new ContentList.CloseQuoteItem(token));
                            break;
                        case TokenType.KeywordNoOpenQuote:
                            result.une().Add(new ContentList.NoneItem(token));
                            break;
                        case TokenType.KeywordNoCloseQuote:
                            result.une().Add(new ContentList.NoCloseQuoteItem(token));
                            break;
                        default:
                            throw new TokenException(token);
                    }
                }

            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
                
            }

            return result;
        }
        
        protected override PropertyBase<ContentList> CreateEmpty()
        {
            return new ContentProperty();
        }

        public new static ContentProperty Create(ParseContext2 A_0)
        {
            // Starts from the parameterless ContentList.ung() overload, the same factory name the
            // normal keyword uses with a token argument.
            return new ContentProperty(ContentList.ung(), A_0);
        }
    }
