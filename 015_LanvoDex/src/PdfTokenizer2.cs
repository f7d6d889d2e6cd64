/*
 * Splits a byte array of PDF-style syntax into tokens, one per NextToken call, each reading one
 * byte as one char. Advance drives everything: it shifts a one-character window (Current and
 * Lookahead) along Data. Each Read method consumes one token's characters into the shared Buffer
 * and leaves Current on the first character after the token. The caller reads CurrentToken and
 * Buffer after each call and before the next one, because the next call clears Buffer.
 */
using System;
using System.Text;
using LanvoDex.Exporting;
using TokenType = LanvoDex.Exporting.TokenType;

internal class PdfTokenizer2
{
    /// <summary>
    /// The last token kind that NextToken classified; an unrecognised character does not update it.
    /// </summary>
    private TokenType types;

    /// <summary>
    /// Both window characters start as '\0', which SkipWhitespace treats as blank, so the first
    /// NextToken advances past them without priming.
    /// </summary>
    private char ch;
    private char aheadCh;
    private byte[] content;

    private int index;

    private StringBuilder sb = new StringBuilder();

    public PdfTokenizer2(byte[] bytes)
    {
        this.content = bytes;
    }

    internal TokenType CurrentToken { get { return types; } }

    internal StringBuilder Buffer { get { return sb; } }

    /// <summary>
    /// Setting this moves only the read offset; Current and Lookahead keep their old characters
    /// until Advance shifts new bytes in, unless they are set too.
    /// </summary>
    public int Position { get { return index; } set { index = value; } }

    public char Current { get { return ch; } set { ch = value; } }

    public char Lookahead { get { return aheadCh; } set { aheadCh = value; } }

    public byte[] Data { get { return content; } }

    /// <summary>
    /// Clears Buffer, skips blanks and picks a reader from the first character; an unrecognised
    /// character is consumed and reported as None.
    /// </summary>
    public TokenType NextToken()
    {
        SetTokenBuider();
        char c = SkipWhitespace();
        switch (c)
        {
            case '"':
            case '\'':
                types = ReadKeyword();
                return types;
            case '%':
                types = ReadComment();
                return types;
            case '(':
            case '[':
                types = ReadString();
                return types;
            case '+':
            case '-':
            case '.':
                types = ReadNumeric();
                return types;
            case '/':
                types = ReadName();
                return types;
            case '<':
                types = ReadHexString();
                return types;
        }
        if (char.IsDigit(c))
        {
            types = ReadNumeric();
            return types;
        }
        if (char.IsLetter(c))
        {
            types = ReadKeyword();
            return types;
        }
        if (c == '\uFFFF')
        {
            types = TokenType.Eof;
            return types;
        }
        Advance();
        return TokenType.None;
    }

    private void SetTokenBuider()
    {
        sb.Length = 0;
    }

    // skip all white space
    private char SkipWhitespace()
    {
        while (ch != '\uFFFF')
        {
            char c = ch;
            if (c != ' ' && c != '\0' && c != '\t' && c != '\n' && c != '\f' && c != '\r' && c != '\x7F')
                return ch;
            Advance();
        }
        return ch;
    }

    internal char Advance()
    {
        if (content.Length <= index)
        {
            ch = '\uFFFF';
            aheadCh = '\uFFFF';
            return ch;
        }
        ch = aheadCh;
        aheadCh = (char)content[index++];
        return ch;
    }

    /// <summary>
    /// Appends the '%' and the rest of the line; the '\n' becomes Current but is not appended.
    /// </summary>
    private TokenType ReadComment()
    {
        SetTokenBuider();
        char c;
        do
        {
            c = AppendAndAdvance();
        }
        while (c != '\n' && c != '\uFFFF');

        return TokenType.Comment;
    }

    /// <summary>
    /// The leading '/' is appended before the first check, so only a later delimiter or blank ends
    /// the name, and that character is left unconsumed.
    /// </summary>
    private TokenType ReadName()
    {
        SetTokenBuider();
        char c;
        do
        {
            c = AppendAndAdvance();
        }
        while (c != '\uFFFF' && !IsDelimiterWS(c) && !IsDelimiter(c));

        return TokenType.Name;
    }

