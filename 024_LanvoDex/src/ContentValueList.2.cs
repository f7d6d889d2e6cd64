/*
 * Holds a list of content values and turns tokens into them. ParseItem reads one comma-delimited
 * item: a leading identifier token followed by one or more typed tokens. Each typed token becomes
 * a ContentValue subclass that records the identifier, the value token and a fixed ValueType. When
 * an item has more than one typed token, the results are gathered under a CompositeContentValue
 * keyed by the identifier. The list's elements live in ske and are read through Count, the indexer
 * and ToCssText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentValueList : CssValueBase
{
    #region 静态方法
    /// <summary>
    /// Reads one item starting at the enumerator's current token, which must be an identifier;
    /// otherwise it throws at that token. It then advances until a comma or the end of input, so on
    /// return the enumerator sits on the comma or is exhausted. Each token in between must be one
    /// of the listed types, else it throws at that token, and is paired with the identifier token.
    /// An identifier with nothing after it throws at the identifier.
    /// </summary>
    private static ContentValueList.ContentValue ParseItem(IEnumerator<CssToken> tokens)
    {
        if (tokens.Current.yrr() != TokenType.Ident)
        {
            throw new CssParseException2(tokens.Current);
        }
        CssToken start = tokens.Current;
        ContentValueList.ContentValue result = null;
        while (tokens.MoveNext())
        {
            if (tokens.Current.yrr() == TokenType.Comma)
            {
                break;
            }
            TokenType type = tokens.Current.yrr();
            ContentValueList.ContentValue item;
            switch (type)
            {
                case TokenType.String:
                    item = new ContentValueList.StringContentValue(start, tokens.Current);
                    break;
                case TokenType.Counter:
                    item = new ContentValueList.CounterValue(start, tokens.Current);
                    break;
                case TokenType.FuncContent:
                    item = new ContentValueList.NormalContentValue(start, tokens.Current);
                    break;
                case TokenType.FuncContentBefore:
                    item = new ContentValueList.BeforeContentValue(start, tokens.Current);
                    break;
                case TokenType.FuncContentAfter:
                    item = new ContentValueList.AfterContentValue(start, tokens.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    item = new ContentValueList.FirstLetterContentValue(start, tokens.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    item = new ContentValueList.EnvUrlValue(start, tokens.Current);
                    break;
                case TokenType.FuncEnvDate:
                    item = new ContentValueList.EnvDateValue(start, tokens.Current);
                    break;
                case TokenType.FuncEnvTime:
                    item = new ContentValueList.EnvTimeValue(start, tokens.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    item = new ContentValueList.EnvDateTimeValue(start, tokens.Current);
                    break;
                default:
                    throw new CssParseException2(tokens.Current);
            }
            // The first value is kept alone; from the second on, the values are wrapped in a
            // composite. Example: ident x, then a string, then a counter gives a
            // CompositeContentValue with Token x and the children StringContentValue and
            // CounterValue, in that order.
            if (result == null)
            {
                result = item;
            }
            else
            {
                ContentValueList.CompositeContentValue composite = result as ContentValueList.CompositeContentValue;
                if (composite == null)
                {
                    // The composite takes the first value's Token, which is the identifier token,
                    // and the first value becomes its first child so it is not lost. On later
                    // passes result is already the composite, so the cast succeeds and only the
                    // new item is added.
                    composite = new ContentValueList.CompositeContentValue(result.Token);
                    composite.AddChild(result);
                    result = composite;
                }
                composite.AddChild(item);
            }
        }
        if (result == null)
        {
            throw new CssParseException2(start);
        }
        return result;
    }

    /// <summary>
    /// Each read builds a new, empty list, so callers never share an instance through this
    /// property.
    /// </summary>
    public static ContentValueList Create
    {
        get { return new ContentValueList(); }
    }
    #endregion
    #region 属性 - 值
    /// <summary>
    /// Elements are written with StringBuilder.Append(object), so each contributes its own
    /// ToString. The string from PdfNamedAction.b("", 13) goes between neighbours but not after the
    /// last, so three elements give two of them. An empty list writes that string once and nothing
    /// else.
    /// </summary>
    protected override string ToCssText
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            if (IsEmpty)
            {
                sb.Append(PdfNamedAction.b("", 13));
            }
            else
            {
                for (int i = 0; i < ske.Count; i++)
                {
                    sb.Append(ske[i]);
                    if (ske.Count - 1 != i)
                    {
                        sb.Append(PdfNamedAction.b("", 13));
                    }
                }
            }
            return sb.ToString();
        }
    }

    public bool IsEmpty
    {
        get { return ske.Count == 0; }
    }
    public int Count
    {
        get { return ske.Count; }
    }
    public ContentValueList.ContentValue this[int index]
    {
        get
        {
            return ske[index];
        }
    }
    #endregion
    #region 类型定义
    internal partial class ContentValue
    {
        #region 属性
        /// <summary>
        /// Text is the identifier token run through yro, while ValueToken holds the typed token
        /// that followed it.
        /// </summary>
        public string Text
        {
            get
            {
                return ajbp.yro();
            }
        }

        public ContentValueList.ValueType Type
        {
            get
            {
                return ajbr;
            }
        }

        internal CssToken Token
        {
            get
            {
                return ajbp;
            }
        }

        internal CssToken ValueToken
        {
            get
            {
                return ajbq;
            }
        }
        #endregion
        #region 内部实例构造函数
        /// <summary>
        /// token is the item's leading identifier and valueToken the token after it. Each subclass
        /// below passes its own fixed ValueType, so Type matches the concrete class.
        /// </summary>
        internal ContentValue(CssToken token, ContentValueList.ValueType type, CssToken valueToken)
        {
            ajbp = token;
            ajbq = valueToken;
            ajbr = type;
        }
        #endregion
        #region 重写父类方法
        /// <summary>
        /// Puts the identifier token's text and the value token's text, in that order, into the
        /// format string from PdfNamedAction.b.
        /// </summary>
        public override string ToString()
        {
            return string.Format(PdfNamedAction.b("60d2a19eed6a44b400f05d8f4153c62065e470c349d9210b28b6c5aa7bd97dee826f76239360118e", 3), ajbp.yro(), ValueToken.yro());
        }
        #endregion
    }
    internal partial class StringContentValue : ContentValueList.ContentValue
    {
        #region 属性
        /// <summary>
        /// Computed on the first read and cached in ajbw. Trim strips every single and double quote
        /// from both ends in any mix, so 'abc' and "abc" both give abc and "'x'" gives x; quotes
        /// inside the text stay.
        /// </summary>
        public string StringValue
        {
            get
            {
                string result = ajbw;
                if (result == null)
                {
                    result = ajbw = ValueToken.yro().Trim(new char[]
                    {
                        '\'',
                        '"'
                    });
                }
                return result;
            }
        }
        #endregion
        #region 实例构造函数
        internal StringContentValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.String, valueToken)
        {
        }
        #endregion
    }
    /// <summary>
    /// From here through EnvDateTimeValue the subclasses add nothing but the ValueType they pass to
    /// the base constructor.
    /// </summary>
    internal class NormalContentValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal NormalContentValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.Content, valueToken)
        {
        }
        #endregion
    }
    internal class BeforeContentValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal BeforeContentValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.ContentBefore, valueToken)
        {
        }
        #endregion
    }
    internal class AfterContentValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal AfterContentValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.ContentAfter, valueToken)
        {
        }
        #endregion
    }
    internal class FirstLetterContentValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal FirstLetterContentValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.ContentFirstLetter, valueToken)
        {
        }
        #endregion
    }
    internal class EnvUrlValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal EnvUrlValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.EnvUrl, valueToken)
        {
        }
        #endregion
    }
    internal class EnvDateValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal EnvDateValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.EnvDate, valueToken)
        {
        }
        #endregion
    }
    internal class EnvTimeValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal EnvTimeValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.EnvTime, valueToken)
        {
        }
        #endregion
    }
    internal class EnvDateTimeValue : ContentValueList.ContentValue
    {
        #region 实例构造函数
        internal EnvDateTimeValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.EnvDateTime, valueToken)
        {
        }
        #endregion
    }
    internal partial class CounterValue : ContentValueList.ContentValue
    {
        #region 属性
        public string CounterName
        {
            get
            {
                return ajby;
            }
        }
        #endregion
        #region 实例构造函数
        /// <summary>
        /// The counter name is read from the value token's own text. A ComponentValueEnumerator is
        /// set up over that text through yrg, the first component is skipped, and the text of the
        /// second becomes the name. If there is no second component the constructor throws at the
        /// value token, so no CounterValue is built without reading a second component.
        /// </summary>
        internal CounterValue(CssToken token, CssToken valueToken) : base(token, ContentValueList.ValueType.Counter, valueToken)
        {
            ComponentValueEnumerator enumerator = new ComponentValueEnumerator(valueToken.yro());
            enumerator.yrg(spr1525.aqha(TokenType.Ident));
            enumerator.MoveNext();
            if (!enumerator.MoveNext())
            {
                throw new CssParseException2(valueToken);
            }
            ajby = enumerator.__n4e07408562bedb8b60ce05c1().yro();
        }
        #endregion
    }
    internal partial class CompositeContentValue : ContentValueList.ContentValue
    {
        #region 属性
        public int ChildCount
        {
            get
            {
                return ajca.Count;
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Appends without checks, so duplicates are kept and the insertion order is the order the
        /// indexer and ToString see.
        /// </summary>
        internal void AddChild(ContentValueList.ContentValue child)
        {
            ajca.Add(child);
        }
        #endregion
        #region 索引器
        public ContentValueList.ContentValue this[int index]
        {
            get
            {
                return ajca[index];
            }
        }
        #endregion
        #region 重写父类方法
        /// <summary>
        /// Writes Text through the format string first. It then writes each child's value-token
        /// text, not the child's ToString, with the PdfNamedAction.b("", 13) string between
        /// children; for two children that string appears once.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(PdfNamedAction.b("6576c43fdf57010ebadcc1250f249b4b85c1ac6d", 13), Text);
            for (int i = 0; i < ajca.Count; i++)
            {
                stringBuilder.Append(ajca[i].ValueToken.yro());
                if (ajca.Count - 1 != i)
                {
                    stringBuilder.Append(PdfNamedAction.b("", 13));
                }
            }
            return stringBuilder.ToString();
        }
        #endregion
    }
    #endregion
}
