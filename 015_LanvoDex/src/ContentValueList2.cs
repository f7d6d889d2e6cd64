/*
 * Models a list of content values. generate turns the enumerator's current token into a typed
 * ContentValue subclass chosen by its token kind, and the list keeps those values in Items.
 * BuildText joins the items' raw token text back into one string. Count, IsEmpty and the indexer
 * all read Items directly, and CreateDefault builds a one-item list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentValueList2 : CssExpression
{
    /// <summary>
    /// Reads only it.Current and never calls MoveNext, so the caller must position the enumerator
    /// first and advance it afterwards.
    /// </summary>
    private static ContentValue generate(IEnumerator<Token> it)
    {
        ContentValue value;
        TokenType kind = it.Current.Kind;

        // String tokens are handled apart from the switch; any kind outside the five listed ends
        // in UnexpectedTokenException rather than a null value.
        if (kind == TokenType.String)
        {
            value = new StringContentValue(it.Current);
        }
        else
        {
            switch (kind)
            {
                case TokenType.FuncContent:
                    value = new NormalContentValue(it.Current);
                    break;
                case TokenType.FuncContentBefore:
                    value = new BeforeContentValue(it.Current);
                    break;
                case TokenType.FuncContentAfter:
                    value = new AfterContentValue(it.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    value = new FirstLetterContentValue(it.Current);
                    break;
                default:
                    throw new UnexpectedTokenException(it.Current);
            }
        }
        return value;
    }

    protected override string BuildText()
    {
        int code = 14;
        StringBuilder builder = new StringBuilder();

        // An empty list yields the same text that is used as a separator, appended once.
        if (IsEmpty)
        {
            builder.Append(PdfNamedAction.b("", code));
        }
        else
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Append(object) uses ContentValue.ToString, which returns the raw token value, so
                // a string item keeps its quotes here, unlike StringContentValue.Value.
                builder.Append(Items[i]);
                // Separators go only between items: three items give item, separator, item,
                // separator, item, so there are two separators and none trailing.
                if (this.Items.Count - 1 != i)
                {
                    builder.Append(PdfNamedAction.b("", code));
                }
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Gets whether the list holds no values.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return this.Items.Count == 0;
        }
    }

    public int Count
    {
        get
        {
            return this.Items.Count;
        }
    }

    public ContentValue this[int i]
    {
        get
        {
            return this.Items[i];
        }
    }

    /// <summary>
    /// Each get builds a fresh list, so a caller that changes the result does not affect later
    /// defaults.
    /// </summary>
    public static ContentValueList2 CreateDefault
    {
        get
        {
            int code = 18;
            ContentValueList2 result = new ContentValueList2();
            result.Items.Add(new NormalContentValue(new Token(PdfNamedAction.b("", code), TokenType.FuncContent, SourceLocation.Empty())));
            return result;
        }
    }

    internal partial class ContentValue
    {
        internal ContentValue(ValueType type, Token token)
        {
            this.token = token;
            this.valueType = type;
        }

        public ValueType Type
        {
            get
            {
                return valueType;
            }
        }

        internal Token Token
        {
            get
            {
                return token;
            }
        }

        public override string ToString()
        {
            return Token.Value;
        }
    }

    internal partial class StringContentValue : ContentValue
    {
        internal StringContentValue(Token token)
            : base(ValueType.String, token)
        {
        }

        public string Value
        {
            get
            {
                // The token text is trimmed once on first read and then kept. Trim strips every
                // leading and trailing single or double quote, so a value wrapped as 'abc' becomes
                // abc, and nested mixed quotes at both ends are all removed.
                if (cachedValue == null)
                {
                    cachedValue = Token.Value.Trim(new char[] { '\'', '"' });
                }
                return cachedValue;
            }
        }
    }

    internal class NormalContentValue : ContentValue
    {
        internal NormalContentValue(Token token)
            : base(ValueType.Content, token)
        {
        }
    }

    internal class BeforeContentValue : ContentValue
    {
        internal BeforeContentValue(Token token)
            : base(ValueType.ContentBefore, token)
        {
        }
    }

    internal class AfterContentValue : ContentValue
    {
        internal AfterContentValue(Token token)
            : base(ValueType.ContentAfter, token)
        {
        }
    }

    internal class FirstLetterContentValue : ContentValue
    {
        internal FirstLetterContentValue(Token token)
            : base(ValueType.ContentFirstLetter, token)
        {
        }
    }
}
