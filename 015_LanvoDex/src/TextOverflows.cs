/*
 * Parses the text-overflow property into an ordered list of items. Each item is clip, ellipsis or
 * a quoted string. TextOverflows is the typed property, and it hands its terms to
 * TextOverflowValue, which builds one ClipItem for each term and writes them back out in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextOverflows : TypedStyleProperty<TextOverflowValue>
{
    internal TextOverflows(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.TextOverflow, property, termList)
    {
    }

    private TextOverflows()
    {
    }

    internal TextOverflows(TextOverflowValue value)
        : base(PropertyType.TextOverflow, value)
    {
    }

    internal override TextOverflowValue TypedValue(IList<TokenReader> terms)
    {
        return new TextOverflowValue(terms);
    }

    protected override TypedStyleProperty<TextOverflowValue> CreateInstance()
    {
        return new TextOverflows();
    }

    public static TextOverflows Default
    {
        // The default holds a single clip item.
        get { return new TextOverflows(TextOverflowValue.CreateClip); }
    }
}

internal class TextOverflowValue : CssValue2
{
    /// <summary>
    /// The items are kept in term order. This order is also the order BuildCss writes them in, and
    /// the order the indexer uses.
    /// </summary>
    private IList<ClipItem> _items = new List<ClipItem>();

    internal TextOverflowValue()
        : base(TokenReader.Empty())
    {
    }

    /// <summary>
    /// The first term serves as the value's source token. After that, every term must be clip,
    /// ellipsis or a string, or the whole value fails at the first bad term.
    /// </summary>
    internal TextOverflowValue(IList<TokenReader> termList)
        : base(termList[0])
    {
        foreach (TokenReader term in termList)
        {
            ClipItem item = new ClipItem();
            if (term.TokenType == TokenType.KeywordClip)
                item.SetIsClip(true);
            else if (term.TokenType == TokenType.KeywordEllipsis)
                item.SetIsEllipsis(true);
            else if (term.TokenType == TokenType.String)
                item.SetText(term.Value.Trim(new char[] { '\'', '"' }));
            else
                throw new CssParseException(term);
            _items.Add(item);
        }
    }

    public int Count
    {
        get { return _items.Count; }
    }

    /// <summary>
    /// Indexes straight into the item list, so an index outside 0 to Count-1 fails.
    /// </summary>
    public ClipItem this[int index]
    {
        get { return _items[index]; }
    }

    protected override string BuildText()
    {
        return BuildCss;
    }

    protected string BuildCss
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            // The separator goes after every item except the last, so one item gives no separator
            // and three items give two.
            for (int i = 0; i < _items.Count; i++)
            {
                sb.Append(_items[i]);
                if (_items.Count - 1 != i)
                    sb.Append("");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Builds a new one-item clip value on every call. It adds to _items directly, since ClipItem
    /// has no public setters.
    /// </summary>
    public static TextOverflowValue CreateClip
    {
        get
        {
            TextOverflowValue value = new TextOverflowValue();
            ClipItem item = new ClipItem();
            item.SetIsClip(true);
            value._items.Add(item);
            return value;
        }
    }

    /// <summary>
    /// Only one of the three settings is set for each term. If more were set, ToString would prefer
    /// ellipsis, then clip, then the text.
    /// </summary>
    internal class ClipItem
    {
        private bool _isClip;
        private bool _isEllipsis;
        private string _text;

        public bool IsClip
        {
            get { return _isClip; }
        }

        internal void SetIsClip(bool value)
        {
            _isClip = value;
        }

        public bool IsEllipsis
        {
            get { return _isEllipsis; }
        }

        internal void SetIsEllipsis(bool value)
        {
            _isEllipsis = value;
        }

        public string Text
        {
            get { return _text; }
        }

        internal void SetText(string value)
        {
            _text = value;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (IsEllipsis)
                sb.Append("");
            else if (IsClip)
                sb.Append("");
            else
                sb.AppendFormat("", Text);
            return sb.ToString();
        }
    }
}
