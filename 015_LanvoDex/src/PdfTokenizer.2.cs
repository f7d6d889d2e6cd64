using System.Text;

internal class PdfTokenizer
{
    private LanvoDex.Exporting.TokenType currentToken;
    private char currentChar;
    private char lookaheadChar;
    private byte[] data;
    /// <summary>
    /// Index of the next byte to load into lookaheadChar, not of currentChar: after setting it,
    /// that byte reaches currentChar only on the second Advance.
    /// </summary>
    private int position;
    private StringBuilder buffer = new StringBuilder();

    internal LanvoDex.Exporting.TokenType CurrentToken
    {
        get { return currentToken; }
    }

    internal StringBuilder Buffer
    {
        get { return buffer; }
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

    public char LookaheadChar
    {
        get { return lookaheadChar; }
        set { lookaheadChar = value; }
    }

    public byte[] Data
    {
        get { return data; }
    }

    public PdfTokenizer(byte[] data)
    {
        this.data = data;
    }

    public LanvoDex.Exporting.TokenType NextToken()
    {
        ClearBuffer();
        // Both characters start as '\0', which counts as whitespace, so the first call advances
        // twice: currentChar takes the initial '\0' lookahead, then data[0], with data[1] now in
        // lookahead.
        char ch = SkipWhitespace();
        switch (ch)
        {
            case '"':
            case '\'':
                currentToken = ReadOperator();
                return currentToken;
            case '%':
                currentToken = ReadComment();
                return currentToken;
            case '(':
            case '[':
                currentToken = ReadString();
                return currentToken;
            case '+':
            case '-':
            case '.':
                currentToken = ReadNumber();
                return currentToken;
            case '/':
                currentToken = ReadName();
                return currentToken;
            case '<':
                currentToken = ReadHexString();
                return currentToken;
        }
        if (char.IsDigit(ch))
        {
            currentToken = ReadNumber();
            return currentToken;
        }
        if (char.IsLetter(ch))
        {
            currentToken = ReadOperator();
            return currentToken;
        }
        if (ch == '\uffff')
        {
            currentToken = LanvoDex.Exporting.TokenType.Eof;
            return LanvoDex.Exporting.TokenType.Eof;
        }
        // Any other character is stepped over so repeated calls keep moving; CurrentToken keeps
        // its previous value for this None result.
        Advance();
        return LanvoDex.Exporting.TokenType.None;
    }

    private void ClearBuffer()
    {
        buffer.Length = 0;
    }

    private char SkipWhitespace()
    {
        while (currentChar != '\uffff' && (IsWhitespace(currentChar) || currentChar == '\u007f'))
        {
            Advance();
        }
        return currentChar;
    }

    internal char Advance()
    {
        if (data.Length <= position)
        {
            currentChar = '\uffff';
            lookaheadChar = '\uffff';
        }
        else
        {
            currentChar = lookaheadChar;
            lookaheadChar = (char)data[position++];
        }
        return currentChar;
    }

    private LanvoDex.Exporting.TokenType ReadComment()
    {
        ClearBuffer();
        char ch;
        do
        {
            ch = AppendAndAdvance();
        }
        while (ch != '\n' && ch != '\uffff');
        return LanvoDex.Exporting.TokenType.Comment;
    }

    private LanvoDex.Exporting.TokenType ReadName()
    {
        ClearBuffer();
        char ch = AppendAndAdvance();
        // The leading '/' is kept; since '/' is itself a delimiter, "/A/B" yields "/A" and then
        // "/B".
        while (!IsWhitespace(ch) && !IsDelimiter(ch) && ch != '\uffff')
        {
            ch = AppendAndAdvance();
        }
        return LanvoDex.Exporting.TokenType.Name;
    }

    private LanvoDex.Exporting.TokenType ReadNumber()
    {
        char ch = currentChar;
        if (ch == '+' || ch == '-')
        {
            buffer.Append(currentChar);
            ch = Advance();
        }
        // Any run of digits and dots is taken, so "-3.5" and "1.2.3" each become one token, all
        // reported as Integer; a lone "+" gives just "+".
        while (char.IsDigit(ch) || ch == '.')
        {
            buffer.Append(currentChar);
            ch = Advance();
        }
        return LanvoDex.Exporting.TokenType.Integer;
    }

    private LanvoDex.Exporting.TokenType ReadString()
    {
        ClearBuffer();
        char start = currentChar;
        char ch = AppendAndAdvance();
        // ReadLiteral already added the closing ')' but leaves it current, so this Advance steps
        // past it.
        if (start == '(')
        {
            string literal = ReadLiteral(ch);
            buffer.Append(literal);
            Advance();
            return LanvoDex.Exporting.TokenType.String;
        }
        // Array text runs to the first ']' outside a literal; brackets are not counted, but
        // literals are copied whole, so "[(a]b) 5]" stays one token.
        while (true)
        {
            if (ch == '(')
            {
                ch = AppendAndAdvance();
                string literal = ReadLiteral(ch);
                buffer.Append(literal);
                ch = Advance();
            }
            else if (ch == ']')
            {
                AppendAndAdvance();
                return LanvoDex.Exporting.TokenType.String;
            }
            else if (ch == '\uffff')
            {
                return LanvoDex.Exporting.TokenType.String;
            }
            else
            {
                ch = AppendAndAdvance();
            }
        }
    }

    private string ReadLiteral(char ch)
    {
        // depth counts unescaped '(' after the opening one, so for "(a(b)c)" this returns "a(b)c)"
        // at the second ')'; a backslash copies the next character unexamined, so an escaped
        // parenthesis neither opens nor closes. At end of input the partial text is returned.
        int depth = 0;
        string text = "";
        while (true)
        {
            if (ch == '\\')
            {
                text += ch.ToString();
                ch = Advance();
                text += ch.ToString();
                ch = Advance();
            }
            else if (ch == '(')
            {
                depth++;
                text += ch.ToString();
                ch = Advance();
            }
            else if (ch == ')')
            {
                if (depth == 0)
                {
                    text += ch.ToString();
                    return text;
                }
                text += ch.ToString();
                ch = Advance();
                depth--;
            }
            else if (ch == '\uffff')
            {
                return text;
            }
            else
            {
                text += ch.ToString();
                ch = Advance();
            }
        }
    }

    private LanvoDex.Exporting.TokenType ReadHexString()
    {
        char open = '<';
        char close = '>';
        // depth counts nested '<', so a dictionary such as "<</A 1>>" comes back whole as one
        // HexString token.
        int depth = 0;
        char ch = AppendAndAdvance();
        while (true)
        {
            if (ch == open)
            {
                depth++;
                ch = AppendAndAdvance();
            }
            else if (ch == close)
            {
                if (depth == 0)
                {
                    AppendAndAdvance();
                    return LanvoDex.Exporting.TokenType.HexString;
                }
                ch = AppendAndAdvance();
                depth--;
            }
            else if (ch == '\uffff')
            {
                return LanvoDex.Exporting.TokenType.HexString;
            }
            else
            {
                ch = AppendAndAdvance();
            }
        }
    }

    private LanvoDex.Exporting.TokenType ReadOperator()
    {
        ClearBuffer();
        char ch = currentChar;
        // Letters, quotes and '*' extend the operator, so "T*" is one token; '*' alone never
        // starts one from NextToken.
        while (IsOperatorChar(ch))
        {
            ch = AppendAndAdvance();
        }
        return LanvoDex.Exporting.TokenType.Operator;
    }

    private bool IsOperatorChar(char ch)
    {
        if (char.IsLetter(ch))
        {
            return true;
        }
        return ch == '"' || ch == '\'' || ch == '*';
    }

    private char AppendAndAdvance()
    {
        buffer.Append(currentChar);
        return Advance();
    }

    private bool IsWhitespace(char ch)
    {
        switch (ch)
        {
            case '\0':
            case ' ':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
                return true;
            default:
                return false;
        }
    }

    private bool IsDelimiter(char ch)
    {
        switch (ch)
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
            default:
                return false;
        }
    }
}
