/*
 * Parses and prints the items of a CSS content-style declaration. ParseValue reads one item that
 * begins with an identifier, turns each following token into a typed ContentValue subclass chosen
 * by its token type, and stops at a comma or at the end of the tokens. One token gives a single
 * value; several are gathered into a ContentValueGroup whose first token is the shared name. The
 * list exposes its parsed items by index and count, and seg renders them back to text.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentValueList : CssDeclaration {
    /// <summary>
    /// Precondition: the enumerator is on the identifier that names the item. On return the
    /// enumerator sits on the terminating comma or has run out. Tokens after the name are read
    /// until then, and any token type not handled below throws.
    /// </summary>
    private static ContentValue ParseValue(IEnumerator<CssTerm> tokens) {
        if (tokens.Current.yjv() != TokenType.Ident)
            throw new CssParseException(tokens.Current);
        CssTerm name = tokens.Current;
        ContentValue result = null;
        // Example: name, String, Counter, Comma gives a group holding a StringValue and a
        // CounterValue, with Current left on the Comma.
        while (tokens.MoveNext() && tokens.Current.yjv() != TokenType.Comma) {
            ContentValue value;
            switch (tokens.Current.yjv()) {
                case TokenType.String:
                    value = new StringValue(name, tokens.Current);
                    break;
                case TokenType.Counter:
                    value = new CounterValue(name, tokens.Current);
                    break;
                case TokenType.FuncContent:
                    value = new ContentFuncValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentBefore:
                    value = new ContentBeforeValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentAfter:
                    value = new ContentAfterValue(name, tokens.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    value = new FirstLetterValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    value = new EnvUrlValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDate:
                    value = new EnvDateValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvTime:
                    value = new EnvTimeValue(name, tokens.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    value = new EnvDateTimeValue(name, tokens.Current);
                    break;
                default:
                    throw new CssParseException(tokens.Current);
            }
            // The first value is kept as it is, so a one-token item never carries a group wrapper.
            if (result == null) {
                result = value;
                continue;
            }
            // On the second value the single result is wrapped in a new group seeded with its
            // first token. Later values are added straight to that group.
            ContentValueGroup group = result as ContentValueGroup;
            if (group == null) {
                group = new ContentValueGroup(result.FirstToken);
                group.Add(result);
                result = group;
            }
            group.Add(value);
        }
        // A name followed directly by a comma, or by nothing, yields no value and is rejected at
        // the name token.
        if (result == null)
            throw new CssParseException(name);
        return result;
    }
    /// <summary>
    /// An empty list renders as "()". Otherwise each item's ToString is joined with "()" between
    /// neighbours, so items a:b and c:d give "a:b()c:d".
    /// </summary>
    protected override string seg {
        get {
            StringBuilder ret = new StringBuilder();
            if (IsEmpty) {
                ret.Append("()");
            } else {
                for (int idx = 0; idx < sef.Count; idx++) {
                    ret.Append(sef[idx]);
                    if (sef.Count - 1 != idx)
                        ret.Append("()");
                }
            }
            return ret.ToString();
        }
    }
    public bool IsEmpty {
        get { return sef.Count == 0; }
    }
    public int Count {
        get { return sef.Count; }
    }
    public ContentValue this[int index] {
        get { return sef[index]; }
    }
    /// <summary>
    /// A new list is constructed on every access, so no instance is shared between callers.
    /// </summary>
    public static ContentValueList Empty {
        get { return new ContentValueList(); }
    }
    internal partial class ContentValue {
        /// <summary>
        /// Keeps the name token, the value token and the kind. FirstToken, SecondToken, Text and
        /// Kind all read these three fields.
        /// </summary>
        internal ContentValue(CssTerm name, ValueType type, CssTerm val) {
            aitp = name;
            aitq = val;
            aitr = type;
        }
        public string Text {
            get { return aitp.yjs(); }
        }
        public ValueType Kind {
            get { return aitr; }
        }
        internal CssTerm FirstToken {
            get { return aitp; }
        }
        internal CssTerm SecondToken {
            get { return aitq; }
        }
        /// <summary>
        /// Renders as name text, a colon, and value text.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}:{1}", aitp.yjs(), SecondToken.yjs());
        }
    }
    internal partial class StringValue : ContentValue {
        internal StringValue(CssTerm name, CssTerm val) : base(name, ValueType.String, val) {
        }
        public string UnquotedText {
            // Computed on first read and cached in aitw. Trim removes any run of single or double
            // quote characters from both ends, so "'abc'" gives abc and a mixed "\"'x" gives x.
            get { return aitw ?? (aitw = SecondToken.yjs().Trim(new char[] { '\'', '"' })); }
        }
    }
    internal class ContentFuncValue : ContentValue {
        internal ContentFuncValue(CssTerm name, CssTerm val) : base(name, ValueType.Content, val) {
        }
    }
    internal class ContentBeforeValue : ContentValue {
        internal ContentBeforeValue(CssTerm name, CssTerm val) : base(name, ValueType.ContentBefore, val) {
        }
    }
    internal class ContentAfterValue : ContentValue {
        internal ContentAfterValue(CssTerm name, CssTerm val) : base(name, ValueType.ContentAfter, val) {
        }
    }
    internal class FirstLetterValue : ContentValue {
        internal FirstLetterValue(CssTerm name, CssTerm val) : base(name, ValueType.ContentFirstLetter, val) {
        }
    }
    internal class EnvUrlValue : ContentValue {
        internal EnvUrlValue(CssTerm name, CssTerm val) : base(name, ValueType.EnvUrl, val) {
        }
    }
    internal class EnvDateValue : ContentValue {
        internal EnvDateValue(CssTerm name, CssTerm val) : base(name, ValueType.EnvDate, val) {
        }
    }
    internal class EnvTimeValue : ContentValue {
        internal EnvTimeValue(CssTerm name, CssTerm val) : base(name, ValueType.EnvTime, val) {
        }
    }
    internal class EnvDateTimeValue : ContentValue {
        internal EnvDateTimeValue(CssTerm name, CssTerm val) : base(name, ValueType.EnvDateTime, val) {
        }
    }
    internal partial class CounterValue : ContentValue {
        /// <summary>
        /// The counter name is extracted in the constructor, so a malformed counter token fails
        /// while ParseValue runs rather than on a later read of CounterName.
        /// </summary>
        internal CounterValue(CssTerm name, CssTerm val) : base(name, ValueType.Counter, val) {
            // The token's text is re-read with its own TokenReader. The reader is set up by yjk
            // with an identifier pattern, then steps past the first token and requires a second,
            // whose text becomes the counter name.
            TokenReader func = new TokenReader(val.yjs());
            func.yjk(PatternFactory.apzk(TokenType.Ident));
            func.MoveNext();
            // With no second token there is nothing to name, so the original value token is
            // reported.
            if (!func.MoveNext())
                throw new CssParseException(val);
            aity = func.__n4e07408562bedb8b60ce05c1().yjs();
        }
        public string CounterName {
            get { return aity; }
        }
    }
    internal partial class ContentValueGroup : ContentValue {
        internal void Add(ContentValue value) {
            aiua.Add(value);
        }
        public int Count {
            get { return aiua.Count; }
        }
        public ContentValue this[int index] {
            get { return aiua[index]; }
        }
        /// <summary>
        /// Writes the group name and "(", then each child's value text. Append writes the "{0}("
        /// separator as literal characters, so name n with children a and b gives "n(a{0}(b".
        /// </summary>
        public override string ToString() {
            StringBuilder ret = new StringBuilder();
            ret.AppendFormat("{0}(", Text);
            for (int idx = 0; idx < aiua.Count; idx++) {
                ret.Append(aiua[idx].SecondToken.yjs());
                if (aiua.Count - 1 != idx)
                    ret.Append("{0}(");
            }
            return ret.ToString();
        }
    }
}
