internal class PdfLexer
{
    /// <summary>
    /// Set only when NextToken recognizes a token, so an unrecognized character leaves the previous
    /// kind here.
    /// </summary>
    private LanvoDex.Exporting.TokenType currentToken;

    private char currentChar;

    private char nextChar;

    private byte[] data;

    /// <summary>
    /// After two reads, currentChar holds data[position - 2] and nextChar holds data[position - 1].
    /// Setting Position without matching CurrentChar and NextChar breaks that relation.
    /// </summary>
    private int position;

    /// <summary>
    /// One buffer, cleared at the start of each token. TokenText returns this same instance, so its
    /// contents change on the next NextToken call.
    /// </summary>
    private System.Text.StringBuilder text = new System.Text.StringBuilder();

    internal LanvoDex.Exporting.TokenType CurrentToken
    {
        get { return currentToken; }
    }

    internal System.Text.StringBuilder TokenText
    {
        get { return text; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public char CurrentChar
    {
        get { return currentChar; }
        set { currentChar = value; }
    }

    public char NextChar
    {
        get { return nextChar; }
        set { nextChar = value; }
    }

    public byte[] Data
    {
        get { return data; }
    }

    public PdfLexer(byte[] data)
    {
        this.data = data;
    }

    public LanvoDex.Exporting.TokenType NextToken()
    {
        ResetText();
        // A fresh lexer starts with both characters at '\0', which counts as whitespace here, so
        // this skip pulls in the first real bytes without a separate priming call.
        char c = SkipWhitespace();
        switch (c)
        {
            case '%':
                return currentToken = ReadComment();
            case '/':
                return currentToken = ReadName();
            case '+':
            case '-':
            case '.':
                return currentToken = ReadNumber();
            case '(':
            case '[':
                return currentToken = ReadString();
            case '<':
                return currentToken = ReadHexString();
            case '"':
            case '\'':
                return currentToken = ReadOperator();
        }
        if (char.IsDigit(c))
        {
            return currentToken = ReadNumber();
        }
        if (char.IsLetter(c))
        {
            return currentToken = ReadOperator();
        }
        if (c == '\uffff')
        {
            return currentToken = LanvoDex.Exporting.TokenType.Eof;
        }
        // Stray characters such as ')' or ']' are stepped over and reported as None, so callers
        // keep looping until Eof.
        Advance();
        return LanvoDex.Exporting.TokenType.None;
    }

    private void ResetText()
    {
        text.Length = 0;
    }

    private char SkipWhitespace()
    {
        while (currentChar != '\uffff')
        {
            char c = currentChar;
            if (c == ' ' || c == '\u007f' || c == '\0' || c == '\t' || c == '\n' || c == '\f' || c == '\r')
            {
                Advance();
            }
            else
            {
                return currentChar;
            }
        }
        return currentChar;
    }

    internal char Advance()
    {
        if (data.Length <= position)
        {
            currentChar = '\uffff';
            nextChar = '\uffff';
            return currentChar;
        }
        currentChar = nextChar;
        nextChar = (char)data[position++];
        return currentChar;
    }

    private LanvoDex.Exporting.TokenType ReadComment()
    {
        ResetText();
        char c;
        // The text starts with '%' and runs up to, but not including, '\n'. That '\n' stays as
        // currentChar for the next whitespace skip, and a '\r' before it is kept in the text.
        do
        {
            c = AppendAndAdvance();
        }
        while (c != '\n' && c != '\uffff');
        return LanvoDex.Exporting.TokenType.Comment;
    }

    private LanvoDex.Exporting.TokenType ReadName()
    {
        ResetText();
        char c;
        // The leading '/' goes in first, and since '/' is also a delimiter, "/A/B" yields "/A" and
        // then "/B".
        do
        {
            c = AppendAndAdvance();
        }
        while (!IsWhitespace(c) && !IsDelimiter(c) && c != '\uffff');
        return LanvoDex.Exporting.TokenType.Name;
    }

    /// <summary>
    /// Uses the text that NextToken already cleared. It takes one sign, then any run of digits and
    /// dots, so "-.5" and "1.2.3" are taken whole and a lone "+" gives the text "+". Each result is
    /// typed Integer.
    /// </summary>
    private LanvoDex.Exporting.TokenType ReadNumber()
    {
        char c = currentChar;
        if (c == '+' || c == '-')
        {
            text.Append(currentChar);
            c = Advance();
        }
        while (char.IsDigit(c) || c == '.')
        {
            text.Append(currentChar);
            c = Advance();
        }
        return LanvoDex.Exporting.TokenType.Integer;
    }

    private LanvoDex.Exporting.TokenType ReadString()
    {
        ResetText();
        char first = currentChar;
        char c = AppendAndAdvance();
        // For "(a(b)c)", ReadLiteral returns "a(b)c)" after the '(' already appended, with
        // currentChar left on the final ')'. The Advance that follows steps past it.
        if (first == '(')
        {
            text.Append(ReadLiteral(c));
            Advance();
            return LanvoDex.Exporting.TokenType.String;
        }
        // Array form: characters are copied up to ']'. Parenthesized strings go to ReadLiteral, so
        // a ']' inside them does not end the token. A nested '[' is not counted, so the first ']'
        // outside a string closes the token.
        while (true)
        {
            if (c == '(')
            {
                c = AppendAndAdvance();
                text.Append(ReadLiteral(c));
                c = Advance();
            }
            else if (c == ']')
            {
                AppendAndAdvance();
                return LanvoDex.Exporting.TokenType.String;
            }
            else if (c == '\uffff')
            {
                return LanvoDex.Exporting.TokenType.String;
            }
            else
            {
                c = AppendAndAdvance();
            }
        }
    }

    /// <summary>
    /// Tracks nesting in depth and returns at a ')' found at depth zero, appending it without
    /// advancing past it. A backslash and the character after it are copied as they are, so "\)"
    /// never closes the string. At end of data it returns without a closing ')'.
    /// </summary>
    private string ReadLiteral(char c)
    {
        int depth = 0;
        string result = "";
        while (true)
        {
            if (c == '\\')
            {
                result += c.ToString();
                c = Advance();
                result += c.ToString();
                c = Advance();
            }
            else if (c == '(')
            {
                depth++;
                result += c.ToString();
                c = Advance();
            }
            else if (c == ')')
            {
                if (depth == 0)
                {
                    result += c.ToString();
                    return result;
                }
                result += c.ToString();
                c = Advance();
                depth--;
            }
            else if (c == '\uffff')
            {
                return result;
            }
            else
            {
                result += c.ToString();
                c = Advance();
            }
        }
    }

    private LanvoDex.Exporting.TokenType ReadHexString()
    {
        // Each further '<' raises depth. For "<<>>" the trace is '<', then '<' (depth 1), then '>'
        // (depth 0), then the closing '>', so a dictionary comes back as one HexString token.
        int depth = 0;
        char c = AppendAndAdvance();
        while (true)
        {
            if (c == '<')
            {
                depth++;
                c = AppendAndAdvance();
            }
            else if (c == '>')
            {
                if (depth == 0)
                {
                    AppendAndAdvance();
                    return LanvoDex.Exporting.TokenType.HexString;
                }
                c = AppendAndAdvance();
                depth--;
            }
            else if (c == '\uffff')
            {
                return LanvoDex.Exporting.TokenType.HexString;
            }
            else
            {
                c = AppendAndAdvance();
            }
        }
    }

    private LanvoDex.Exporting.TokenType ReadOperator()
    {
        ResetText();
        char c = currentChar;
        // Collects letters plus '"', '\'' and '*', so "T*" is read as one operator.
        while (IsOperatorChar(c))
        {
            c = AppendAndAdvance();
        }
        return LanvoDex.Exporting.TokenType.Operator;
    }

    private bool IsOperatorChar(char c)
    {
        if (char.IsLetter(c))
        {
            return true;
        }
        return c == '"' || c == '\'' || c == '*';
    }

    private char AppendAndAdvance()
    {
        text.Append(currentChar);
        return Advance();
    }

    private bool IsWhitespace(char c)
    {
        switch (c)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
                return true;
        }
        return false;
    }

    private bool IsDelimiter(char c)
    {
        switch (c)
        {
            case '%':
            case '(':
            case ')':
            case '/':
            case '<':
            case '>':
            case '[':
            case ']':
                return true;
        }
        return false;
    }
}
