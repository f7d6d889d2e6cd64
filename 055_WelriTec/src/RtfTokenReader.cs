using System;

using System.Text;
using WelriTec.Documents;



internal class RtfTokenReader : IDisposable
{
    #region Fields

    /// <summary>
    /// begin group
    /// </summary>
    private const char BeginGroupChar = '{';

    /// <summary>
    /// end group
    /// </summary>
    private const char EndGroupChar = '}';

    /// <summary>
    /// A control word or a control symbol.
    /// </summary>
    private const char ControlChar = '\\';

    /// <summary>
    /// Delimiter
    /// </summary>
    private const char DelimiterChar = ' ';

    /// <summary>
    /// Carriage.
    /// </summary>
    private const char CarriageReturnChar = '\r';

    /// <summary>
    /// Line feed.
    /// </summary>
    private const char LineFeedChar = '\n';

    /// <summary>
    /// Semicolon.
    /// </summary>
    private const char SemicolonChar = ';';

    /// <summary>
    /// Colon.
    /// </summary>
    private const char ColonChar = ':';

    private RtfTableType tableType;

    private RtfStreamReader source;

    private string currentToken;
    private char pendingChar;

    private bool collecting = true;

    private bool readNext = true;

    private bool hasPending;

    /// <summary>
    /// Gets or sets a value indicating whether pending text is read as a whole.
    /// </summary>
    public bool HasPending
    {
        get { return hasPending; }
        set { hasPending = value; }
    }

    /// <summary>
    /// Sets a value indicating whether text is collected character by character.
    /// </summary>
    internal bool Collecting
    {
        set { collecting = value; }
    }

    /// <summary>
    /// Gets or sets the type of the table.
    /// </summary>
    /// <value>The type of the table.</value>
    public RtfTableType TableType
    {
        get { return tableType; }
        set { tableType = value; }
    }

    private RtfTokenType tokenType;

    /// <summary>
    /// Gets or sets the type of the token.
    /// </summary>
    /// <value>The type of the token.</value>
    public RtfTokenType TokenType
    {
        get { return tokenType; }
        set { tokenType = value; }
    }

    /// <summary>
    /// The source rtf document
    /// </summary>
    public RtfStreamReader Source
    {
        get { return source; }
    }

    //This variable is used to cache the next token.
    private string peekedToken;

    /// <summary>
    /// Initializes a new instance of the <see cref="RtfTokenReader"/> class.
    /// </summary>
    /// <param name="document">Rtf document.</param>
    public RtfTokenReader(RtfStreamReader document)
    {
        this.source = document;
    }

    public void Dispose()
    {
        if (source == null)
            return;

        source.Dispose();
        source = null;
    }

    /// <summary>
    /// Peeks the next token without consuming it.
    /// </summary>
    public string PeekText()
    {
        if (string.IsNullOrEmpty(peekedToken))
            peekedToken = ReadText();
        return peekedToken;
    }

    public string ReadCharString()
    {
        if (source.IsEndOfStream())
            return string.Empty;
        return source.PeekChar().ToString();
    }

    /// <summary>
    /// Gets the next token.
    /// </summary>
    /// <returns>
    /// groupBegin. groupEnd, text, and controlWord.
    /// Returns an empty string when there's no token available.
    /// </returns>
    public string ReadText()
    {
        if (!string.IsNullOrEmpty(peekedToken))
        {
            currentToken = peekedToken;
            peekedToken = string.Empty;
            return currentToken;
        }

        if (source.IsEndOfStream())
            return string.Empty;

        currentToken = null;
        char ch;
        if (readNext)
            ch = source.ReadChar();
        else
            ch = pendingChar;

        if (ch == '\n' || ch == '\r')
        {
            readNext = true;
            currentToken = ch.ToString();
            return currentToken;
        }

        if (ch == '{' || ch == '}')
        {
            readNext = true;
            return ch.ToString();
        }

        if (ch == ' ')
        {
            if (HasPending && !collecting && source.PeekChar() != '\\')
            {
                currentToken = source.ReadString();
                readNext = true;
                return currentToken;
            }

            char next = source.ReadChar();
            while (!source.IsEndOfStream() && !IsTextDelimiter(next))
            {
                currentToken += next;
                next = source.ReadChar();
            }

            pendingChar = next;
            readNext = false;

            if (currentToken != null)
            {
                if (TokenType == RtfTokenType.Text || TokenType == RtfTokenType.GroupEnd)
                    return "TEXT_PREFIX" + currentToken;
                return currentToken;
            }

            if (pendingChar != '\\')
                readNext = true;

            if (next == '{' && TokenType == RtfTokenType.GroupEnd)
            {
                peekedToken = next.ToString();
                return ch.ToString();
            }
            return next.ToString();
        }

        if (ch == '\\')
        {
            currentToken = "CONTROL_PREFIX";
            char peeked = source.PeekChar();
            char next;
            if (peeked != '\'' && peeked != '~' && peeked != '*' && char.IsPunctuation(peeked))
            {
                next = source.ReadChar();
                currentToken += next;
                readNext = true;
            }
            else
            {
                next = source.ReadChar();
                char following = source.PeekChar();
                if ((next == 'u' && char.IsDigit(following))
                    || (TableType == RtfTableType.None && (next == '\'' || next == '~')))
                {
                    while (!source.IsEndOfStream() && next != '}' && next != '\\' && next != '{'
                        && next != '\r' && next != '\n' && next != ':')
                    {
                        currentToken += next;
                        next = source.ReadChar();
                    }
                }
                else
                {
                    while (!source.IsEndOfStream() && next != '}' && next != '{' && next != '\\'
                        && next != '\r' && next != '\n' && next != ';' && next != ':' && next != ' '
                        && !IsPunctuation(next, currentToken))
                    {
                        currentToken += next;
                        next = source.ReadChar();
                    }
                }
                readNext = false;
            }

            pendingChar = next;
            return currentToken;
        }

        if (HasPending && !collecting)
        {
            currentToken = ch + source.ReadString();
            readNext = true;
            return currentToken;
        }

        StringBuilder text = new StringBuilder();
        while (!source.IsEndOfStream() && !IsTextDelimiter(ch))
        {
            text.Append(ch);
            ch = source.ReadChar();
        }

        readNext = true;
        if (text.Length == 0)
            return ch.ToString();

        if (IsTextDelimiter(ch))
        {
            pendingChar = ch;
            readNext = false;
        }
        return text.ToString();
    }

    #endregion

    #region Help methods

    /// <summary>
    /// Determines whether the specified character ends a run of text.
    /// </summary>
    private static bool IsTextDelimiter(char ch)
    {
        return ch == '\\' || ch == ';' || ch == '{' || ch == '}' || ch == '\r' || ch == '\n';
    }

    /// <summary>
    /// Determines whether the specified ch is punctuation.
    /// </summary>
    /// <param name="ch">The ch.</param>
    /// <param name="text">The text.</param>
    /// <returns>
    /// 	<c>true</c> if the specified ch is punctuation; otherwise, <c>false</c>.
    /// </returns>
    private bool IsPunctuation(char ch, string text)
    {
        char second;
        if (!string.IsNullOrEmpty(text) && text.Length >= 2)
        {
            second = text[1];
            if (second.Equals('\''))
                return false;

            if (ch.Equals('*') || ch.Equals('-'))
                return false;

            if (!ch.Equals('~'))
                return false;

            if (char.IsPunctuation(ch))
                return true;

            if (char.IsSymbol(ch))
                return true;
        }

        return false;
    }

    #endregion
}
