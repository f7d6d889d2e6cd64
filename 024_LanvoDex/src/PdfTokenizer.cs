using System;
using System.Text;
using LanvoDex.Exporting;

internal class PdfTokenizer
{
    private TokenType tokenType;
    /// <summary>
    /// Starts as '\0', which SkipWhitespace treats as whitespace, so the first NextToken call
    /// primes the window without a separate setup call.
    /// </summary>
    private char currentChar;
    private char nextChar;
    private byte[] sourceBytes;
    private int position;
    /// <summary>
    /// Reused for every token; its text is only valid until the next NextToken call clears it.
    /// </summary>
    private StringBuilder buffer = new StringBuilder();

    internal TokenType CurrentToken
    {
        get
        {
            return this.tokenType;
        }
    }

    internal StringBuilder Buffer
    {
        get
        {
            return this.buffer;
        }
    }

    /// <summary>
    /// Setting this only moves where the next byte is read from; CurrentChar and NextChar keep
    /// their old values until Advance runs.
    /// </summary>
    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public char CurrentChar
    {
        get
        {
            return this.currentChar;
        }
        set
        {
            this.currentChar = value;
        }
    }

    public char NextChar
    {
        get
        {
            return this.nextChar;
        }
        set
        {
            this.nextChar = value;
        }
    }

    public byte[] SourceBytes
    {
        get
        {
            return this.sourceBytes;
        }
    }

    public PdfTokenizer(byte[] bytes)
    {
        this.sourceBytes = bytes;
    }

    /// <summary>
    /// Readers are entered with CurrentChar on the token's first char and return with it on the
    /// first char after the token.
    /// </summary>
    public TokenType NextToken()
    {
        this.ClearBuffer();
        char ch = this.SkipWhitespace();
        switch (ch)
        {
            case '"':
            case '\'':
                return this.tokenType = this.ReadOperator();
            case '%':
                return this.tokenType = this.ReadComment();
            case '(':
            case '[':
                return this.tokenType = this.ReadString();
            case '+':
            case '-':
            case '.':
                return this.tokenType = this.ReadNumber();
            case '/':
                return this.tokenType = this.ReadName();
            case '<':
                return this.tokenType = this.ReadHexString();
        }
        if (char.IsDigit(ch))
            return this.tokenType = this.ReadNumber();
        if (char.IsLetter(ch))
            return this.tokenType = this.ReadOperator();
        // Returned once SkipWhitespace reaches the end marker, so repeated calls at the end keep
        // returning Eof.
        if (ch == '\uffff')
            return this.tokenType = TokenType.Eof;
        // An unrecognised char is stepped over and reported as None without updating CurrentToken,
        // which keeps the previous type.
        this.Advance();
        return TokenType.None;
    }

    private void ClearBuffer()
    {
        this.buffer.Length = 0;
    }

    private char SkipWhitespace()
    {
        while (this.currentChar != '\uffff')
        {
            char ch = this.currentChar;
            if (ch == ' ' || ch == '\0' || ch == '\t' || ch == '\n' || ch == '\f' || ch == '\r' || ch == '\u007f')
                this.Advance();
            else
                return this.currentChar;
        }
        return this.currentChar;
    }

    internal char Advance()
    {
        if (this.sourceBytes.Length <= this.position)
        {
            // Once position reaches the array length, both window chars become the end marker
            // together.
            this.currentChar = this.nextChar = '\uffff';
            return this.currentChar;
        }
        this.currentChar = this.nextChar;
        this.nextChar = (char)this.sourceBytes[this.position++];
        return this.currentChar;
    }

    private TokenType ReadComment()
    {
        this.ClearBuffer();
        char ch;
        // Copies from '%' up to, but not including, the newline, which stays current and is
        // skipped on the next call.
        do
        {
            ch = this.AppendAndAdvance();
        }
        while (ch != '\n' && ch != '\uffff');
        return TokenType.Comment;
    }

    /// <summary>
    /// Keeps the leading '/' and stops at whitespace, a delimiter or the end; for "/Type/Page" the
    /// buffer becomes "/Type".
    /// </summary>
    private TokenType ReadName()
    {
        this.ClearBuffer();
        char ch;
        do
        {
            ch = this.AppendAndAdvance();
        }
        while (!this.IsWhitespace(ch) && !this.IsDelimiter(ch) && ch != '\uffff');
        return TokenType.Name;
    }

