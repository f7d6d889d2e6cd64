/*
 * Parses a CSS content-style value list and represents each entry as a typed ContentValue. The
 * static Parse reads one comma-delimited entry from a token enumerator: an identifier name, then
 * one or more string, counter, content-function or environment-function tokens. Each token becomes
 * a subclass that records its ValueType. When an entry has several values, they are gathered into
 * a ValueSequence. BuildText joins the list's items into text, and the nested types expose each
 * item's name, kind and raw value token.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentValueList : CssExpression
{
    /// <summary>
    /// The caller must leave the enumerator on the identifier that names the entry; any other token
    /// kind is rejected at once. Reading stops at a comma, which is left as Current, or when the
    /// enumerator is exhausted. For example, tokens x, 'a' and counter(n) first yield a
    /// StringValue; the CounterItem then wraps both in a ValueSequence named x.
    /// </summary>
    private static ContentValueList.ContentValue Parse(IEnumerator<Token> tokens)
    {
        if (tokens.Current.Kind != TokenType.Ident)
        {
            throw new UnexpectedTokenException(tokens.Current);
        }
        Token name = tokens.Current;
        ContentValueList.ContentValue result = null;
        // Each value token after the name is consumed here. The name token itself is not
        // revisited.
        while (tokens.MoveNext())
        {
            if (tokens.Current.Kind == TokenType.Comma)
            {
                break;
            }
            // Every value subclass keeps the same name token, so a sequence built below shares the
            // entry's identifier.
            ContentValueList.ContentValue value;
            switch (tokens.Current.Kind)
            {
                case TokenType.String:
                    value = new ContentValueList.StringValue(name, tokens.Current);
                    break;
                case TokenType.Counter:
                    value = new ContentValueList.CounterItem(name, tokens.Current);
                    break;
                case TokenType.FuncContent:
                    value = new ContentValueList.ContentItem(name, tokens.Current);
                    break;
                case TokenType.FuncContentBefore:
                    value = new ContentValueList.ContentBeforeItem(name, tokens.Current);
                    break;
                case TokenType.FuncContentAfter:
                    value = new ContentValueList.ContentAfterItem(name, tokens.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    value = new ContentValueList.FirstLetterItem(name, tokens.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    value = new ContentValueList.UrlItem(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDate:
                    value = new ContentValueList.DateItem(name, tokens.Current);
                    break;
                case TokenType.FuncEnvTime:
                    value = new ContentValueList.TimeItem(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    value = new ContentValueList.DateTimeItem(name, tokens.Current);
                    break;
                // A token kind with no case here, such as a number, aborts the whole entry rather
                // than being skipped.
                default:
                    throw new UnexpectedTokenException(tokens.Current);
            }
            // A single value is returned as itself. The ValueSequence wrapper is created only when
            // a second value arrives, and later values are appended to that same sequence.
            if (result == null)
            {
                result = value;
            }
            else
            {
                ContentValueList.ValueSequence sequence = result as ContentValueList.ValueSequence;
                if (sequence == null)
                {
                    sequence = new ContentValueList.ValueSequence(result.Identifier());
                    sequence.Add(result);
                    result = sequence;
                }
                sequence.Add(value);
            }
        }
        // The name was followed straight away by a comma or by the end of the tokens. The error
        // points at the name token because no value token exists.
        if (result == null)
        {
            throw new UnexpectedTokenException(name);
        }
        return result;
    }

    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        // An empty list still returns the PdfNamedAction.b string rather than an empty string.
        if (this.IsEmpty())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
            return builder.ToString();
        }
        // Each item is appended with its ToString form. The PdfNamedAction.b string goes between
        // neighbouring items, but not after the last one.
        for (int i = 0; i < this.items.Count; i++)
        {
            builder.Append(this.items[i]);
            if (i != this.items.Count - 1)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
        }
        return builder.ToString();
    }

    public bool IsEmpty()
    {
        return this.items.Count == 0;
    }

    public int Count()
    {
        return this.items.Count;
    }

    /// <summary>
    /// Read-only positional access. The valid range is 0 to Count() minus 1, as for the backing
    /// items collection.
    /// </summary>
    public ContentValueList.ContentValue this[int index]
    {
        get { return this.items[index]; }
    }

    /// <summary>
    /// Returns a new list holding no items, so IsEmpty() is true until items are added.
    /// </summary>
    public static ContentValueList Create()
    {
        return new ContentValueList();
    }

    internal partial class ContentValue
    {
        /// <summary>
        /// Holds the identifier token that names the entry, the value token, and the ValueType
        /// chosen by the subclass constructor.
        /// </summary>
        internal ContentValue(Token name, ContentValueList.ValueType type, Token value)
        {
            this.nameToken = name;
            this.valueToken = value;
            this.valueType = type;
        }

        public string Text()
        {
            return this.nameToken.Value;
        }

        public ContentValueList.ValueType Kind()
        {
            return this.valueType;
        }

        internal Token Identifier()
        {
            return this.nameToken;
        }

        internal Token Value()
        {
            return this.valueToken;
        }

        /// <summary>
        /// Formats the entry's name together with the text of its value token, using the format
        /// string returned by PdfNamedAction.b.
        /// </summary>
        public override string ToString()
        {
            return string.Format(LanvoDex.Actions.PdfNamedAction.b("祶瑸牺桼樟浃湩牵祣楴瑮潔牰湤浥潤瑤楡浭獧啴汩獲爲汯卲湥整", 15), this.nameToken.Value, this.Value().Value);
        }
    }

    internal partial class StringValue : ContentValueList.ContentValue
    {
        internal StringValue(Token name, Token value) : base(name, ContentValueList.ValueType.String, value)
        {
        }

        /// <summary>
        /// The unquoted text is computed on first call and cached in stringText. Trim strips every
        /// leading and trailing single or double quote, so 'abc' and "'abc'" both give abc.
        /// </summary>
        public string StringText()
        {
            return this.stringText != null ? this.stringText : (this.stringText = this.Value().Value.Trim(new char[]
            {
                '\'',
                '"'
            }));
        }
    }

    internal class ContentItem : ContentValueList.ContentValue
    {
        internal ContentItem(Token name, Token value) : base(name, ContentValueList.ValueType.Content, value)
        {
        }
    }

    internal class ContentBeforeItem : ContentValueList.ContentValue
    {
        internal ContentBeforeItem(Token name, Token value) : base(name, ContentValueList.ValueType.ContentBefore, value)
        {
        }
    }

    internal class ContentAfterItem : ContentValueList.ContentValue
    {
        internal ContentAfterItem(Token name, Token value) : base(name, ContentValueList.ValueType.ContentAfter, value)
        {
        }
    }

    internal class FirstLetterItem : ContentValueList.ContentValue
    {
        internal FirstLetterItem(Token name, Token value) : base(name, ContentValueList.ValueType.ContentFirstLetter, value)
        {
        }
    }

    internal class UrlItem : ContentValueList.ContentValue
    {
        internal UrlItem(Token name, Token value) : base(name, ContentValueList.ValueType.EnvUrl, value)
        {
        }
    }

    internal class DateItem : ContentValueList.ContentValue
    {
        internal DateItem(Token name, Token value) : base(name, ContentValueList.ValueType.EnvDate, value)
        {
        }
    }

    internal class TimeItem : ContentValueList.ContentValue
    {
        internal TimeItem(Token name, Token value) : base(name, ContentValueList.ValueType.EnvTime, value)
        {
        }
    }

    internal class DateTimeItem : ContentValueList.ContentValue
    {
        internal DateTimeItem(Token name, Token value) : base(name, ContentValueList.ValueType.EnvDateTime, value)
        {
        }
    }

    internal partial class CounterItem : ContentValueList.ContentValue
    {
        /// <summary>
        /// Reads the counter name out of the counter token's own text with a fresh TokenStream,
        /// after pushing back an Ident pattern.
        /// </summary>
        internal CounterItem(Token name, Token value) : base(name, ContentValueList.ValueType.Counter, value)
        {
            TokenStream stream = new TokenStream(value.Value);
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
            // The stream is advanced twice. If the second advance finds nothing, the whole counter
            // token is reported as unexpected. Otherwise the token current at that point supplies
            // counterName.
            stream.MoveNext();
            if (!stream.MoveNext())
            {
                throw new UnexpectedTokenException(value);
            }
            this.counterName = stream.CurrentToken().Value();
        }

        public string CounterName()
        {
            return this.counterName;
        }
    }

    internal partial class ValueSequence : ContentValueList.ContentValue
    {
        /// <summary>
        /// Values are kept in insertion order, which is the order they appeared in the entry.
        /// </summary>
        internal void Add(ContentValueList.ContentValue value)
        {
            this.values.Add(value);
        }

        public int Count()
        {
            return this.values.Count;
        }

        public ContentValueList.ContentValue this[int index]
        {
            get { return this.values[index]; }
        }

        /// <summary>
        /// Writes the sequence's name through a PdfNamedAction.b format string, then each member's
        /// raw value-token text with the PdfNamedAction.b string between members.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 5), this.Text());
            for (int i = 0; i < this.values.Count; i++)
            {
                stringBuilder.Append(this.values[i].Value().Value);
                if (i != this.values.Count - 1)
                {
                    stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));
                }
            }
            return stringBuilder.ToString();
        }
    }
}
