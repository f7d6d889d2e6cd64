/*
 * Holds a list of named value items and parses one entry of it: an identifier followed by string,
 * counter, content or env tokens up to a comma. Parse picks a ValueItem subclass for each token by
 * its type, gives all of them the identifier as name, and folds two or more into a ValueGroup.
 * BuildText prints none for an empty list and otherwise joins the items with commas. StringValue
 * and CounterValue derive extra text from their value token by unquoting it or tokenizing it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ValueList : CssValueBase
{
    /// <summary>
    /// Expects the enumerator to sit on the identifier, and returns with Current on the ending
    /// comma or with the enumerator run out. For a "x" content() the first item is a StringValue,
    /// and the second turns the result into a ValueGroup named a that holds both.
    /// </summary>
    private static ValueList.ValueItem Parse(IEnumerator<CssToken> tokens)
    {
        if (tokens.Current.xmi() != TokenType.Ident)
            throw new CssParseException(tokens.Current);

        CssToken name = tokens.Current;
        ValueItem result = null;

        while (tokens.MoveNext() && tokens.Current.xmi() != TokenType.Comma)
        {
            ValueItem item;
            switch (tokens.Current.xmi()) {
                case TokenType.String:
                    item = new StringValue(name, tokens.Current);
                    break;
                case TokenType.Counter:
                    item = new CounterValue(name, tokens.Current);
                    break;
                case TokenType.FuncContent:
                    item = new ContentValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentBefore:
                    item = new ContentBeforeValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentAfter:
                    item = new ContentAfterValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    item = new ContentFirstLetterValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    item = new EnvUrlValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDate:
                    item = new EnvDateValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvTime:
                    item = new EnvTimeValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    item = new EnvDateTimeValue(name, tokens.Current);
                    break;
                // Any other token type, a second identifier included, aborts the whole parse.
                default:
                    throw new CssParseException(tokens.Current);
            }

            // A lone item is returned unwrapped; a group is made only when a second item arrives,
            // and it takes the first item's name token.
            if (result != null)
            {
                ValueGroup group = result as ValueGroup;
                if (group == null)
                {
                    group = new ValueGroup(result.Value());
                    group.Add(result);
                    result = group;
                }

                group.Add(item);
            }
            else
                result = item;
        }

        // An identifier followed straight away by a comma or by the end has no values, so it is
        // rejected and reported at the name token.
        if (result == null)
            throw new CssParseException(name);

        return result;
    }
    
    /// <summary>
    /// Each entry is written through its own ToString, so single items appear as (name 'value') and
    /// groups as name:value, value.
    /// </summary>
    protected override string BuildText()
    {
        StringBuilder text = new StringBuilder();
        if (IsEmpty())
        {
            text.Append("none");
        }
        else
        {
            for (int i = 0; i < roj.Count; i++)
            {
                text.Append(roj[i]);
                if (roj.Count - 1 != i)
                    text.Append(", ");
            }
        }

        return text.ToString();
    }

    public bool IsEmpty()
    {
        return roj.Count == 0;
    }

    public int Count()
    {
        return roj.Count;
    }

    public ValueItem GetValue(int index)
    {
        return roj[index];
    }

    /// <summary>
    /// Gives an empty list, which BuildText prints as none.
    /// </summary>
    public static ValueList Create()
    {
        return new ValueList();
    }

    internal partial class ValueItem
    {
        /// <summary>
        /// Keeps the identifier as the name, the value token as the alternate, and the kind that
        /// each subclass fixes.
        /// </summary>
        internal ValueItem(CssToken name, ValueType kind, CssToken alternate)
        {
            ahkb = name;
            ahkc = alternate;
            ahkd = kind;
        }

        public string Text()
        {
            return ahkb.xmf();
        }

        public ValueType ValueKind()
        {
            return ahkd;
        }

        /// <summary>
        /// Returns the name token, not the value token; the value token is reached through
        /// Alternate.
        /// </summary>
        internal CssToken Value()
        {
            return ahkb;
        }

        internal CssToken Alternate()
        {
            return ahkc;
        }

        /// <summary>
        /// For name a and value token "x" this gives (a '"x"'), with the token's own quotes kept.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0} '{1}')", ahkb.xmf(), Alternate().xmf());
        }
    }

    internal partial class StringValue : ValueItem
    {
        internal StringValue(CssToken name, CssToken value): base(name, ValueType.String, value) { }
        
        /// <summary>
        /// Strips every leading and trailing single or double quote from the value token's text, so
        /// 'x' and "'x'" both give x, and keeps the result in ahki after the first call.
        /// </summary>
        public string UnquotedText()
        {
            string text = ahki;
            // Null means not yet worked out; an empty result is cached as well.
            if (text == null)
            {
                text = Alternate().xmf().Trim('\'', '"');
                ahki = text;
            }

            return text;
        }
    }
    internal class ContentValue : ValueItem
    {
        internal ContentValue(CssToken name, CssToken value): base(name, ValueType.Content, value) { }
    }
    internal class ContentBeforeValue : ValueItem
    {
        internal ContentBeforeValue(CssToken name, CssToken value): base(name, ValueType.ContentBefore, value) { }
    }
    internal class ContentAfterValue : ValueItem
    {
        internal ContentAfterValue(CssToken name, CssToken value): base(name, ValueType.ContentAfter, value) { }
    }
    internal class ContentFirstLetterValue : ValueItem
    {
        internal ContentFirstLetterValue(CssToken name, CssToken value): base(name, ValueType.ContentFirstLetter, value) { }
    }
    internal class EnvUrlValue : ValueItem
    {
        internal EnvUrlValue(CssToken name, CssToken value): base(name, ValueType.EnvUrl, value) { }
    }
    internal class EnvDateValue : ValueItem
    {
        internal EnvDateValue(CssToken name, CssToken value): base(name, ValueType.EnvDate, value) { }
    }
    internal class EnvTimeValue : ValueItem
    {
        internal EnvTimeValue(CssToken name, CssToken value): base(name, ValueType.EnvTime, value) { }
    }
    internal class EnvDateTimeValue : ValueItem
    {
        internal EnvDateTimeValue(CssToken name, CssToken value): base(name, ValueType.EnvDateTime, value) { }
    }
    internal partial class CounterValue : ValueItem
    {
        /// <summary>
        /// Reads the counter token's own text again with a TokenEnumerator. The first MoveNext
        /// steps past one token, and the second must succeed or the value is rejected. The text
        /// then taken from the enumerator becomes the counter name.
        /// </summary>
        internal CounterValue(CssToken name, CssToken value): base(name, ValueType.Counter, value)
        {
            TokenEnumerator tokens;
            tokens = new TokenEnumerator(value.xmf());
            tokens.xlx(TokenMatchers.aoex(TokenType.Ident));
            tokens.MoveNext();
            if (!tokens.MoveNext())
                throw new CssParseException(value);
            ahkk = tokens.__n4e07408562bedb8b60ce05c1().xmf();
        }

        public string CounterName()
        {
            return ahkk;
        }
    }

    internal partial class ValueGroup : ValueItem
    {
        /// <summary>
        /// Items are kept in the order they arrive, and GetItem and ToString follow that order.
        /// </summary>
        internal void Add(ValueItem item)
        {
            ahkm.Add(item);
        }

        public int Count()
        {
            return ahkm.Count;
        }

        public ValueItem GetItem(int index)
        {
            return ahkm[index];
        }

        /// <summary>
        /// Prints the shared name once, then each member's value token: name a holding "x" and
        /// content() gives a:"x", content().
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("{0}:", Text());
            for (int i = 0; i < ahkm.Count; i++)
            {
                text.Append(ahkm[i].Alternate().xmf());
                if (ahkm.Count - 1 != i)
                    text.Append(", ");
            }

            return text.ToString();
        }
    }
}
