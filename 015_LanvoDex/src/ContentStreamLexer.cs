/*
 * Splits the bytes of a PDF content stream into tokens, one per NextToken call. Each call clears
 * Buffer and skips whitespace, then picks a reader from the current character: comment, string,
 * name, number, hex string or operator. It returns the token kind and leaves the token's text in
 * Buffer. Bytes arrive through a two-character window, currentChar and nextChar, which AdvanceChar
 * slides forward from position. RawMode chooses how '(' and '[' tokens are read, and callers can
 * move or patch the window through Position, CurrentChar and NextChar between calls.
 */
using System.Text;
using LanvoDex.Actions;
using TokenType = LanvoDex.General.Render.PdfElement.TokenType;

internal class ContentStreamLexer {
    /// <summary>
    /// Bytes are widened to chars in the range 0x00 to 0xFF, so no data byte can ever equal this
    /// end marker.
    /// </summary>
    private const char EndOfData = '\uffff';
    /// <summary>
    /// Index of the next byte that AdvanceChar will load into nextChar. currentChar trails it by
    /// two bytes.
    /// </summary>
    private int position;
    private byte[] data;
    private char currentChar;
    private char nextChar;
    private TokenType tokenType;
    /// <summary>
    /// When true, ReadString decodes escapes through ReadRawString. Otherwise ReadLiteralString is
    /// used.
    /// </summary>
    private bool rawMode;
    private StringBuilder buffer = new StringBuilder();

    /// <summary>
    /// The window is not primed here, so both chars start as '\0'. IsWhitespace counts '\0' as
    /// whitespace, so the first NextToken skips them before reading real bytes.
    /// </summary>
    public ContentStreamLexer (byte[] data) {
        this.data = data;
    }

    internal bool RawMode {
        get { return this.rawMode; }
        set { this.rawMode = value; }
    }

    /// <summary>
    /// Setting this changes only the read index. Chars already held in currentChar and nextChar
    /// stay as they are.
    /// </summary>
    internal int Position {
        get { return this.position; }
        set { this.position = value; }
    }

    internal byte[] Data {
        get { return this.data; }
    }

    internal char CurrentChar {
        get { return this.currentChar; }
        set { this.currentChar = value; }
    }

    internal char NextChar {
        get { return this.nextChar; }
        set { this.nextChar = value; }
    }

    internal StringBuilder Buffer {
        get { return this.buffer; }
    }

    internal TokenType Token {
        get { return this.tokenType; }
    }

    private char ConsumeChar () {
        return this.MoveNext (true);
    }

    /// <summary>
    /// Appends the char being left behind, not the one being moved to. A token's first character
    /// therefore lands in Buffer and the stopping character does not.
    /// </summary>
    private char MoveNext (bool append) {
        if (append) {
            this.buffer.Append(this.currentChar);
        }
        return this.AdvanceChar();
    }

    /// <summary>
    /// Buffer keeps the leading '%' and stops before the '\n', which stays current for the next
    /// token.
    /// </summary>
    private TokenType ReadComment () {
        this.ClearBuffer();
        char c;
        do {
            c = this.ConsumeChar();
        } while (c != '\n' && c != EndOfData);
        return TokenType.Comment;
    }

    /// <summary>
    /// Every '&lt;' raises depth and every '&gt;' lowers it, so "&lt;&lt; /A 1 &gt;&gt;" comes back
    /// whole as one HexString token, closing '&gt;' included. For "&lt;48&gt;", Buffer ends as
    /// "&lt;48&gt;".
    /// </summary>
    private TokenType ReadHexString () {
        int depth = 0;
        char c = this.ConsumeChar();
        while (true) {
            if (c == EndOfData) {
                return TokenType.HexString;
            }
            if (c == '<') {
                depth++;
                c = this.ConsumeChar();
            } else if (c != '>') {
                c = this.ConsumeChar();
            } else if (depth != 0) {
                c = this.ConsumeChar();
                depth--;
            } else {
                this.ConsumeChar();
                return TokenType.HexString;
            }
        }
    }

    private TokenType ReadString () {
        if (this.rawMode) {
            return this.ReadRawString();
        }
        return this.ReadLiteralString();
    }

