internal partial class ContentProperty: ComponentValue
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentProperty"/> class.
    /// </summary>
    /// <param name="source">The unit, that defines this property.</param>
    internal ContentProperty(ComponentValue2 source)
        : base(source)
    {
        stu = new System.Collections.Generic.List<ContentProperty.ContentItem>();
    }
    #endregion

    #region Module members

    /// <summary>
    /// Gets the flag, indicating, that the content should be statically initialized with no quotes at a time of
    /// evaluation.
    /// </summary>
    public System.Boolean IsAfter()
    { return stt; }

    /// <summary>
    /// Gets the flag, indicating, that the content should be statically initialized with no quotes.
    /// </summary>
    public System.Boolean IsBefore()
    { return sts; }

    /// <summary>
    /// Gets the content items.
    /// </summary>
    /// <returns>The content items.</returns>
    public System.Collections.Generic.IList<ContentProperty.ContentItem> Items()
    { return stu; }

    /// <summary>
    /// Attaches the given box to the content items.
    /// </summary>
    /// <param name="box">The box.</param>
    internal void ApplyTo(RenderBox box)
    {
        foreach (ContentProperty.ContentItem item in Items())
            item.Attach(box);
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Gets the property value.
    /// </summary>
    /// <returns>The property value.</returns>
    protected override System.String BuildText()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        if (IsBefore())
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
        else
        {
            if (!IsAfter())
            {
                foreach (ContentProperty.ContentItem item in Items())
                    text.Append(item);
            }
            else
                text.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        return text.ToString();
    }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="ContentProperty"/>,
    /// </summary>
    /// <returns>The <see cref="ContentProperty"/> instance.</returns>
    public static ContentProperty CreateDefault()
    { return CreateBefore(ComponentValue2.wiv()); }
    internal static ContentProperty CreateBefore(ComponentValue2 source)
    {
        ContentProperty result = new ContentProperty(source); result.sts = true; return result;
    }
    internal static ContentProperty CreateAfter(ComponentValue2 source)
    {
        ContentProperty result = new ContentProperty(source); result.stt = true; return result;
    }
    #endregion

    /// <summary>
    /// The base content item.
    /// </summary>
    internal abstract partial class ContentItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentItem"/> class.
        /// </summary>
        /// <param name="type">The value type.</param>
        internal ContentItem(ContentProperty.ValueType type, ComponentValue2 source)
        {
            sua = type;
            sub = source;
        }
        #endregion

        #region Module members

        /// <summary>
        /// Gets the CSS properties.
        /// </summary>
        /// <returns>The CSS properties.</returns>
        internal RenderBox Target()
        { return suc; }

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <returns>The value type.</returns>
        public ContentProperty.ValueType Kind()
        { return sua; }

        /// <summary>
        /// Attaches the given box.
        /// </summary>
        /// <param name="box">The box.</param>
        internal void Attach(RenderBox box)
        {
            suc = box;
        }

        /// <summary>
        /// Computes the content item's value.
        /// </summary>
        /// <returns>The value.</returns>
        public override System.String ToString()
        { return sub.wiq(); }
        #endregion
    }

    /// <summary>
    /// The string content item.
    /// </summary>
    internal partial class ContentString: ContentProperty.ContentItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentString"/> class.
        /// </summary>
        /// <param name="text">The value text.</param>
        internal ContentString(ComponentValue2 source, System.String text)
            : base(ContentProperty.ValueType.String, source)
        {
            sug = RegexFactory.qur(LanvoDex.General.Paper.Css.Parser.TokenType.DoubleWhiteSpaces, RegexFactory.Position.Any).Replace(System.Text.RegularExpressions.Regex.Unescape(text), new System.Text.RegularExpressions.MatchEvaluator(ContentProperty.ContentString.ReplaceWhiteSpace));
            sug = sug.Substring(1, sug.Length - 2);
        }
        #endregion

        #region Module members

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        public System.String Text()
        { return sug; }

        /// <summary>
        /// Evaluates the given match.
        /// </summary>
        /// <param name="match">The match.</param>
        /// <returns>The value.</returns>
        private static System.String ReplaceWhiteSpace(System.Text.RegularExpressions.Match match)
        { return LanvoDex.Actions.PdfNamedAction.b("", 11); }

        /// <summary>
        /// Computes the content item's value.
        /// </summary>
        /// <returns>The value.</returns>
        public override System.String ToString()
        { return this.Text(); }
        #endregion
    }

    /// <summary>
    /// The url content item.
    /// </summary>
    internal partial class ContentUrl: ContentProperty.ContentItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentUrl"/> class.
        /// </summary>
        /// <param name="url">The url.</param>
        public ContentUrl(ComponentValue2 source, System.String url)
            : base(ContentProperty.ValueType.Url, source)
        {
            sui = url;
        }
        #endregion

        #region Module members

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <returns>The URL.</returns>
        public System.String Url()
        { return sui; }
        #endregion
    }

    /// <summary>
    /// The attribute content item.
    /// </summary>
    internal partial class ContentAttribute: ContentProperty.ContentItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentAttribute"/> class.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        internal ContentAttribute(ComponentValue2 source, System.String name)
            : base(ContentProperty.ValueType.Attribute, source)
        {
            suk = name;
        }
        #endregion

        #region Module members

        /// <summary>
        /// Gets the attribute name.
        /// </summary>
        /// <returns>The attribute name.</returns>
        public System.String AttributeName()
        { return suk; }
        #endregion
    }

    internal partial class ContentCounter: ContentProperty.ContentItem
    {
        #region Constructors

        public ContentCounter(ComponentValue2 source, CounterStyles styles)
            : base(ContentProperty.ValueType.Counter, source)
        {
            CssTokenizer tokenizer = new CssTokenizer(source.wiq());
            tokenizer.wii(TokenFactory.alsv(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
            tokenizer.MoveNext();
            if (!tokenizer.MoveNext())
                throw new CssParseException(source);
            sum = tokenizer.__nd4735e3a265e16eee03f5971().wiq();
            if (tokenizer.MoveNext())
            {
                System.String styleName = tokenizer.__nd4735e3a265e16eee03f5971().wiq().ToLower();
                if (!styles.ajab(styleName))
                    throw new CssParseException(source);
                suo = styles.ajaa(styleName).wmw();
            }
            else
                suo = styles.ajaa(LanvoDex.Actions.PdfNamedAction.b("", 9)).wmw();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Computes the content item's value.
        /// </summary>
        /// <returns>The value.</returns>
        public override System.String ToString()
        {
            return suo.qvd(Target().ipn().wkv(sum).wkz());
        }
        #endregion
    }

    internal class OpenQuote: ContentProperty.ContentItem
    {
        #region Constructors

        public OpenQuote(ComponentValue2 source)
            : base(ContentProperty.ValueType.OpenQuote, source)
        {
        }
        #endregion
    }

    internal class CloseQuote: ContentProperty.ContentItem
    {
        #region Constructors

        public CloseQuote(ComponentValue2 source)
            : base(ContentProperty.ValueType.CloseQuote, source)
        {
        }
        #endregion
    }

    internal class NoOpenQuote: ContentProperty.ContentItem
    {
        #region Constructors

        public NoOpenQuote(ComponentValue2 source)
            : base(ContentProperty.ValueType.NoOpenQuote, source)
        {
        }
        #endregion
    }

    internal class NoCloseQuote: ContentProperty.ContentItem
    {
        #region Constructors

        public NoCloseQuote(ComponentValue2 source)
            : base(ContentProperty.ValueType.NoCloseQuote, source)
        {
        }
        #endregion
    }
}