    /// <summary>
    /// Accepts an optional sign, then any run of digits and dots. For example, "-12.5" and "1.2.3"
    /// each form one token, and every result is reported as Integer.
    /// </summary>
    private TokenType ReadNumeric()
    {
        char c = ch;
        if (c == '+' || c == '-')
        {
            sb.Append(ch);
            c = Advance();
        }
        while (char.IsDigit(c) || c == '.')
        {
            sb.Append(ch);
            c = Advance();
        }
        return TokenType.Integer;
    }

    /// <summary>
    /// A '(' literal is read whole by ReadSpecial. For '[' the characters are copied until ']', and
    /// each '(' literal inside is read through ReadSpecial, so a ']' inside that literal does not
    /// end the token.
    /// </summary>
    private TokenType ReadString()
    {
        SetTokenBuider();
        char opener = ch;
        char c = AppendAndAdvance();

        if (opener == '(')
        {
            sb.Append(ReadSpecial(c));
            // ReadSpecial stops on the closing ')' without consuming it, so this step moves past
            // it.
            Advance();
            return TokenType.String;
        }

        while (true)
        {
            if (c == '(')
            {
                c = AppendAndAdvance();
                sb.Append(ReadSpecial(c));
                c = Advance();
            }
            else if (c == ']')
            {
                AppendAndAdvance();
                return TokenType.String;
            }
            else if (c == '\uFFFF')
            {
                return TokenType.String;
            }
            else
            {
                c = AppendAndAdvance();
            }
        }
    }

    /// <summary>
    /// Tracks nesting so that "(a(b)c)" yields "a(b)c)": the inner ')' lowers depth from 1 to 0 and
    /// the outer one returns. A backslash copies itself and the next character, so "\)" never
    /// changes depth.
    /// </summary>
    private string ReadSpecial(char c)
    {
        int depth = 0;
        string str = "";
        while (true)
        {
            if (c == '\\')
            {
                str += c.ToString();
                c = Advance();
                str += c.ToString();
                c = Advance();
            }
            else if (c == '(')
            {
                depth++;
                str += c.ToString();
                c = Advance();
            }
            else if (c == ')')
            {
                if (depth == 0)
                {
                    str += c.ToString();
                    return str;
                }
                str += c.ToString();
                c = Advance();
                depth--;
            }
            else if (c == '\uFFFF')
            {
                return str;
            }
            else
            {
                str += c.ToString();
                c = Advance();
            }
        }
    }

    /// <summary>
    /// Counts nested '&lt;' so that "&lt;&lt; /A 1 &gt;&gt;" is returned whole: the second '&lt;'
    /// raises the count to 1 and the first '&gt;' lowers it again. Dictionaries are therefore also
    /// reported as HexString.
    /// </summary>
    private TokenType ReadHexString()
    {
        char open = '<';
        char close = '>';
        int x = 0;
        char cs = AppendAndAdvance();
        while (true)
        {
            if (cs == open)
            {
                x++;
                cs = AppendAndAdvance();
            }
            else if (cs == close)
            {
                if (x == 0)
                {
                    AppendAndAdvance();
                    return TokenType.HexString;
                }
                cs = AppendAndAdvance();
                x--;
            }
            else if (cs == '\uFFFF')
            {
                return TokenType.HexString;
            }
            else
            {
                cs = AppendAndAdvance();
            }
        }
    }

    /// <summary>
    /// Collects letters, quotes and '*', so "T*" and "BT" come out as single operators.
    /// </summary>
    private TokenType ReadKeyword()
    {
        SetTokenBuider();
        char c = ch;
        while (IsOperatorChar(c))
        {
            c = AppendAndAdvance();
        }
        return TokenType.Operator;
    }

    private bool IsOperatorChar(char c)
    {
        if (char.IsLetter(c))
            return true;

        return c == '"' || c == '\'' || c == '*';
    }

    private char AppendAndAdvance()
    {
        sb.Append(ch);
        return Advance();
    }

    private bool IsDelimiterWS(char c)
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
