/*
 * Parses string-set into a ContentValueList and defines the list's content items.
 * StringSetProperty hands all value slots to the ContentValueList constructor. ToStringSetItem
 * reads one comma-delimited entry from an enumerator: it starts at an identifier and collects the
 * string, counter and content or environment function tokens that follow into one item, or into a
 * CompositeContentItem when there are several. Each item keeps the identifier as Token and its own
 * value as NextToken, and ToString and the string and counter items read these two tokens.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'string-set' the syntax refer to the css spec:"string-set "http://www.w3.org/TR/css3-gcpm/#string-change".
/// </summary>
internal class StringSetProperty : PropertyBase<ContentValueList>
{
    internal StringSetProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.StringSet, source, values)
    {
    }

    internal StringSetProperty(ContentValueList val)
        : base(PropertyType.StringSet, val)
    {
    }

    private StringSetProperty()
    {
    }

    /// <summary>
    /// All slots go to the ContentValueList constructor as they are, and this method does no
    /// checking of its own.
    /// </summary>
    internal override ContentValueList Parse(IList<ComponentValue2> slots)
    {
        return new ContentValueList(slots);
    }

    protected override PropertyBase<ContentValueList> CreateFactory()
    {
        return new StringSetProperty();
    }

    /// <summary>
    /// Each access returns a new property wrapping the empty list from ContentValueList.Create.
    /// </summary>
    public static StringSetProperty Create
    {
        get
        {
            return new StringSetProperty(ContentValueList.Create);
        }
    }
}

internal partial class ContentValueList : CssValueBase
{
    /// <summary>
    /// The enumerator must be positioned on the entry's identifier. The loop moves past it and
    /// stops at the next comma or at the end, so on return Current is that comma, or the enumerator
    /// is exhausted. For example, an identifier title, a string "A", a counter token and then a
    /// comma give a CompositeContentItem holding a StringItem and a CounterItem, both with title as
    /// Token.
    /// </summary>
    private static ContentItem ToStringSetItem(IEnumerator<ComponentValue2> values)
    {
        // An entry must begin with an identifier, and that identifier becomes the Token of every
        // item made for the entry.
        if (values.Current.SourceType != TokenType.Ident)
        {
            throw new TokenException(values.Current);
        }

        ComponentValue2 source = values.Current;
        ContentItem result = null;

        while (values.MoveNext() && values.Current.SourceType != TokenType.Comma)
        {
            ComponentValue2 item = values.Current;
            TokenType valueType = item.SourceType;
            ContentItem val;

            if (valueType == TokenType.String)
            {
                val = new StringItem(source, item);
            }
            else if (valueType == TokenType.Counter)
            {
                val = new CounterItem(source, item);
            }
            else
            {
                switch (valueType)
                {
                    case TokenType.FuncContent:
                        val = new ContentKeywordItem(source, item);
                        break;
                    case TokenType.FuncContentBefore:
                        val = new ContentBeforeItem(source, item);
                        break;
                    case TokenType.FuncContentAfter:
                        val = new ContentAfterItem(source, item);
                        break;
                    case TokenType.FuncContentFirstLatter:
                        val = new FirstLetterItem(source, item);
                        break;
                    case TokenType.FuncEnvUrl:
                        val = new EnvUrlItem(source, item);
                        break;
                    case TokenType.FuncEnvDate:
                        val = new EnvDateItem(source, item);
                        break;
                    case TokenType.FuncEnvTime:
                        val = new EnvTimeItem(source, item);
                        break;
                    case TokenType.FuncEnvDateTime:
                        val = new EnvDateTimeItem(source, item);
                        break;
                    default:
                        // Any token type not listed here throws at the offending value token, and
                        // this includes a second identifier.
                        throw new TokenException(values.Current);
                }
            }

            // The first value is kept as a single item. A second value wraps it in a
            // CompositeContentItem that carries the first item's Token, so a one-value entry never
            // produces a composite.
            if (result == null)
            {
                result = val;
            }
            else
            {
                CompositeContentItem array = result as CompositeContentItem;
                if (array == null)
                {
                    array = new CompositeContentItem(result.Token);
                    array.Add(result);
                    result = array;
                }

                array.Add(val);
            }
        }

        // An identifier followed directly by a comma, or by the end, has no values and is rejected
        // at the identifier.
        if (result == null)
        {
            throw new TokenException(source);
        }

        return result;
    }

    /// <summary>
    /// Joins the items' ToString output with the string from PdfNamedAction.b for 7 between them,
    /// so n items get n-1 separators. An empty list renders as that separator string alone.
    /// </summary>
    protected override string Render
    {
        get
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (IsEmpty)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    builder.Append(items[i]);
                    if (i != items.Count - 1)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
                    }
                }
            }

            return builder.ToString();
        }
    }

    public bool IsEmpty
    {
        get
        {
            return this.items.Count == 0;
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public ContentItem this[int index]
    {
        get
        {
            return this.items[index];
        }
    }

    public static ContentValueList Create
    {
        get
        {
            return new ContentValueList();
        }
    }

    internal partial class ContentItem
    {
        /// <summary>
        /// In every item class, token is the entry identifier and nextToken is the value token,
        /// while kind records which item class made the item.
        /// </summary>
        internal ContentItem(ComponentValue2 token, ValueType kind, ComponentValue2 nextToken)
        {
            this.token = token;
            this.nextToken = nextToken;
            this.kind = kind;
        }

        /// <summary>
        /// Returns the source text of the entry identifier, not of the value.
        /// </summary>
        public string Text
        {
            get
            {
                return token.SourceString;
            }
        }

        public ValueType Kind
        {
            get
            {
                return this.kind;
            }
        }

        internal ComponentValue2 Token
        {
            get
            {
                return token;
            }
        }

        internal ComponentValue2 NextToken
        {
            get
            {
                return nextToken;
            }
        }

        /// <summary>
        /// Formats the identifier in brackets followed by the value text, so identifier title with
        /// string "A" gives [title]"A".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}]{1}", this.token.SourceString, this.NextToken.SourceString);
        }
    }

    internal partial class StringItem : ContentValueList.ContentItem
    {
        internal StringItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.String, value)
        {
        }

        /// <summary>
        /// The value is computed once and cached in unquotedValue. Trim strips any run of single
        /// and double quotes from both ends, so 'a' and "a" both give a, while quotes inside the
        /// text are kept.
        /// </summary>
        public string UnquotedValue
        {
            get
            {
                if (unquotedValue == null)
                {
                    unquotedValue = NextToken.SourceString.Trim(new char[] { '\'', '"' });
                }

                return unquotedValue;
            }
        }
    }

    internal class ContentKeywordItem : ContentValueList.ContentItem
    {
        internal ContentKeywordItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.Content, value)
        {
        }
    }

    internal class ContentBeforeItem : ContentValueList.ContentItem
    {
        internal ContentBeforeItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.ContentBefore, value)
        {
        }
    }

    internal class ContentAfterItem : ContentValueList.ContentItem
    {
        internal ContentAfterItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.ContentAfter, value)
        {
        }
    }

    internal class FirstLetterItem : ContentValueList.ContentItem
    {
        internal FirstLetterItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.ContentFirstLetter, value)
        {
        }
    }

    internal class EnvUrlItem : ContentValueList.ContentItem
    {
        internal EnvUrlItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.EnvUrl, value)
        {
        }
    }

    internal class EnvDateItem : ContentValueList.ContentItem
    {
        internal EnvDateItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.EnvDate, value)
        {
        }
    }

    internal class EnvTimeItem : ContentValueList.ContentItem
    {
        internal EnvTimeItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.EnvTime, value)
        {
        }
    }

    internal class EnvDateTimeItem : ContentValueList.ContentItem
    {
        internal EnvDateTimeItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.EnvDateTime, value)
        {
        }
    }

    internal partial class CounterItem : ContentValueList.ContentItem
    {
        internal CounterItem(ComponentValue2 source, ComponentValue2 value)
            : base(source, ValueType.Counter, value)
        {
            // Re-tokenizes the counter token's source text, keeps only identifiers and takes the
            // second one as the counter name. The first MoveNext skips the first identifier, and
            // text with fewer than two identifiers throws at the counter token.
            TokenSequence sequence = new TokenSequence(value.SourceString);
            sequence.Filter(TokenMatcher.GetMatcher(TokenType.Ident));
            sequence.MoveNext();
            if (!sequence.MoveNext())
            {
                throw new TokenException(value);
            }
            this.counterName = sequence.Current.SourceString;
        }

        public string CounterName
        {
            get
            {
                return counterName;
            }
        }
    }

    internal partial class CompositeContentItem : ContentValueList.ContentItem
    {
        /// <summary>
        /// ToStringSetItem calls this in the order the values appear after the identifier.
        /// </summary>
        internal void Add(ContentValueList.ContentItem item)
        {
            children.Add(item);
        }

        public int Count
        {
            get
            {
                return children.Count;
            }
        }

        public ContentValueList.ContentItem this[int index]
        {
            get
            {
                return children[index];
            }
        }

        /// <summary>
        /// Renders the entry identifier once, then each child's value text, separated by the string
        /// that PdfNamedAction.b returns for 13.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat("[String {0}]: ", this.Text);
            for (int i = 0; i < children.Count; i++)
            {
                builder.Append(children[i].NextToken.SourceString);
                if (i != children.Count - 1)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
                }
            }
            return builder.ToString();
        }
    }
}