    /// <summary>
    /// For '(', Buffer becomes the '(' followed by ReadEscapedString's text up to and including the
    /// matching ')'. For '[', array text is copied char by char, each inner string is decoded the
    /// same way, and the copy ends with the closing ']'.
    /// </summary>
    private TokenType ReadRawString () {
        this.ClearBuffer();
        char open = this.currentChar;
        char c = this.ConsumeChar();
        if (open == '(') {
            if (c != EndOfData) {
                this.buffer.Append(this.ReadEscapedString(c));
                // Steps past the ')' that ReadEscapedString stopped on.
                this.AdvanceChar();
            }
            return TokenType.String;
        }
        while (c != EndOfData) {
            if (c == '(') {
                c = this.ConsumeChar();
                this.buffer.Append(this.ReadEscapedString(c));
                c = this.AdvanceChar();
            } else if (c == ']') {
                this.ConsumeChar();
                return TokenType.String;
            } else {
                c = this.ConsumeChar();
            }
        }
        return TokenType.String;
    }

    private TokenType ReadLiteralString () {
        bool escaped = false;
        bool afterBackslash = false;
        bool append;
        int depth = 0;
        this.ClearBuffer();
        // A ']' close is only matched at depth 0, and depth is then counted from the parentheses
        // inside the array.
        char close = this.currentChar == '(' ? ')' : ']';
        char c = this.ConsumeChar();
        while (c != EndOfData) {
            // A close char is skipped as a terminator when it is escaped. For "\\)", the two
            // backslashes toggle escaped back to false, so the ')' ends the string.
            if (c == close && !escaped) {
                if (depth == 0) {
                    this.ConsumeChar();
                    return TokenType.String;
                }
                // A ')' at depth 1 or more closes a nested pair. In "(a(b)c)" the inner ')'
                // returns depth to 0 and is kept, so Buffer ends as "(a(b)c)".
                if (close == ')') {
                    depth--;
                }
                c = this.ConsumeChar();
                continue;
            }
            append = true;
            if (!escaped) {
                if (c == '(') {
                    depth++;
                } else if (c == ')') {
                    depth--;
                }
            }
            // The backslash itself was already appended. Here the letter after it is swapped for
            // its control char before being appended, so "\n" becomes a backslash followed by a
            // newline. A second backslash is dropped instead.
            if (afterBackslash) {
                switch (this.currentChar) {
                case 'b':
                    this.currentChar = '\b';
                    break;
                case 't':
                    this.currentChar = '\t';
                    break;
                case 'n':
                    this.currentChar = '\n';
                    break;
                case 'r':
                    this.currentChar = '\r';
                    break;
                case '\\':
                    append = false;
                    break;
                }
            }
            // Each backslash flips escaped, so a run of backslashes alternates between escaping
            // and not escaping.
            escaped = c == '\\' ? !escaped : false;
            afterBackslash = c == '\\';
            c = this.MoveNext(append);
        }
        return TokenType.String;
    }

    /// <summary>
    /// Works from raw chars without using Buffer. The returned text includes the closing ')' that
    /// matches the opening one, and unescaped '(' and ')' pairs inside are kept.
    /// </summary>
    private string ReadEscapedString (char c) {
        int depth = 0;
        string text = "";
        int key = 18;
        while (c != EndOfData) {
            if (c == '\\') {
                c = this.AdvanceChar();
                // Reads up to three octal digits. For "\101", value goes 1, then 8, then 65,
                // giving 'A'.
                if (c >= '0' && c < '8') {
                    int digits = 0;
                    int value = 0;
                    while (c >= '0' && c < '8' && digits < 3) {
                        value = value * 8 + c - 48;
                        c = this.AdvanceChar();
                        digits++;
                    }
                    this.position--;
                    c = (char)value;
                } else {
                    switch (c) {
                    case 'n':
                        c = '\n';
                        break;
                    case 'r':
                        c = '\r';
                        break;
                    case 't':
                        c = '\t';
                        break;
                    case 'b':
                        c = '\b';
                        break;
                    case 'f':
                        c = '\f';
                        break;
                    case '(':
                    case ')':
                        text += LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    }
                }
                text += c;
                c = this.AdvanceChar();
            } else if (c == '(') {
                depth++;
                text += c;
                c = this.AdvanceChar();
            } else if (c == ')') {
                text += c;
                if (depth == 0) {
                    return text;
                }
                c = this.AdvanceChar();
                depth--;
            } else {
                text += c;
                c = this.AdvanceChar();
            }
        }
        return text;
    }

