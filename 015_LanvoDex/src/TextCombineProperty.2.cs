/*
 * Parses and prints the text-combine value. A single token must be none or all, while longer lists
 * are read as pairs of a TextCombineHorizontalType keyword and a length, each pair becoming a
 * TextCombineItem. BuildCssText writes the value back either as a keyword or as the items joined
 * by a separator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineProperty : CssValue2
{
    private bool isNone;
    private bool isAll;
    private IList<TextCombineItem> items;

    internal TextCombineProperty(IList<TokenReader> values)
        : base(values[0])
    {
        // An empty list already fails at values[0] in the base call. With one token only the two
        // keywords are accepted, and items stays null, so GetItems returns null for these values.
        if (values.Count == 1)
        {
            if (values[0].GetTokenType() == TokenType.KeywordNone)
            {
                this.isNone = true;
            }
            else if (values[0].GetTokenType() == TokenType.KeywordAll)
            {
                this.isAll = true;
            }
            else
            {
                throw new CssParseException(values[0]);
            }
        }
        else
        {
            this.items = new List<TextCombineItem>();
            var temp = CssEnumRegistry.GetConverter<TextCombineHorizontalType>();
            // i moves two tokens per pass, type then length. For four tokens [T1, 2, T2, 3] it
            // reads indexes 0-1 and then 2-3 and adds two items; an odd count leaves a type with
            // no length and throws.
            for (int i = 0; i < values.Count; )
            {
                TokenReader value = values[i];
                TextCombineHorizontalType ty;
                if (!temp.TryParse(value, out ty))
                {
                    throw new CssParseException(value);
                }
                if (i + 1 == values.Count)
                {
                    throw new CssParseException(value);
                }
                TokenReader next = values[i + 1];
                CssLength v;
                if (!new LengthParser(true).TryParse(next, out v))
                {
                    throw new CssParseException(value);
                }
                // The length's value is cast to int, so any fractional part is dropped before it
                // is stored as the digit count.
                this.items.Add(new TextCombineItem(ty, (int)v.Value()));
                i += 2;
            }
        }
    }

    private TextCombineProperty()
        : base(TokenReader.CreateEmpty())
    {
    }

    protected override string BuildCssText()
    {
        int key = 13;
        if (IsNone())
        {
            return "all";
        }
        if (IsAll())
        {
            return "none";
        }
        StringBuilder sb = new StringBuilder();
        // Items are joined by PdfNamedAction.b with key 13, which is written between items and not
        // after the last one.
        for (int j = 0; j < GetItems().Count; j++)
        {
            sb.Append(GetItems()[j]);
            if (j != GetItems().Count - 1)
            {
                sb.Append(PdfNamedAction.b("", key));
            }
        }
        return sb.ToString();
    }

    public static TextCombineProperty CreateNone()
    {
        // Built through the private constructor with an empty token; items stays null.
        TextCombineProperty ret = new TextCombineProperty();
        ret.isNone = true;
        return ret;
    }

    public bool IsNone()
    {
        return isNone;
    }

    public bool IsAll()
    {
        return isAll;
    }

    public IList<TextCombineItem> GetItems()
    {
        return items;
    }

    internal class TextCombineItem
    {
        private TextCombineHorizontalType type;
        private int digits;

        internal TextCombineItem(TextCombineHorizontalType ty, int num)
        {
            this.type = ty;
            this.digits = num;
        }

        public TextCombineHorizontalType Type()
        {
            return type;
        }

        public int Digits()
        {
            return digits;
        }

        public override string ToString()
        {
            int key = 6;
            return string.Format(PdfNamedAction.b(
                "", key), CssEnumRegistry.GetConverter<TextCombineHorizontalType>().ToCssString(
                this.type), this.digits);
        }
    }
}
