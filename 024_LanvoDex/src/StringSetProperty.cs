/*
 * Parses the string-set property by handing its whole token list to ContentValue, whose nested
 * item classes model each part of the value. ParseItem consumes one comma-delimited entry: an
 * identifier followed by one or more value tokens. Each value token is mapped by its type to an
 * item subclass that records the identifier as its name, the value token, and a ValueType kind.
 * Several values in one entry are gathered under a CompositeItem. ComposeText and the ToString
 * overrides turn the items back into text, joined by strings taken from PdfNamedAction.b.
 */
using System;
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class StringSetProperty : PropertyBase2<ContentValue>
{
    internal StringSetProperty(CssToken name, IList<CssToken> values) : base(PropertyType.StringSet, name, values) { }
    internal StringSetProperty(ContentValue value) : base(PropertyType.StringSet, value) { }
    private StringSetProperty() { }
    /// <summary>
    /// All value parsing rules live in ContentValue's constructor, so this property adds no checks
    /// of its own.
    /// </summary>
    internal override ContentValue CreateValue(IList<CssToken> values)
    {
        return new ContentValue(values);
    }
    protected override PropertyBase2<ContentValue> CreateEmpty()
    {
        return new StringSetProperty();
    }
    /// <summary>
    /// The default wraps the ContentValue produced by the parameterless constructor.
    /// </summary>
    public static StringSetProperty Create()
    {
        return new StringSetProperty(ContentValue.Create());
    }
}