    /// <summary>
    /// Buffer keeps the leading '/' and stops at whitespace or any delimiter, so "/A/B" yields "/A"
    /// first.
    /// </summary>
    private TokenType ReadName () {
        this.ClearBuffer();
        char c;
        do {
            c = this.ConsumeChar();
        } while (c != EndOfData && !this.IsWhitespace(c) && !this.IsDelimiter(c));
        return TokenType.Name;
    }

    /// <summary>
    /// Only the read index moves. The next two advances still return chars that were already
    /// loaded, and the skip shows up from the byte loaded after that.
    /// </summary>
    internal void SkipThreeBytes () {
        this.position += 3;
    }

    /// <summary>
    /// Once position reaches the end of data, both window chars become EndOfData in the same call.
    /// </summary>
    internal char AdvanceChar () {
        if (this.data.Length <= this.position) {
            this.currentChar = EndOfData;
            this.nextChar = EndOfData;
        } else {
            this.currentChar = this.nextChar;
            this.nextChar = (char)this.data[this.position++];
        }
        return this.currentChar;
    }

    public TokenType NextToken () {
        this.ClearBuffer();
        char c = this.SkipWhitespace();
        switch (c) {
        case '"':
        case '\'':
            this.tokenType = this.ReadOperator();
            return this.tokenType;
        case '%':
            this.tokenType = this.ReadComment();
            return this.tokenType;
        case '(':
        case '[':
            this.tokenType = this.ReadString();
            return this.tokenType;
        case '+':
        case '-':
        case '.':
            this.tokenType = this.ReadNumber();
            return this.tokenType;
        case '/':
            this.tokenType = this.ReadName();
            return this.tokenType;
        case '<':
            this.tokenType = this.ReadHexString();
            return this.tokenType;
        }
        if (char.IsDigit (c)) {
            this.tokenType = this.ReadNumber();
            return this.tokenType;
        }
        if (char.IsLetter (c)) {
            this.tokenType = this.ReadOperator();
            return this.tokenType;
        }
        if (c == EndOfData) {
            this.tokenType = TokenType.Eof;
            return this.tokenType;
        }
        // An unrecognised char such as ')', ']' or '>' is stepped over. None is returned without
        // being stored, so Token keeps the previous kind.
        this.AdvanceChar();
        return TokenType.None;
    }

    /// <summary>
    /// Accepts an optional sign, then any mix of digits and dots. "1.5" and "1.2.3" both return
    /// Integer.
    /// </summary>
    private TokenType ReadNumber () {
        char c = this.currentChar;
        if (c == '+' || c == '-') {
            this.buffer.Append(this.currentChar);
            c = this.AdvanceChar();
        }
        while (char.IsDigit (c) || c == '.') {
            this.buffer.Append(this.currentChar);
            c = this.AdvanceChar();
        }
        return TokenType.Integer;
    }

    /// <summary>
    /// Operators are runs of letters, '"', '\'' and '*'. "T*" gives the single token "T*".
    /// </summary>
    private TokenType ReadOperator () {
        this.ClearBuffer();
        char c = this.currentChar;
        while (this.IsOperatorChar(c)) {
            c = this.ConsumeChar();
        }
        return TokenType.Operator;
    }

    private bool IsDelimiter (char c) {
        switch (c) {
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

    private bool IsOperatorChar (char c) {
        if (char.IsLetter (c)) {
            return true;
        }
        return c == '"' || c == '\'' || c == '*';
    }

    private bool IsWhitespace (char c) {
        switch (c) {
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

    private char SkipWhitespace () {
        while (this.currentChar != EndOfData && this.IsWhitespace(this.currentChar)) {
            this.AdvanceChar();
        }
        return this.currentChar;
    }

    private void ClearBuffer () {
        this.buffer.Length = 0;
    }

    /// <summary>
    /// Maps each byte to the char with the same code, one byte to one char.
    /// </summary>
    internal string BytesToString () {
        string text = "";
        byte[] array = this.data;
        for (int i = 0; i < array.Length; i++) {
            text += (char)array[i];
        }
        return text;
    }
}
