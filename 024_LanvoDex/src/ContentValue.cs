/*
 * Models a parsed CSS content value as an ordered list of typed items (strings, URLs, attributes,
 * counters and quote keywords), or as a before or after flag that renders no items. A parser is
 * expected to fill Items(); BindItems must then give every item its element before rendering,
 * because counter items look up their counter through that element's scope. RenderValue joins the
 * items' ToString results in list order. Most items render their source token text, but string
 * items render their cleaned text and counter items render a formatted counter value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal class ContentValue : ValueBase
{
    private bool after;

    private bool before;

    /// <summary>
    /// Filled in place through Items(), which hands out this same list rather than a copy.
    /// </summary>
    private IList<ContentItem> items = new List<ContentItem>();

    internal ContentValue()
        : base(TokenReader.Empty())
    {
    }

    internal ContentValue(TokenReader reader)
        : base(reader)
    {
    }

    public bool Before()
    {
        return this.before;
    }

    public bool After()
    {
        return this.after;
    }

    public IList<ContentItem> Items()
    {
        return this.items;
    }

    /// <summary>
    /// Gives every item the same element, replacing any earlier target; call this before rendering
    /// so counter items can resolve their counter.
    /// </summary>
    internal void BindItems(CssElement element)
    {
        using (IEnumerator<ContentItem> enumerator = this.Items().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ContentItem current = enumerator.Current;
                current.SetTarget(element);
            }
        }
    }

    /// <summary>
    /// When either flag is set, the value returns at once and any items are not written; after is
    /// checked before before.
    /// </summary>
    protected override string RenderValue()
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (this.After())
        {
            stringBuilder.Append("");
            return stringBuilder.ToString();
        }
        if (this.Before())
        {
            stringBuilder.Append("");
            return stringBuilder.ToString();
        }
        // Items are appended in list order with no separator, each through its own ToString.
        using (IEnumerator<ContentItem> enumerator = this.Items().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ContentItem current = enumerator.Current;
                stringBuilder.Append((object)current);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The default is an after-flagged value with an empty token reader.
    /// </summary>
    public static ContentValue CreateDefault()
    {
        return CreateAfter(TokenReader.Empty());
    }

    internal static ContentValue CreateAfter(TokenReader reader)
    {
        return new ContentValue(reader)
        {
            after = true
        };
    }

    internal static ContentValue CreateBefore(TokenReader reader)
    {
        return new ContentValue(reader)
        {
            before = true
        };
    }

    /// <summary>
    /// Base for one piece of a content value; it keeps the item kind, the source token reader and
    /// the element set by BindItems.
    /// </summary>
    internal abstract class ContentItem
    {
        private ValueType type;

        private TokenReader reader;

        private CssElement target;

        internal ContentItem(ValueType type, TokenReader reader)
        {
            this.type = type;
            this.reader = reader;
        }

        internal CssElement Target()
        {
            return this.target;
        }

        public ValueType Type()
        {
            return this.type;
        }

        internal void SetTarget(CssElement element)
        {
            this.target = element;
        }

        /// <summary>
        /// Subclasses that do not override this render the raw source text of their token.
        /// </summary>
        public override string ToString()
        {
            return this.reader.Text();
        }
    }

    internal class StringItem : ContentItem
    {
        private string text;

        /// <summary>
        /// The value is expected to still carry its surrounding quotes, so it needs at least two
        /// characters or Substring throws.
        /// </summary>
        internal StringItem(TokenReader reader, string value)
            : base(ValueType.String, reader)
        {
            // Escapes are resolved first, and then each match of the double-whitespace pattern
            // becomes one space; for example a quoted a, two spaces, b becomes a quoted a, one
            // space, b.
            this.text = CssRegexCache.GetRegex(TokenType.DoubleWhiteSpaces, CssRegexCache.Position.Any).Replace(Regex.Unescape(value), new MatchEvaluator(ReplaceWhiteSpace));
            // Drops the first and last characters, meant to be the quotes, so the example above
            // ends as a, space, b.
            this.text = this.text.Substring(1, this.text.Length - 2);
        }

        public string Text()
        {
            return this.text;
        }

        private static string ReplaceWhiteSpace(Match match)
        {
            return " ";
        }

        public override string ToString()
        {
            return this.Text();
        }
    }

    internal class UrlItem : ContentItem
    {
        private string url;
        public UrlItem(TokenReader reader, string inUrl)
            : base(ValueType.Url, reader)
        {
            this.url = inUrl;
        }
        public string Url2()
        {
            return this.url;
        }
    }

    internal class AttributeItem : ContentItem
    {
        private string attributeName;
        internal AttributeItem(TokenReader reader, string name)
            : base(ValueType.Attribute, reader)
        {
            this.attributeName = name;
        }

        public string AttributeName()
        {
            return this.attributeName;
        }
    }

    internal class CounterItem : ContentItem
    {
        private readonly string counterName;
        private CounterStyleFormatter formatter;
        /// <summary>
        /// Reads identifier tokens from the token text: the first is skipped, the second is the
        /// counter name, and an optional third picks the counter style.
        /// </summary>
        public CounterItem(TokenReader reader, ItemRegistry registry)
            : base(ValueType.Counter, reader)
        {
            TokenEnumerator enumerator = new TokenEnumerator(reader.Text());
            enumerator.SetFilter(TokenPattern.ForType(TokenType.Ident));
            enumerator.MoveNext();
            // A missing counter name is a parse error.
            if (!enumerator.MoveNext())
            {
                throw new CssParseException(reader);
            }
            counterName = enumerator.CurrentToken().Text();
            // With no style identifier, the decimal style is used.
            if (!enumerator.MoveNext())
            {
                this.formatter = registry.Find("decimal").CreateFormatter();
                return;
            }
            // The style name is lowercased before the lookup, so style names match
            // case-insensitively; an unknown name is a parse error.
            string key = enumerator.CurrentToken().Text().ToLower();
            if (!registry.ContainsName(key))
            {
                throw new CssParseException(reader);
            }
            this.formatter = registry.Find(key).CreateFormatter();
        }
        public override string ToString()
        {
            // Needs a target from BindItems; the value comes from that element's counter scope at
            // render time, not at parse time.
            int id = base.Target().CounterScope().Find(this.counterName).Value();
            return this.formatter.Format(id);
        }
    }

    internal class OpenQuoteItem : ContentItem
    {
        public OpenQuoteItem(TokenReader reader)
            : base(ValueType.OpenQuote, reader)
        {
        }
    }

    internal class CloseQuoteItem : ContentItem
    {
        public CloseQuoteItem(TokenReader reader)
            : base(ValueType.CloseQuote, reader)
        {
        }
    }

    internal class NoOpenQuoteItem : ContentItem
    {
        public NoOpenQuoteItem(TokenReader reader)
            : base(ValueType.NoOpenQuote, reader)
        {
        }
    }

    internal class NoCloseQuoteItem : ContentItem
    {
        public NoCloseQuoteItem(TokenReader reader)
            : base(ValueType.NoCloseQuote, reader)
        {
        }
    }

    internal enum ValueType
    {
        String,
        Url,
        Counter,
        Attribute,
        OpenQuote,
        CloseQuote,
        NoOpenQuote,
        NoCloseQuote
    }
}
