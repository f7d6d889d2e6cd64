/*
 * Parses and renders the value of a content-style CSS declaration. Parse reads the tokens after an
 * identifier, up to a comma or the end, and turns each one into a ContentValue subclass chosen by
 * token type. A single value is returned as is, while two or more are gathered into a ValueList
 * that shares the first value's keyword token. Each value keeps both its keyword token and its
 * value token. BuildText, IsEmpty, Count and GetValueAt all read the declaration's Values
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#region ContentProperty2

[DefaultMember("Item")]
internal partial class ContentProperty2 : DeclarationBase
{
    #region parse

    /// <summary>
    /// Reads one content value from an enumerator already positioned on its keyword token. It
    /// returns either a single ContentValue or a ValueList, and leaves the enumerator either on the
    /// comma that ended the value or past the last token.
    /// </summary>
    private static ContentValue Parse(IEnumerator<CssTokenReader> tokens)
    {
        // The enumerator must already have been advanced onto an identifier. Anything else,
        // including a leading string, is rejected before any further token is read.
        if (tokens.Current.GetTokenType() != TokenType.Ident)
        {
            throw new UrlParseException(tokens.Current);
        }

        // The identifier is captured once and reused as the keyword token of every value built
        // below, so all parts of one chain report the same Text().
        CssTokenReader token = tokens.Current;
        TokenType type;
        ContentValue _value = null, currChainValue = null;
        // The loop stops at the end of the sequence or at a comma. The comma stays as Current, so
        // a caller can tell where this value ended.
        while (tokens.MoveNext())
        {
            if (tokens.Current.GetTokenType() == TokenType.Comma)
            {
                break;
            }

            type = tokens.Current.GetTokenType();

            // Each token type maps to exactly one value class. For example, an identifier followed
            // by a string token and a counter token yields a StringValue and then a CounterValue.
            switch (type)
            {
                case TokenType.String:
                    _value = new StringValue(token, tokens.Current);
                    break;
                case TokenType.Counter:
                    _value = new CounterValue(token, tokens.Current);
                    break;
                case TokenType.FuncContent:
                    _value = new ContentValue2(token, tokens.Current);
                    break;
                case TokenType.FuncContentBefore:
                    _value = new ContentBeforeValue(token, tokens.Current);
                    break;
                case TokenType.FuncContentAfter:
                    _value = new ContentAfterValue(token, tokens.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    _value = new ContentFirstLetterValue(token, tokens.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    _value = new EnvUrlValue(token, tokens.Current);
                    break;
                case TokenType.FuncEnvDate:
                    _value = new EnvDateValue(token, tokens.Current);
                    break;
                case TokenType.FuncEnvTime:
                    _value = new EnvTimeValue(token, tokens.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    _value = new EnvDateTimeValue(token, tokens.Current);
                    break;
                // Any other token, such as a number or a second identifier, aborts the whole parse
                // and discards the values built so far.
                default:
                    throw new UrlParseException(tokens.Current);
            }

            // The first value is kept bare, and only a second value promotes it into a ValueList.
            // After a string and a counter token, the chain goes from StringValue to
            // ValueList[StringValue, CounterValue].
            if (currChainValue == null)
            {
                currChainValue = _value;
            }
            else
            {
                ValueList list = currChainValue as ValueList;
                if (list == null)
                {
                    // The list takes the first value's keyword token, which is the same identifier
                    // every element carries.
                    list = new ValueList(currChainValue.KeywordToken());
                    list.Add(currChainValue);
                    currChainValue = list;
                }
                list.Add(_value);
            }
        }

        // An identifier followed directly by a comma, or by nothing, yields no values, so the
        // error is reported against the keyword token itself.
        if (currChainValue == null) throw new UrlParseException(token);
        return currChainValue;
    }

    #endregion

    #region InnerMethod

    /// <summary>
    /// Each entry of Values is rendered through its ToString, with the keyword separator placed
    /// only between neighbours. Three values give v1, sep, v2, sep, v3, and an empty Values gives
    /// an empty string.
    /// </summary>
    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Values.Count; i++)
        {
            sb.Append(Values[i]);
            if (Values.Count - 1 != i)
            {
                sb.Append(KeywordProperty.PropertyKeywordSeparator);
            }
        }

        return sb.ToString();
    }

    #endregion

    #region prototype

    public bool IsEmpty()
    {
        return Values.Count == 0;
    }
    public int Count()
    {
        return Values.Count;
    }
    /// <summary>
    /// Indexes Values directly, with no range check of its own.
    /// </summary>
    public ContentValue GetValueAt(int index)
    {
        return Values[index];
    }

    #endregion

    #region static method

    /// <summary>
    /// Returns a fresh instance with nothing parsed into it.
    /// </summary>
    public static ContentProperty2 Create()
    {
        return new ContentProperty2();
    }

    #endregion

    #region Values

    internal partial class ContentValue
    {
        #region property

        /// <summary>
        /// Gets the keyword text.
        /// </summary>
        /// <value>The string.</value>
        public string Text()
        {
            return keywordToken.GetText();
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public ValueType Kind()
        {
            return valueKind;
        }

        #endregion

        #region Field

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentValue"/> class.
        /// </summary>
        /// <param name="keyword">The keyword token.</param>
        /// <param name="kind">The value type.</param>
        /// <param name="value">The value token.</param>
        internal ContentValue(CssTokenReader keyword, ValueType kind, CssTokenReader value)
        {
            // All three parts are stored as given. Subclasses only choose the kind, so a value's
            // kind is fixed at construction.
            keywordToken = keyword;
            valueToken = value;
            valueKind = kind;
        }

        internal CssTokenReader KeywordToken()
        {
            return keywordToken;
        }

        internal CssTokenReader ValueToken()
        {
            return valueToken;
        }
        #endregion

        public override string ToString()
        {
            // The format string from ValueFormatText receives the keyword text as argument 0 and
            // the value token text as argument 1.
            return string.Format(ValueFormatText.Get(), keywordToken.GetText(), ValueToken().GetText());
        }
    }

    #endregion

    #region Value kinds

    /// <summary>
    /// func content
    /// </summary>
    internal class ContentValue2 : ContentValue
    {
        /// <summary>
        /// Fixes the kind to ValueType.Content. Parse creates this class for TokenType.FuncContent.
        /// </summary>
        internal ContentValue2(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.Content, value)
        {

        }
    }

    /// <summary>
    /// string
    /// </summary>
    internal partial class StringValue : ContentValue
    {
        #region property

        /// <summary>
        /// Gets the string value token value. remove the quote wrapper
        /// </summary>
        /// <value>The string value.</value>
        public string Value()
        {
            // Trim strips every leading and trailing single or double quote, so "'a'" becomes a.
            // The result is computed on the first call and cached, and because Trim never returns
            // null, even an empty result is cached.
            return cachedValue ?? (cachedValue = ValueToken().GetText().Trim('\'', '"'));
        }


        #endregion

        internal StringValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.String, value)
        {

        }
    }

    /// <summary>
    /// func counter
    /// </summary>
    internal partial class CounterValue : ContentValue
    {
        public string CounterName()
        {
            return counterName;
        }

        internal CounterValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.Counter, value)
        {
            // The value token's text is scanned again on its own, with identifiers as the expected
            // token type.
            PropertyValue2 funcParamScanner = new PropertyValue2(value.GetText());
            funcParamScanner.SetExpectation(TokenExpectation.Of(TokenType.Ident));
            // The result of the first step is ignored. The second step must land on a token, whose
            // text becomes the counter name; otherwise construction fails with the value token.
            funcParamScanner.MoveNext();
            var success = funcParamScanner.MoveNext();
            if (!success) throw new UrlParseException(value);
            counterName = funcParamScanner.GetCurrent().GetText();

        }
    }

    /// <summary>
    /// content-before
    /// </summary>
    internal class ContentBeforeValue : ContentValue
    {
        /// <summary>
        /// Parse builds this class for FuncContentBefore. The sibling classes below differ only in
        /// the ValueType they pass to the base constructor.
        /// </summary>
        internal ContentBeforeValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.ContentBefore, value)
        {

        }
    }

    /// <summary>
    /// content-after
    /// </summary>
    internal class ContentAfterValue : ContentValue
    {
        internal ContentAfterValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.ContentAfter, value)
        {

        }
    }

    /// <summary>
    /// content-first-letter
    /// </summary>
    internal class ContentFirstLetterValue : ContentValue
    {
        internal ContentFirstLetterValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.ContentFirstLetter, value)
        {

        }
    }

    /// <summary>
    /// env
    /// </summary>
    internal class EnvUrlValue : ContentValue
    {
        /// <summary>
        /// Built by Parse for FuncEnvUrl tokens.
        /// </summary>
        internal EnvUrlValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.EnvUrl, value)
        {

        }
    }

    /// <summary>
    /// EnvDateValue, EnvTimeValue and EnvDateTimeValue likewise differ only in kind. Parse chooses
    /// among them for FuncEnvDate, FuncEnvTime and FuncEnvDateTime.
    /// </summary>
    internal class EnvDateValue : ContentValue
    {
        internal EnvDateValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.EnvDate, value)
        {

        }
    }
    internal class EnvTimeValue : ContentValue
    {
        internal EnvTimeValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.EnvTime, value)
        {

        }
    }
    internal class EnvDateTimeValue : ContentValue
    {
        internal EnvDateTimeValue(CssTokenReader keyword, CssTokenReader value) : base(keyword, ValueType.EnvDateTime, value)
        {

        }
    }

    #endregion

    #region list

    [DefaultMember("Item")]
    internal partial class ValueList : ContentValue
    {
        #region method

        /// <summary>
        /// Parse is the only code here that fills a list, and it appends values in token order.
        /// </summary>
        internal void Add(ContentValue value)
        {
            items.Add(value);
        }

        public int Count()
        {
            return items.Count;
        }

        /// <summary>
        /// Uses the underlying list indexer, so an index outside 0 to Count()-1 is not guarded
        /// here.
        /// </summary>
        public ContentValue GetItem(int index)
        {
            return items[index];
        }

        #endregion


        /// <summary>
        /// Unlike ContentValue.ToString, this prints the keyword once through ListFormatText, and
        /// each item contributes only its raw value token text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(ListFormatText.Get(), Text());
            for (int i = 0; i < items.Count; i++)
            {
                sb.Append(items[i].ValueToken().GetText());
                // The ValueFormatText string is appended unformatted between items, never after
                // the last one, so a single item gets no separator.
                if (items.Count - 1 != i)
                {
                    sb.Append(ValueFormatText.Get());
                }
            }

            return sb.ToString();
        }
    }

    #endregion
}

#endregion