/// <summary>
/// Types:
///	<list type="ident" />
///	<list type="string" />
///	<list type="content" />
///	<list type="content-before" />
///	<list type="content-after" />
///	<list type="content-first-letter" />
///	<list type="env-url" />
///	<list type="env-date" />
///	<list type="env-time" />
///	<list type="env-date-time" />
///	<list type="counter" />
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal partial class ContentValue : CssValue
{
    /// <summary>
    /// The enumerator must already rest on the entry's Ident token, because this method reads
    /// Current before moving. The method leaves the enumerator on the terminating Comma, or past
    /// the end of input, so a caller can continue with the next entry.
    /// </summary>
    private static ContentItem ParseItem(IEnumerator<CssToken> enumerator)
    {
        if (enumerator.Current.yjq() != TokenType.Ident)
            throw new CssParseException(enumerator.Current);
        // Every item built for this entry carries this identifier as its name token.
        CssToken ident = enumerator.Current;
        ContentItem last = null;
        // MoveNext is called before each value, so the identifier itself is never turned into an
        // item.
        while (enumerator.MoveNext() && enumerator.Current.yjq() != TokenType.Comma)
        {
            ContentItem current;
            TokenType type = enumerator.Current.yjq();
            // String and Counter tokens are checked first. Function tokens go to the switch, and
            // any other type throws naming that token.
            if (type == TokenType.String)
                current = new StringItem(ident, enumerator.Current);
            else if (type == TokenType.Counter)
                current = new CounterItem(ident, enumerator.Current);
            else
            {
                switch (type)
                {
                    case TokenType.FuncContent:
                        current = new ContentKeywordItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncContentBefore:
                        current = new ContentBeforeItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncContentAfter:
                        current = new ContentAfterItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncContentFirstLatter:
                        current = new ContentFirstLetterItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncEnvUrl:
                        current = new EnvUrlItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncEnvDate:
                        current = new EnvDateItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncEnvTime:
                        current = new EnvTimeItem(ident, enumerator.Current);
                        break;
                    case TokenType.FuncEnvDateTime:
                        current = new EnvDateTimeItem(ident, enumerator.Current);
                        break;
                    default:
                        throw new CssParseException(enumerator.Current);
                }
            }
            // A single value stays a plain item. On the second value, the first item is wrapped in
            // a CompositeItem named by its own token, and further values are appended. For
            // example, ident "a" "b" yields a composite with two StringItem children.
            if (last == null)
            {
                last = current;
            }
            else
            {
                CompositeItem list = last as CompositeItem;
                if (list == null)
                {
                    list = new CompositeItem(last.GetToken());
                    list.Add(last);
                    last = list;
                }
                list.Add(current);
            }
        }
        // An identifier followed at once by a comma or the end of input has no value, so the error
        // points at the identifier.
        if (last == null)
            throw new CssParseException(ident);
        return last;
    }

    /// <summary>
    /// An empty value writes one fixed text. Otherwise each item's ToString is written with a
    /// separator only between items, so three items get two separators.
    /// </summary>
    protected override string ComposeText()
    {
        StringBuilder builder = new StringBuilder();
        if (IsEmpty())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        else
        {
            for (int i = 0; i < Items2.Count; i++)
            {
                builder.Append(Items2[i]);
                // This skips the separator after the last item.
                if (Items2.Count - 1 != i)
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("misctexte", 10));
            }
        }
        return builder.ToString();
    }
    public bool IsEmpty()
    {
        return Items2.Count == 0;
    }
    public int Count()
    {
        return Items2.Count;
    }
    /// <summary>
    /// There is no bounds check here; an invalid index fails in the Items2 indexer.
    /// </summary>
    public ContentItem GetItem(int index)
    {
        return Items2[index];
    }
    public static ContentValue Create()
    {
        return new ContentValue();
    }
    internal partial class ContentItem
    {
        /// <summary>
        /// The name token, value token and kind are stored as given. Each subclass fixes the kind,
        /// so callers can switch on GetKind instead of on the runtime type.
        /// </summary>
        internal ContentItem(CssToken source, ValueType type, CssToken nextSource)
        {
            NameToken=source;
            ValueToken=nextSource;
            
            Kind=type;
        }
        public string GetName()
        {
            return NameToken.yjn();
        }
        public ValueType GetKind()
        {
            return Kind;
        }
        internal CssToken GetToken()
        {
            return NameToken;
        }
        internal CssToken GetValueToken()
        {
            return ValueToken;
        }
        public override string ToString()
        {
            // The format string from PdfNamedAction.b receives the name text and the value text as
            // its two arguments.
            return string.Format(LanvoDex.Actions.PdfNamedAction.b("arg3673", 11), NameToken.yjn(), GetValueToken().yjn());
        }
    }
    internal partial class StringItem : ContentItem
    {
        internal StringItem(CssToken source, CssToken nextSource) : base(source, ValueType.String, nextSource) { }
        public string GetValue()
        {
            // The quote-stripped text is computed once and cached. Trim removes every leading and
            // trailing single or double quote, so a token text of "'a'" becomes a.
            return cachedValue ?? (cachedValue = GetValueToken().yjn().Trim('\'', '"'));
        }
    }
    internal class ContentKeywordItem : ContentItem
    {
        internal ContentKeywordItem(CssToken source, CssToken nextSource) : base(source, ValueType.Content, nextSource) { }
    }
    internal class ContentBeforeItem : ContentItem
    {
        internal ContentBeforeItem(CssToken source, CssToken nextSource) : base(source, ValueType.ContentBefore, nextSource) { }
    }
    internal class ContentAfterItem : ContentItem
    {
        internal ContentAfterItem(CssToken source, CssToken nextSource) : base(source, ValueType.ContentAfter, nextSource) { }
    }
    internal class ContentFirstLetterItem : ContentItem
    {
        internal ContentFirstLetterItem(CssToken source, CssToken nextSource) : base(source, ValueType.ContentFirstLetter, nextSource) { }
    }
    internal class EnvUrlItem : ContentItem
    {
        internal EnvUrlItem(CssToken source, CssToken nextSource) : base(source, ValueType.EnvUrl, nextSource) { }
    }
    internal class EnvDateItem : ContentItem
    {
        internal EnvDateItem(CssToken source, CssToken nextSource) : base(source, ValueType.EnvDate, nextSource) { }
    }
    internal class EnvTimeItem : ContentItem
    {
        internal EnvTimeItem(CssToken source, CssToken nextSource) : base(source, ValueType.EnvTime, nextSource) { }
    }
    internal class EnvDateTimeItem : ContentItem
    {
        internal EnvDateTimeItem(CssToken source, CssToken nextSource) : base(source, ValueType.EnvDateTime, nextSource) { }
    }
    internal partial class CounterItem : ContentItem
    {
        internal CounterItem(CssToken source, CssToken nextSource)
            : base(source, ValueType.Counter, nextSource)
        {
            // The counter token's own text is tokenized again with a fresh enumerator, after an
            // Ident filter token is put back in front.
            CssTokenEnumerator parser = new CssTokenEnumerator(nextSource.yjn());
            parser.PutBack(TokenFilter.apza(TokenType.Ident));
            parser.MoveNext();
            // A second successful MoveNext is required; if it fails, the whole counter token is
            // reported as the parse error.
            if (!parser.MoveNext())
                throw new CssParseException(nextSource);
            counterName = parser.__n4e07408562bedb8b60ce05c1().yjn();
        }
        public string GetCounterName()
        {
            return counterName;
        }
    }
    [System.Reflection.DefaultMember("Item")]
    internal partial class CompositeItem : ContentItem
    {
        /// <summary>
        /// Children are appended without checks, and the order of Add calls is the order ToString
        /// writes them.
        /// </summary>
        internal void Add(ContentItem value)
        {
            Children.Add(value);
        }
        public int Count()
        {
            return Children.Count;
        }
        public ContentItem GetItem(int index)
        {
            return Children[index];
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Output starts with the composite's name and an opening parenthesis. Each child
            // contributes only its value token text, not its name.
            builder.AppendFormat("{0}(", GetName());
            for (int i = 0; i < Children.Count; i++)
            {
                builder.Append(Children[i].GetValueToken().yjn());
                // Breaking on the last child keeps the separator from being appended after it.
                if (Children.Count - 1 == i)
                    break;
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("misctexte", 18));
            }
            return builder.ToString();
        }
    }
}
