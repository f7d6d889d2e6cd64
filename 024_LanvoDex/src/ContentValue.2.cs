/*
 * Parses and holds the items of a CSS content-style value. ParseItem reads one comma-delimited
 * group that starts with an identifier token. It turns each following token into a ContentItem
 * subclass chosen by token type, and it folds several of them into one CompositeItem. Each item
 * keeps its name token, its value token and a ValueType kind, and StringItem and CounterItem
 * derive a string or a counter name from the value token. The ContentValue exposes its item list
 * rqh by index and count and rebuilds its text from the items' ToString results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentValue : CssValue
{
    /// <summary>
    /// Precondition: tokens must already be on an identifier, which becomes the name token of every
    /// item in this group; any other token type throws at that token. Tokens are consumed up to the
    /// next comma or the end of the enumerator, leaving the enumerator on that comma.
    /// </summary>
    private static ContentItem ParseItem(IEnumerator<CssValue3> tokens)
    {
        if (tokens.Current.xog() != TokenType.Ident)
        {
            throw new CssParseException(tokens.Current);
        }
        CssValue3 current = tokens.Current;
        ContentItem item = null;
        // MoveNext runs before the comma test, so the identifier itself is never read as a value,
        // and a comma right after the identifier ends the loop with no items.
        while (tokens.MoveNext() && (tokens.Current.xog() != TokenType.Comma))
        {
            ContentItem valueItem;
            // Each value token selects exactly one item subclass by its type; any type not listed
            // here, such as another identifier, throws at that token.
            switch (tokens.Current.xog())
            {
                case TokenType.String:
                    valueItem = new StringItem(current, tokens.Current);
                    break;

                case TokenType.Counter:
                    valueItem = new CounterItem(current, tokens.Current);
                    break;

                case TokenType.FuncContent:
                    valueItem = new NormalContentItem(current, tokens.Current);
                    break;

                case TokenType.FuncContentBefore:
                    valueItem = new BeforeContentItem(current, tokens.Current);
                    break;

                case TokenType.FuncContentAfter:
                    valueItem = new AfterContentItem(current, tokens.Current);
                    break;

                case TokenType.FuncContentFirstLatter:
                    valueItem = new FirstLetterContentItem(current, tokens.Current);
                    break;

                case TokenType.FuncEnvUrl:
                    valueItem = new UrlEnvItem(current, tokens.Current);
                    break;

                case TokenType.FuncEnvDate:
                    valueItem = new DateEnvItem(current, tokens.Current);
                    break;

                case TokenType.FuncEnvTime:
                    valueItem = new TimeEnvItem(current, tokens.Current);
                    break;

                case TokenType.FuncEnvDateTime:
                    valueItem = new DateTimeEnvItem(current, tokens.Current);
                    break;

                default:
                    throw new CssParseException(tokens.Current);
            }
            // The first value is kept as is. A second value wraps the first in a CompositeItem
            // that shares the first item's name token, and later values are appended to it. For
            // example, an identifier followed by a string and a counter yields a CompositeItem
            // holding a StringItem and then a CounterItem.
            if (item == null)
            {
                item = valueItem;
            }
            else
            {
                CompositeItem valuesItem = item as CompositeItem;
                if (valuesItem == null)
                {
                    valuesItem = new CompositeItem(item.NameToken());
                    valuesItem.Add(item);
                    item = valuesItem;
                }
                valuesItem.Add(valueItem);
            }
        }
        // An identifier with no value after it is reported against the identifier token itself.
        if (item == null)
        {
            throw new CssParseException(current);
        }
        return item;
    }

    /// <summary>
    /// Appends each item's ToString in list order; an empty list returns early with an empty
    /// string.
    /// </summary>
    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        if (this.IsEmpty())
        {
            builder.Append("");
            return builder.ToString();
        }
        int index = 0;
        while (index < base.rqh.Count)
        {
            builder.Append(base.rqh[index]);
            // The separator is added only between items, never after the last one.
            if ((base.rqh.Count - 1) != index)
            {
                builder.Append("");
            }
            index++;
        }
        return builder.ToString();
    }

    public bool IsEmpty()
    {
        return (base.rqh.Count == 0);
    }

    public int Count()
    {
        return base.rqh.Count;
    }

    /// <summary>
    /// The index goes straight to rqh with no check here; valid indexes run from 0 to Count() - 1.
    /// </summary>
    public ContentItem GetItem(int index)
    {
        return base.rqh[index];
    }

    /// <summary>
    /// StringSetProperty uses this as its default value.
    /// </summary>
    public static ContentValue CreateEmpty()
    {
        return new ContentValue();
    }

    internal partial class ContentItem
    {
        /// <summary>
        /// Stores the shared name token, the value token that follows it, and the kind fixed by the
        /// subclass, so Kind() identifies an item without a type test.
        /// </summary>
        internal ContentItem(CssValue3 nameToken, ContentValue.ValueType kind, CssValue3 valueToken)
        {
            this.ahmd = nameToken;
            this.ahme = valueToken;
            this.ahmf = kind;
        }

        public string Name()
        {
            return this.ahmd.xod();
        }

        public ContentValue.ValueType Kind()
        {
            return this.ahmf;
        }

        internal CssValue3 NameToken()
        {
            return this.ahmd;
        }

        internal CssValue3 ValueToken()
        {
            return this.ahme;
        }

        /// <summary>
        /// Formats as the name token's string, a space, and then the value token's string.
        /// </summary>
        public override string ToString()
        {
            string str2 = "{0} {1}";
            return string.Format(str2, this.ahmd.xod(), this.ValueToken().xod());
        }
    }

    internal partial class StringItem : ContentValue.ContentItem
    {
        internal StringItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.String, valueToken)
        {
        }

        /// <summary>
        /// Lazily trims every leading and trailing single or double quote from the value token's
        /// string and caches the result in ahmk; for example, a token string 'abc' gives abc. Later
        /// calls return the cached string.
        /// </summary>
        public string Text()
        {
            string str = this.ahmk;
            if (str == null)
            {
                str = this.ValueToken().xod().Trim(new char[] { '\'', '"' });
                this.ahmk = str;
            }
            return str;
        }
    }

    /// <summary>
    /// This and the content and environment item classes below add nothing but their fixed
    /// ValueType.
    /// </summary>
    internal class NormalContentItem : ContentValue.ContentItem
    {
        internal NormalContentItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.Content, valueToken)
        {
        }
    }

    internal class BeforeContentItem : ContentValue.ContentItem
    {
        internal BeforeContentItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.ContentBefore, valueToken)
        {
        }
    }

    internal class AfterContentItem : ContentValue.ContentItem
    {
        internal AfterContentItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.ContentAfter, valueToken)
        {
        }
    }

    internal class FirstLetterContentItem : ContentValue.ContentItem
    {
        internal FirstLetterContentItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.ContentFirstLetter, valueToken)
        {
        }
    }

    internal class UrlEnvItem : ContentValue.ContentItem
    {
        internal UrlEnvItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.EnvUrl, valueToken)
        {
        }
    }

    internal class DateEnvItem : ContentValue.ContentItem
    {
        internal DateEnvItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.EnvDate, valueToken)
        {
        }
    }

    internal class TimeEnvItem : ContentValue.ContentItem
    {
        internal TimeEnvItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.EnvTime, valueToken)
        {
        }
    }

    internal class DateTimeEnvItem : ContentValue.ContentItem
    {
        internal DateTimeEnvItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.EnvDateTime, valueToken)
        {
        }
    }

    internal partial class CounterItem : ContentValue.ContentItem
    {
        internal CounterItem(CssValue3 nameToken, CssValue3 valueToken) : base(nameToken, ContentValue.ValueType.Counter, valueToken)
        {
            // Re-tokenizes the counter token's string to find the counter name. The first MoveNext
            // advances past the leading token, and the second must find a token, or else the whole
            // counter token is reported. Reading the name here makes a malformed counter fail
            // during parsing, not on CounterName().
            TokenStream stream = new TokenStream(valueToken.xod());
            stream.xnv(TokenTypes.aoht(TokenType.Ident));
            stream.MoveNext();
            if (!stream.MoveNext())
            {
                throw new CssParseException(valueToken);
            }
            this.ahmm = stream.__n4e07408562bedb8b60ce05c1().xod();
        }

        public string CounterName()
        {
            return this.ahmm;
        }
    }

    internal partial class CompositeItem : ContentValue.ContentItem
    {
        /// <summary>
        /// Children keep insertion order, which is the order ParseItem read them.
        /// </summary>
        internal void Add(ContentValue.ContentItem item)
        {
            this.ahmo.Add(item);
        }

        public int Count()
        {
            return this.ahmo.Count;
        }

        public ContentValue.ContentItem GetItem(int index)
        {
            return this.ahmo[index];
        }

        /// <summary>
        /// Writes the composite's name and an opening parenthesis, then the children's value-token
        /// strings separated by commas. The children's names are not repeated, because ParseItem
        /// gives them all this same name token.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}(", this.Name());
            int index = 0;
            while (index < this.ahmo.Count)
            {
                builder.Append(this.ahmo[index].ValueToken().xod());
                if (((this.ahmo.Count - 1) != index))
                {
                    builder.Append(',');
                }
                index++;
            }
            return builder.ToString();
        }
    }
}
