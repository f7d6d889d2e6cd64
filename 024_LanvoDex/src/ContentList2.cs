/*
 * Holds the items of a CSS content list and turns them back into text. CreateItem maps one token
 * to an item subclass by its token type, and BuildText joins the items' token text with a
 * separator. CreateDefault makes a list holding one content item. Each nested item class fixes its
 * ValueType kind and keeps the token it was made from.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentList2 : ComponentValue
{
    /// <summary>
    /// Reads only the enumerator's current token and never advances it, so the caller must have
    /// called MoveNext first. Strings are handled before the switch, the four content functions map
    /// to their item types, and any other token throws.
    /// </summary>
    private static ContentItemBase CreateItem(IEnumerator<ComponentValue2> tokens)
    {
        var current = tokens.Current;
        TokenType type = current.GetTokenType();

        if (type == TokenType.String)
            return new StringItem(current);

        switch (type)
        {
            case TokenType.FuncContent:
                return new ContentItem(current);
            case TokenType.FuncContentBefore:
                return new ContentBeforeItem(current);
            case TokenType.FuncContentAfter:
                return new ContentAfterItem(current);
            case TokenType.FuncContentFirstLatter:
                return new ContentFirstLetterItem(current);
            default:
                throw new CssParseException(current);
        }
    }

    protected override string BuildText
    {
        get
        {
            int count = 19;
            StringBuilder builder = new StringBuilder();
            // An empty list still produces text: the result of the same separator call used
            // between items.
            if (IsEmpty)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", count));
                return builder.ToString();
            }

            // The separator goes only between items: three items give item, separator, item,
            // separator, item, with nothing after the last one.
            for (int i = 0; i < items.Count; i++)
            {
                // Appending an item uses its ToString, which returns the text of its token.
                builder.Append(items[i]);
                if (items.Count - 1 != i)
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", count));
            }

            return builder.ToString();
        }
    }

    public bool IsEmpty
    {
        get
        {
            return items.Count == 0;
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public ContentItemBase this[int index]
    {
        get
        {
            return items[index];
        }
    }

    public static ContentList2 CreateDefault
    {
        get
        {
            int count = 10;
            ContentList2 value = new ContentList2();
            // The default list holds one FuncContent item whose token is marked with
            // SourceLocation.Inherit.
            var t = new ComponentValue2(
                        LanvoDex.Actions.PdfNamedAction.b("", count),
                        TokenType.FuncContent,
                        SourceLocation.Inherit);

            value.items.Add(new ContentItem(t));
            return value;
        }
    }

    internal class ContentItemBase
    {
        private readonly ComponentValue2 token;
        private readonly ContentList2.ValueType kind;

        internal ContentItemBase(ContentList2.ValueType kind, ComponentValue2 token)
        {
            this.token = token;
            this.kind = kind;
        }

        public ContentList2.ValueType Kind
        {
            get
            {
                return kind;
            }
        }

        internal ComponentValue2 Token
        {
            get
            {
                return token;
            }
        }

        public override string ToString()
        {
            return Token.GetText();
        }
    }

    internal class StringItem : ContentItemBase
    {
        private string unquotedValue;

        internal StringItem(ComponentValue2 token)
            : base(ContentList2.ValueType.String, token)
        {
        }

        public string UnquotedValue
        {
            get
            {
                // Null marks a value not yet computed, and the trimmed result is cached. Trim
                // removes every leading and trailing single or double quote, so 'abc' and "abc"
                // both give abc.
                if (unquotedValue == null)
                    unquotedValue = Token.GetText().Trim('\'', '"');
                return unquotedValue;
            }
        }
    }

    internal class ContentItem : ContentItemBase
    {
        internal ContentItem(ComponentValue2 token)
            : base(ContentList2.ValueType.Content, token)
        {
        }
    }

    internal class ContentBeforeItem : ContentItemBase
    {
        internal ContentBeforeItem(ComponentValue2 token)
            : base(ContentList2.ValueType.ContentBefore, token)
        {
        }
    }

    internal class ContentAfterItem : ContentItemBase
    {
        internal ContentAfterItem(ComponentValue2 token)
            : base(ContentList2.ValueType.ContentAfter, token)
        {
        }
    }

    internal class ContentFirstLetterItem : ContentItemBase
    {
        internal ContentFirstLetterItem(ComponentValue2 token)
            : base(ContentList2.ValueType.ContentFirstLetter, token)
        {
        }
    }
}
