using System;
using System.Text;
using LanvoDex;

internal class PdfLexer
{
    /// <summary>
    /// Index of the next byte Advance loads into NextLetter; once the window is full, Letter came
    /// from Offset - 2 and NextLetter from Offset - 1.
    /// </summary>
    private int Offset;
    private byte[] Content;
    private char Letter;
    private char NextLetter;
    private TokenType Type;
    /// <summary>
    /// Holds the text of the token being read; NextToken and most readers clear it first, so a
    /// token's text lasts only until the next NextToken call.
    /// </summary>
    private StringBuilder Builder = new StringBuilder();

    public PdfLexer(byte[] contents)
    {
        Content = contents;
    }

    /// <summary>
    /// Setting this does not reload Current or Lookahead: the next Advance moves the old Lookahead
    /// into Current and reads the new offset into Lookahead.
    /// </summary>
    internal int Position
    {
        get { return this.Offset; }
        set { this.Offset = value; }
    }

    internal byte[] Bytes
    {
        get { return this.Content; }
    }

    /// <summary>
    /// ReadString writes escape translations through the field, and the next ReadChar appends
    /// whatever value is here.
    /// </summary>
    internal char Current
    {
        get { return Letter; }
        set { Letter = value; }
    }

    internal char Lookahead
    {
        get { return NextLetter; }
        set { NextLetter = value; }
    }

    internal StringBuilder Buffer
    {
        get
        {
            return Builder;
        }
    }

    internal TokenType CurrentToken
    {
        get
        {
            return Type;
        }
    }

    private char ReadChar()
    {
        return this.ReadChar(true);
    }

    /// <summary>
    /// Appends the character being left behind before stepping, so the builder ends up holding
    /// every character from the token's start up to, but not including, the new Current.
    /// </summary>
    private char ReadChar(bool appendCurrent)
    {
        if (appendCurrent)
        {
            Builder.Append(Letter);
        }
        return this.Advance();
    }

    /// <summary>
    /// Stops with Current on the '\n', so the text runs from '%' to the end of the line without the
    /// newline.
    /// </summary>
    private TokenType ReadComment()
    {
        this.ClearBuilder();
        char chars;
        do
        {
            chars = this.ReadChar();
        }
        while (chars != '\n' && chars != '\uFFFF');
        return TokenType.Comment;
    }

    /// <summary>
    /// Nested '&lt;' are counted, so a whole dictionary is one token: for "&lt;&lt;x&gt;&gt;" the
    /// count goes to 1 and back to 0, the last '&gt;' ends the loop and Buffer holds
    /// "&lt;&lt;x&gt;&gt;".
    /// </summary>
    private TokenType ReadHexString()
    {
        char openingBracket = '<';
        char closingBracket = '>';
        int bracketCount = 0;
        char chars = this.ReadChar();
        while (true)
        {
            if (chars == '\uFFFF')
            {
                return TokenType.HexString;
            }
            if (chars == openingBracket)
            {
                bracketCount++;
                chars = this.ReadChar();
            }
            else if (chars != closingBracket)
            {
                chars = this.ReadChar();
            }
            else if (bracketCount != 0)
            {
                chars = this.ReadChar();
                bracketCount--;
            }
            else
            {
                this.ReadChar();
                return TokenType.HexString;
            }
        }
    }

    /// <summary>
    /// The opening bracket stays in the text: for "(a\)b)" the escaped ')' does not close, the
    /// final ')' is appended and Buffer holds "(a\)b)".
    /// </summary>
    private TokenType ReadString()
    {
        int bracketCount = 0;
        this.ClearBuilder();
        bool isEscaped = false;
        bool afterBackslash = false;
        char closingBracket;
        if (Letter == '(')
        {
            closingBracket = ')';
        }
        else
        {
            closingBracket = ']';
        }
        char chars = this.ReadChar();
        while (chars != '\uFFFF')
        {
            if (chars == closingBracket && !isEscaped)
            {
                if (bracketCount == 0)
                {
                    this.ReadChar();
                    return TokenType.String;
                }
                bracketCount--;
                chars = this.ReadChar();
                continue;
            }
            bool append = true;
            if (!isEscaped)
            {
                if (chars == '(')
                {
                    bracketCount++;
                }
                else if (chars == ')')
                {
                    bracketCount--;
                }
            }
            // Only b, t, n, r are rewritten; the backslash itself was already appended, and a
            // second backslash is dropped instead of added.
            if (afterBackslash)
            {
                switch (Letter)
                {
                    case 'b':
                        Letter = '\b';
                        break;
                    case 't':
                        Letter = '\t';
                        break;
                    case 'n':
                        Letter = '\n';
                        break;
                    case 'r':
                        Letter = '\r';
                        break;
                    case '\\':
                        append = false;
                        break;
                }
            }
            // Backslashes toggle the escape, so with two in a row the following ')' still closes
            // the string, while after one it does not.
            isEscaped = chars == '\\' ? !isEscaped : false;
            afterBackslash = chars == '\\';
            chars = this.ReadChar(append);
        }
        return TokenType.String;
    }

