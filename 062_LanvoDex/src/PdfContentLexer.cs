/*
 * Splits a byte array of PDF content-stream text into tokens, one per NextToken call, recording
 * each token's kind in TokenType and its characters in Text. Reading uses a two-character window:
 * ReadChar shifts nextChar into currentChar and loads the byte at position into nextChar.
 * NextToken skips whitespace, then dispatches on currentChar to a reader for comments, strings or
 * arrays, numbers, names, hex strings or dictionaries, or operators. Each reader leaves the first
 * character after its token in currentChar for the next call. PeekOperator and IsOperatorAhead
 * look ahead by indexing data directly, without moving the window.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render;
// PdfElement.TokenType: the content lexer's token kinds, in this build LanvoDex.Exporting.TokenType (024 ContentTokenizer,
// 062 PdfLexer); the namespace LanvoDex.General.Render.PdfElement holds no TokenType.
using PdfElement = LanvoDex.Exporting;

internal class PdfContentLexer
{
    /// <summary>
    /// Index of the next byte to load into nextChar; nextChar itself came from position - 1.
    /// </summary>
    private int position;

    private byte[] data;

    private char currentChar;

    private char nextChar;

    /// <summary>
    /// Lookup set for IsKnownOperatorAhead, filled once by the static constructor.
    /// </summary>
    private static string[] operatorPairs;

    /// <summary>
    /// Kind of the last token NextToken stored; calls that return None leave it unchanged.
    /// </summary>
    private PdfElement.TokenType tokenType;

    /// <summary>
    /// Chooses ReadDecodedString (escapes resolved) over ReadRawString for tokens starting with '('
    /// or '['.
    /// </summary>
    private bool decodeStrings;

    /// <summary>
    /// Token characters, cleared at the start of every NextToken call and reused across tokens.
    /// </summary>
    private StringBuilder text = new StringBuilder();

    public PdfContentLexer(byte[] data)
    {
        this.data = data;
    }

    internal bool DecodeStrings
    {
        get { return decodeStrings; }
        set { decodeStrings = value; }
    }

    internal int Position
    {
        get { return position; }
        set { position = value; }
    }

    internal byte[] Data
    {
        get { return data; }
    }

    internal char CurrentChar
    {
        get { return currentChar; }
        set { currentChar = value; }
    }

    internal char NextChar
    {
        get { return nextChar; }
        set { nextChar = value; }
    }

    internal StringBuilder Text
    {
        get { return text; }
    }

    internal PdfElement.TokenType TokenType
    {
        get { return tokenType; }
    }

    /// <summary>
    /// Drops the three bytes after nextChar; currentChar and nextChar keep their old values until
    /// the next ReadChar.
    /// </summary>
    internal void SkipThree()
    {
        position += 3;
    }

    internal char ReadChar()
    {
        if (data.Length > position)
        {
            currentChar = nextChar;
            nextChar = (char)data[position++];
        }
        else
        {
            currentChar = nextChar;
            nextChar = '\uFFFF';
        }
        return currentChar;
    }

    /// <summary>
    /// Matches nextChar alone against operatorPairs first, then the pair formed with the byte after
    /// it, stepping over one whitespace character.
    /// </summary>
    private bool IsKnownOperatorAhead()
    {
        char first = nextChar;
        int offset = 0;
        if (Array.IndexOf<string>(operatorPairs, first.ToString()) >= 0)
        {
            return true;
        }
        if (IsWhitespace(first))
        {
            first = (char)data[position];
            offset++;
        }
        string pair = first.ToString() + ((char)data[position + offset]).ToString();
        return Array.IndexOf<string>(operatorPairs, pair) >= 0;
    }

    private char AppendAndReadChar()
    {
        return ReadChar(true);
    }

    /// <summary>
    /// Appends currentChar, the character being left, before advancing, so the token text lags one
    /// character behind the window.
    /// </summary>
    private char ReadChar(bool appendCurrent)
    {
        if (appendCurrent)
        {
            text.Append(currentChar);
        }
        return ReadChar();
    }

    /// <summary>
    /// The '%' and every character up to the newline are appended; the newline itself is not, and
    /// stays in currentChar for SkipWhitespace.
    /// </summary>
    private PdfElement.TokenType ReadComment()
    {
        ClearText();
        char c;
        do
        {
            c = AppendAndReadChar();
        }
        while (c != '\n' && c != '\uFFFF');
        return PdfElement.TokenType.Comment;
    }

    /// <summary>
    /// Counts nested '&lt;' so a dictionary stays one token. Trace for "&lt;&lt;a&gt;&gt;": the
    /// second '&lt;' gives depth 1, the first '&gt;' brings it back to 0, the next '&gt;' breaks
    /// the loop, and the closing append adds it, giving text "&lt;&lt;a&gt;&gt;". Either form is
    /// reported as HexString.
    /// </summary>
    private PdfElement.TokenType ReadHexStringOrDictionary()
    {
        int depth = 0;
        char c = AppendAndReadChar();
        while (true)
        {
            if (c == '<')
            {
                depth++;
                c = AppendAndReadChar();
            }
            else if (c == '\uFFFF')
            {
                return PdfElement.TokenType.HexString;
            }
            else if (c != '>')
            {
                c = AppendAndReadChar();
            }
            else if (depth != 0)
            {
                c = AppendAndReadChar();
                depth--;
            }
            else
            {
                break;
            }
        }
        AppendAndReadChar();
        return PdfElement.TokenType.HexString;
    }

    private PdfElement.TokenType ReadStringOrArray()
    {
        if (decodeStrings)
        {
            return ReadDecodedString();
        }
        return ReadRawString();
    }

    /// <summary>
    /// For '(' the body is decoded in one pass. For '[' characters are copied until ']', and each
    /// nested '(' string is decoded and appended. ReadStringBody stops on the closing ')', so the
    /// ReadChar after it moves the window past that parenthesis.
    /// </summary>
    private PdfElement.TokenType ReadDecodedString()
    {
        ClearText();
        char open = currentChar;
        char c = AppendAndReadChar();
        while (c != '\uFFFF')
        {
            if (open == '(')
            {
                text.Append(ReadStringBody(c));
                ReadChar();
                break;
            }
            if (c == '(')
            {
                c = AppendAndReadChar();
                text.Append(ReadStringBody(c));
                c = ReadChar();
            }
            else if (c == ']')
            {
                AppendAndReadChar();
                break;
            }
            else
            {
                c = AppendAndReadChar();
            }
        }
        return PdfElement.TokenType.String;
    }

    /// <summary>
    /// Keeps the token text mostly as written, including its delimiters, but resolves backslash
    /// escapes. Unescaped parentheses change depth. A closing delimiter ends the token only at
    /// depth 0, or when IsOperatorAhead matches what follows.
    /// </summary>
    private PdfElement.TokenType ReadRawString()
    {
        ClearText();
        int depth = 0;
        bool escaped = false;
        bool skipDepth = false;
        char close;
        if (currentChar == '(')
        {
            close = ')';
        }
        else
        {
            close = ']';
        }
        char c = AppendAndReadChar();
        if (close == ')' && c == '\\')
        {
            escaped = !escaped;
        }
        while (c != '\uFFFF')
        {
            if (c == close && !escaped)
            {
                // At depth above zero a ')' normally just closes a nested pair and is kept; the
                // operator check lets an unbalanced string still end.
                if (depth == 0 || (depth > 0 && IsOperatorAhead()))
                {
                    AppendAndReadChar();
                    return PdfElement.TokenType.String;
                }
                c = AppendAndReadChar();
                continue;
            }
            if (c == '\\')
            {
                escaped = !escaped;
            }
            else
            {
                escaped = false;
            }
            bool isBackslash = c == '\\';
            bool append = true;
            if (!escaped)
            {
                if (!skipDepth)
                {
                    if (c == '(')
                    {
                        depth++;
                    }
                    else if (c == ')')
                    {
                        depth--;
                    }
                }
                skipDepth = false;
            }
            // A backslash is kept only when an octal digit follows, so octal escapes pass through
            // raw; otherwise it is dropped and the switch below handles the escaped character.
            if (isBackslash)
            {
                append = nextChar >= '0' && nextChar <= '9';
            }
            c = ReadChar(append);
            if (append)
            {
                continue;
            }
            // currentChar is overwritten as well as c, because the next ReadChar(true) appends
            // currentChar. Example: "(a\nb)" with a literal backslash-n yields "(a", a real
            // newline, then "b)".
            switch (currentChar)
            {
                case 'b':
                    currentChar = '\b';
                    c = '\b';
                    break;
                case 't':
                    currentChar = '\t';
                    c = '\t';
                    break;
                case 'n':
                    currentChar = '\n';
                    c = '\n';
                    break;
                case 'r':
                    currentChar = '\r';
                    c = '\r';
                    break;
                case 'f':
                    currentChar = '\f';
                    c = '\f';
                    break;
                // The escaped parenthesis is appended on the next iteration; skipDepth stops it
                // from changing depth.
                case '(':
                    text.Append(PdfNamedAction.b("", 16));
                    skipDepth = true;
                    break;
                case ')':
                    text.Append(PdfNamedAction.b("", 16));
                    skipDepth = true;
                    // Setting escaped keeps an escaped ')' from ending a '(' string at the close
                    // check of the next iteration.
                    escaped = true;
                    break;
                // A doubled backslash appends the second one once and advances, so "\\\\" becomes
                // a single backslash.
                case '\\':
                    c = ReadChar(true);
                    escaped = false;
                    break;
            }
        }
        return PdfElement.TokenType.String;
    }

    /// <summary>
    /// Compares the next two characters, after one optional whitespace, with a fixed string from
    /// PdfNamedAction.b.
    /// </summary>
    internal bool IsOperatorAhead()
    {
        if (data.Length <= position)
        {
            return false;
        }
        char first = nextChar;
        int offset = 0;
        if (IsWhitespace(first))
        {
            first = (char)data[position];
            offset++;
        }
        string pair = first.ToString() + ((char)data[position + offset]).ToString();
        return PdfNamedAction.b("", 17) == pair;
    }

    /// <summary>
    /// Returns the decoded body, including the closing ')', and leaves that ')' in currentChar.
    /// Nested unescaped parentheses are kept and tracked by depth.
    /// </summary>
    private string ReadStringBody(char c)
    {
        int depth = 0;
        string result = "";
        while (c != '\uFFFF')
        {
            if (c == '\\')
            {
                c = ReadChar();
                // Up to three octal digits form one character. Example: "\101" gives value 1*64 +
                // 0*8 + 1 = 65, appended as (char)65. A fourth digit is read as ordinary text.
                if (c >= '0' && c < '8')
                {
                    int count = 0;
                    int value = 0;
                    while (c >= '0' && c < '8' && count < 3)
                    {
                        value = value * 8 + c - 48;
                        c = ReadChar();
                        count++;
                    }
                    result += ((char)value).ToString();
                    continue;
                }
                if (c == 'n')
                {
                    c = '\n';
                }
                else if (c == 'r')
                {
                    c = '\r';
                }
                else if (c == 't')
                {
                    c = '\t';
                }
                else if (c == 'b')
                {
                    c = '\b';
                }
                else if (c == 'f')
                {
                    c = '\f';
                }
                else if (c == ')' || c == '(')
                {
                    result += PdfNamedAction.b("", 1);
                }
                result += c.ToString();
                c = ReadChar();
            }
            else if (c == '(')
            {
                depth++;
                result += c.ToString();
                c = ReadChar();
            }
            else if (c == ')' && depth != 0)
            {
                result += c.ToString();
                c = ReadChar();
                depth--;
            }
            else if (c == ')')
            {
                result += c.ToString();
                return result;
            }
            else
            {
                result += c.ToString();
                c = ReadChar();
            }
        }
        return result;
    }

    /// <summary>
    /// Appends the '/' and following characters; whitespace, a delimiter or end of data ends the
    /// name and is left in currentChar.
    /// </summary>
    private PdfElement.TokenType ReadName()
    {
        ClearText();
        while (true)
        {
            char c = AppendAndReadChar();
            if (c == '\uFFFF' || IsWhitespace(c) || IsDelimiter(c))
            {
                return PdfElement.TokenType.Name;
            }
        }
    }

    /// <summary>
    /// Returns a single quote on its own, otherwise two characters after one optional whitespace.
    /// Returns empty when no byte remains beyond nextChar.
    /// </summary>
    internal string PeekOperator()
    {
        if (data.Length <= position)
        {
            return string.Empty;
        }
        char first = nextChar;
        if (first == '\'')
        {
            return first.ToString();
        }
        int offset = 0;
        if (IsWhitespace(first))
        {
            first = (char)data[position];
            offset++;
        }
        return first.ToString() + ((char)data[position + offset]).ToString();
    }

    public PdfElement.TokenType NextToken()
    {
        ClearText();
        char c = SkipWhitespace();
        switch (c)
        {
            case '"':
            case '\'':
                tokenType = ReadOperator();
                return tokenType;
            case '%':
                tokenType = ReadComment();
                return tokenType;
            case '(':
            case '[':
                tokenType = ReadStringOrArray();
                return tokenType;
            case '+':
            case '-':
            case '.':
                tokenType = ReadNumber();
                return tokenType;
            case '/':
                tokenType = ReadName();
                return tokenType;
            case '<':
                tokenType = ReadHexStringOrDictionary();
                return tokenType;
        }
        if (char.IsDigit(c))
        {
            tokenType = ReadNumber();
            return tokenType;
        }
        if (char.IsLetter(c))
        {
            tokenType = ReadOperator();
            return tokenType;
        }
        // Characters no reader starts with, such as ')', ']' or '>', are consumed one at a time
        // and reported as None.
        if (c != '\uFFFF')
        {
            ReadChar();
            return PdfElement.TokenType.None;
        }
        tokenType = PdfElement.TokenType.Eof;
        return tokenType;
    }

    /// <summary>
    /// Accepts an optional sign, then any run of digits and dots, so "-.5" and "1.2.3" are both
    /// taken whole. The result is always reported as Integer, even for reals.
    /// </summary>
    private PdfElement.TokenType ReadNumber()
    {
        char c = currentChar;
        if (c == '+' || c == '-')
        {
            text.Append(currentChar);
            c = ReadChar();
        }
        while (char.IsDigit(c) || c == '.')
        {
            text.Append(currentChar);
            c = ReadChar();
        }
        return PdfElement.TokenType.Integer;
    }

    /// <summary>
    /// Example: "T*" is read as one operator; the character after it is left in currentChar.
    /// </summary>
    private PdfElement.TokenType ReadOperator()
    {
        ClearText();
        char c = currentChar;
        while (IsOperatorChar(c))
        {
            c = AppendAndReadChar();
        }
        return PdfElement.TokenType.Operator;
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
            default:
                return false;
        }
    }

    private bool IsOperatorChar(char c)
    {
        if (char.IsLetter(c))
        {
            return true;
        }
        return c == '"' || c == '\'' || c == '*';
    }

    /// <summary>
    /// '\0' counts as whitespace, which also lets a fresh lexer, whose window starts as two '\0',
    /// skip into the data.
    /// </summary>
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
            default:
                return false;
        }
    }

    /// <summary>
    /// On a fresh lexer this reads twice before reaching data[0], so no separate priming call is
    /// needed.
    /// </summary>
    private char SkipWhitespace()
    {
        while (currentChar != '\uFFFF' && IsWhitespace(currentChar))
        {
            ReadChar();
        }
        return currentChar;
    }

    private void ClearText()
    {
        text.Length = 0;
    }

    /// <summary>
    /// Maps each byte to the char with the same code value, one character per byte.
    /// </summary>
    internal string GetDataAsString()
    {
        string result = "";
        for (int i = 0; i < data.Length; i++)
        {
            result = result + (char)data[i];
        }
        return result;
    }

    /// <summary>
    /// operatorPairs holds four entries, each from the same PdfNamedAction.b call.
    /// </summary>
    static PdfContentLexer()
    {
        operatorPairs = new string[]
        {
            PdfNamedAction.b("", 6),
            PdfNamedAction.b("", 6),
            PdfNamedAction.b("", 6),
            PdfNamedAction.b("", 6)
        };
    }
}