    /// <summary>
    /// Relies on NextToken having cleared the buffer. Decimals such as "-1.5" are also reported as
    /// Integer, with the text "-1.5".
    /// </summary>
    private TokenType ReadNumber()
    {
        char ch = this.currentChar;
        if (ch == '+' || ch == '-')
        {
            this.buffer.Append(this.currentChar);
            ch = this.Advance();
        }
        while (char.IsDigit(ch) || ch == '.')
        {
            this.buffer.Append(this.currentChar);
            ch = this.Advance();
        }
        return TokenType.Integer;
    }

    /// <summary>
    /// A '[' token runs to the first ']' found outside a literal, with any "( ... )" inside read by
    /// ReadLiteral so brackets within them do not end it.
    /// </summary>
    private TokenType ReadString()
    {
        this.ClearBuffer();
        char open = this.currentChar;
        char ch = this.AppendAndAdvance();
        if (open == '(')
        {
            this.buffer.Append(this.ReadLiteral(ch));
            // ReadLiteral returns while still on the closing ')', so this step moves past it.
            this.Advance();
            return TokenType.String;
        }
        while (true)
        {
            if (ch == '(')
            {
                ch = this.AppendAndAdvance();
                this.buffer.Append(this.ReadLiteral(ch));
                ch = this.Advance();
            }
            else if (ch == ']')
            {
                this.AppendAndAdvance();
                return TokenType.String;
            }
            else if (ch == '\uffff')
            {
                return TokenType.String;
            }
            else
            {
                ch = this.AppendAndAdvance();
            }
        }
    }

    /// <summary>
    /// Returns the literal text including its closing ')', with escapes left undecoded: for
    /// "(a(b)c)" after the opening '(' it returns "a(b)c)". A backslash and the char after it are
    /// copied as a pair, so "\)" does not close the literal.
    /// </summary>
    private string ReadLiteral(char ch)
    {
        int depth = 0;
        string text = "";
        while (true)
        {
            if (ch == '\\')
            {
                text += ch.ToString();
                ch = this.Advance();
                text += ch.ToString();
                ch = this.Advance();
            }
            else if (ch == '(')
            {
                ++depth;
                text += ch.ToString();
                ch = this.Advance();
            }
            else if (ch == ')')
            {
                // Only a ')' at depth zero ends the literal; the function returns without
                // advancing past it.
                if (depth == 0)
                {
                    text += ch.ToString();
                    return text;
                }
                text += ch.ToString();
                ch = this.Advance();
                --depth;
            }
            else if (ch == '\uffff')
            {
                return text;
            }
            else
            {
                text += ch.ToString();
                ch = this.Advance();
            }
        }
    }

    /// <summary>
    /// Each nested '&lt;' raises the depth, so "&lt;&lt; /A 1 &gt;&gt;" is read as one token: the
    /// second '&lt;' sets depth 1, the first '&gt;' drops it to 0, and the second '&gt;' ends the
    /// token.
    /// </summary>
    private TokenType ReadHexString()
    {
        int depth = 0;
        char ch = this.AppendAndAdvance();
        while (true)
        {
            if (ch == '<')
            {
                ++depth;
                ch = this.AppendAndAdvance();
            }
            else if (ch == '>')
            {
                if (depth == 0)
                {
                    this.AppendAndAdvance();
                    return TokenType.HexString;
                }
                ch = this.AppendAndAdvance();
                --depth;
            }
            else if (ch == '\uffff')
            {
                return TokenType.HexString;
            }
            else
            {
                ch = this.AppendAndAdvance();
            }
        }
    }

    /// <summary>
    /// Collects letters plus '"', '\'' and '*', so "T*" and "true" each become one Operator token.
    /// </summary>
    private TokenType ReadOperator()
    {
        this.ClearBuffer();
        char ch = this.currentChar;
        while (this.IsOperatorChar(ch))
            ch = this.AppendAndAdvance();
        return TokenType.Operator;
    }

    private bool IsOperatorChar(char ch)
    {
        if (char.IsLetter(ch))
            return true;
        return ch == '"' || ch == '\'' || ch == '*';
    }

    private char AppendAndAdvance()
    {
        this.buffer.Append(this.currentChar);
        return this.Advance();
    }

    /// <summary>
    /// Used only by ReadName to end a name.
    /// </summary>
    private bool IsWhitespace(char ch)
    {
        switch (ch)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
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