    /// <summary>
    /// Stops at white space or any delimiter, so "/Type/Page" gives "/Type" and leaves Current on
    /// the second '/'.
    /// </summary>
    private TokenType ReadName()
    {
        this.ClearBuilder();
        char chars;
        do
        {
            chars = this.ReadChar();
        }
        while (chars != '\uFFFF' && !this.IsWhiteSpace(chars) && !this.IsDelimiter(chars));
        return TokenType.Name;
    }

    /// <summary>
    /// Only Offset moves, so the skipped bytes are the three after Lookahead, not Current or
    /// Lookahead.
    /// </summary>
    internal void SkipThreeBytes()
    {
        this.Offset += 3;
    }

    internal char Advance()
    {
        if (Content.Length <= Offset)
        {
            Letter = '\uFFFF';
            NextLetter = '\uFFFF';
        }
        else
        {
            Letter = NextLetter;
            NextLetter = (char)Content[Offset++];
        }
        return Letter;
    }

    /// <summary>
    /// Letter starts as '\0', which counts as white space, so the first call advances twice and
    /// brings Content[0] into Current.
    /// </summary>
    public TokenType NextToken()
    {
        this.ClearBuilder();
        char chars = this.SkipWhiteSpace();
        switch (chars)
        {
            case '"':
            case '\'':
                this.Type = this.ReadOperator();
                return this.Type;

            case '%':
                this.Type = this.ReadComment();
                return this.Type;

            case '(':
            case '[':
                this.Type = this.ReadString();
                return this.Type;

            case '+':
            case '-':
            case '.':
                this.Type = this.ReadNumeric();
                return this.Type;

            case '/':
                this.Type = this.ReadName();
                return this.Type;

            case '<':
                this.Type = this.ReadHexString();
                return this.Type;
        }
        if (char.IsDigit(chars))
        {
            this.Type = this.ReadNumeric();
            return this.Type;
        }
        if (char.IsLetter(chars))
        {
            this.Type = this.ReadOperator();
            return this.Type;
        }
        if (chars == '\uFFFF')
        {
            this.Type = TokenType.Eof;
            return this.Type;
        }
        // Steps past characters no reader takes, such as a lone ')' or '>'; Type is not assigned,
        // so CurrentToken still shows the previous token.
        this.Advance();
        return TokenType.None;
    }

    /// <summary>
    /// A single leading sign is kept, then digits and dots in any mix, so "-1.5" and ".5" are read
    /// whole and both come back as Integer.
    /// </summary>
    private TokenType ReadNumeric()
    {
        char chars = Letter;
        if (chars == '+' || chars == '-')
        {
            this.Builder.Append(Letter);
            chars = this.Advance();
        }
        while (char.IsDigit(chars) || chars == '.')
        {
            this.Builder.Append(Letter);
            chars = this.Advance();
        }
        return TokenType.Integer;
    }

    /// <summary>
    /// Reads letters, quotes and '*' as one run, so "T*" is one operator and "true" is read as an
    /// operator too.
    /// </summary>
    private TokenType ReadOperator()
    {
        this.ClearBuilder();
        char chars = Letter;
        while (this.IsOperatorChar(chars))
        {
            chars = this.ReadChar();
        }
        return TokenType.Operator;
    }

    private bool IsDelimiter(char value)
    {
        switch (value)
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

    private bool IsOperatorChar(char value)
    {
        if (char.IsLetter(value))
        {
            return true;
        }
        return value == '"' || value == '\'' || value == '*';
    }

    /// <summary>
    /// The six PDF white-space characters: NUL, tab, line feed, form feed, carriage return and
    /// space.
    /// </summary>
    private bool IsWhiteSpace(char value)
    {
        switch (value)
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

    private char SkipWhiteSpace()
    {
        while (Letter != '\uFFFF' && this.IsWhiteSpace(Letter))
        {
            this.Advance();
        }
        return Letter;
    }

    private void ClearBuilder()
    {
        Builder.Length = 0;
    }
}
