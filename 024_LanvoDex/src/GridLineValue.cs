internal partial class GridLineValue : ValueNode
{
    /// <summary>
    /// CreateAuto uses this constructor and then sets the auto flag, leaving start and end unset.
    /// </summary>
    internal GridLineValue() : base (CssToken2.CreateEmpty()) { }
    /// <summary>
    /// The first token becomes the base token, so an empty list fails at tokens[0] before the count
    /// is checked.
    /// </summary>
    internal GridLineValue(System.Collections.Generic.IList<CssToken2> tokens) : base (tokens[0])
    {
        switch (tokens.Count)
        {
            case 1:
            {
                CssToken2 token = tokens[0];
                // A single auto keyword sets only the flag, and any other single token becomes the
                // start with no end. For example, a lone integer token 3 gives start 3.
                if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
                {
                    isAuto = true;
                }
                else
                {
                    start = ParseToken(token);
                }
                break;
            }
            // Each of the two tokens is parsed on its own, so auto is rejected here because
            // ParseToken has no case for it.
            case 2:
                start = ParseToken(tokens[0]);
                end = ParseToken(tokens[1]);
                break;
            default:
                // Three or more tokens throw, and the third token is reported as the offending
                // one.
                throw new CssSyntaxException(tokens[2]);
        }
    }
    /// <summary>
    /// Maps one token to a GridLineToken: a string becomes a name, an integer a line number, and
    /// the start or end keyword a flagged token. Any other type throws CssSyntaxException.
    /// </summary>
    private static GridLineValue.GridLineToken ParseToken(CssToken2 token)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.String)
        {
            // Trim removes all leading and trailing single and double quotes, so the text 'main'
            // yields main.
            return new GridLineValue.GridLineToken(token.GetText().Trim(new char[] { '\'', '\"'}));
        }
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            // The int cast truncates any fractional part the parsed number carries.
            return new GridLineValue.GridLineToken((int)new NumberValueParser(true).Parse(token).GetNumber());
        }
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
                return GridLineValue.GridLineToken.CreateEnd();
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
                return GridLineValue.GridLineToken.CreateStart();
        }
        throw new CssSyntaxException(token);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildCss()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (IsAuto())
        {
            builder.Append("");
        }
        else
        {
            // Without auto, the start is written and the end is appended right after it only when
            // present, with no separator between them.
            builder.Append(Start());
            if (End() != null)
            {
                builder.Append(End());
            }
        }
        return builder.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAuto()
    {
        return isAuto;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GridLineValue.GridLineToken Start()
    {
        return start;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GridLineValue.GridLineToken End()
    {
        return end;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridLineValue CreateAuto()
    {
        // The auto form is built by setting the flag after construction, because no constructor
        // takes it.
        GridLineValue value = new GridLineValue();
        value.isAuto = true;
        return value;
    }
    internal partial class GridLineToken
    {
        /// <summary>
        /// CreateStart and CreateEnd use this constructor and each then sets one keyword flag.
        /// </summary>
        private GridLineToken() { }
        /// <summary>
        /// Each value constructor sets its value together with the matching Has flag, so a token
        /// built this way carries one kind of value.
        /// </summary>
        internal GridLineToken(string value)
        {
            stringValue = value;
            hasStringValue = true;
        }
        internal GridLineToken(int value)
        {
            intValue = value;
            hasIntValue = true;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasIntValue()
        {
            return hasIntValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasStringValue()
        {
            return hasStringValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEnd()
        {
            return isEnd;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsStart()
        {
            return isStart;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int IntValue()
        {
            return intValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string StringValue()
        {
            return stringValue;
        }
        /// <summary>
        /// The integer is checked first, then the string. Start and end tokens, which carry
        /// neither, take the remaining branches.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (HasIntValue())
            {
                builder.Append(IntValue());
            }
            else if (HasStringValue())
            {
                builder.Append(StringValue());
            }
            else if (IsStart())
            {
                builder.Append("");
            }
            else
            {
                builder.Append("");
            }
            return builder.ToString();
        }
        /// <summary>
        /// Builds the start keyword token. CreateEnd below does the same with the end flag.
        /// </summary>
        internal static GridLineValue.GridLineToken CreateStart()
        {
            GridLineValue.GridLineToken token = new GridLineValue.GridLineToken();
            token.isStart = true;
            return token;
        }
        internal static GridLineValue.GridLineToken CreateEnd()
        {
            GridLineValue.GridLineToken token = new GridLineValue.GridLineToken();
            token.isEnd = true;
            return token;
        }
    }
}
