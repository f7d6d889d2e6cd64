using System;
using System.Text;

/// <summary>
/// Rtf text reader. Splits the character stream into tokens.
/// </summary>
internal class RtfTextExtractor : IDisposable
{
    #region Constants

    /// <summary>
    /// Start group character.
    /// </summary>
    const char StartGroupChar = '{';

    /// <summary>
    /// End group character.
    /// </summary>
    const char EndGroupChar = '}';

    /// <summary>
    /// Escape character.
    /// </summary>
    const char EscapeChar = '\\';

    /// <summary>
    /// Space character.
    /// </summary>
    const char SpaceChar = ' ';

    /// <summary>
    /// Carriage return character.
    /// </summary>
    const char CarriageReturnChar = '\r';

    /// <summary>
    /// New line character.
    /// </summary>
    const char LineFeedChar = '\n';

    /// <summary>
    /// Semicolon character.
    /// </summary>
    const char SemicolonChar = ';';

    /// <summary>
    /// Colon character.
    /// </summary>
    const char ColonChar = ':';

    #endregion

    #region Fields

    /// <summary>
    /// Table type.
    /// </summary>
    WelriTec.Documents.RtfTableType tableType;

    /// <summary>
    /// Char reader.
    /// </summary>
    RtfInputStream reader;

    /// <summary>
    /// Token being read.
    /// </summary>
    string token;

    /// <summary>
    /// Character read ahead that ended the previous token.
    /// </summary>
    char pendingChar;

    /// <summary>
    /// Whether text is read as whole words.
    /// </summary>
    bool extractWords;

    /// <summary>
    /// Currently read token type.
    /// </summary>
    WelriTec.Documents.RtfTokenType tokenType;

    /// <summary>
    /// Token read ahead.
    /// </summary>
    string bufferedToken;

    /// <summary>
    /// Whether text is read character by character instead of whole words.
    /// </summary>
    bool characterMode = true;

    /// <summary>
    /// Whether the next character is taken from the stream instead of the pending one.
    /// </summary>
    bool readNextChar = true;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets value indicating whether text is read as whole words.
    /// </summary>
    public bool ExtractWords
    {
        get { return extractWords; }
        set { extractWords = value; }
    }

    /// <summary>
    /// Sets value indicating whether text is read character by character.
    /// </summary>
    internal bool CharacterMode
    {
        set { characterMode = value; }
    }

    /// <summary>
    /// Gets or sets the value representing table type.
    /// </summary>
    public WelriTec.Documents.RtfTableType TableType
    {
        get { return tableType; }
        set { tableType = value; }
    }

    /// <summary>
    /// Gets or sets value indicating currently readed token.
    /// </summary>
    public WelriTec.Documents.RtfTokenType TokenType
    {
        get { return tokenType; }
        set { tokenType = value; }
    }

    /// <summary>
    /// Gets the value representing char reader.
    /// </summary>
    public RtfInputStream Reader
    {
        get { return reader; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of Reader class.
    /// </summary>
    /// <param name="reader">Char reader.</param>
    public RtfTextExtractor(RtfInputStream reader)
    {
        this.reader = reader;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Release all used memory.
    /// </summary>
    public void Dispose()
    {
        if (reader != null)
        {
            reader.Dispose();
            reader = null;
        }
    }

    #endregion

    /// <summary>
    /// Reads the next token ahead without consuming it.
    /// </summary>
    /// <returns>Next token.</returns>
    public string PeekToken()
    {
        while (string.IsNullOrEmpty(bufferedToken))
        {
            bufferedToken = ReadToken();
        }
        return bufferedToken;
    }

    /// <summary>
    /// Gets the next character without consuming it.
    /// </summary>
    /// <returns>Next character or empty string at the end.</returns>
    public string PeekChar()
    {
        if (reader.ᜂ())
        {
            return string.Empty;
        }
        return reader.ᜀ().ToString();
    }

    /// <summary>
    /// Reads the next token.
    /// </summary>
    /// <returns>Token string.</returns>
    public string ReadToken()
    {
        if (!string.IsNullOrEmpty(bufferedToken))
        {
            token = bufferedToken;
            bufferedToken = string.Empty;
            return token;
        }

        if (reader.ᜂ())
        {
            return string.Empty;
        }

        token = null;
        char cur = readNextChar ? reader.ᜅ() : pendingChar;
        char next;

        switch (cur)
        {
            case LineFeedChar:
            case CarriageReturnChar:
                {
                    readNextChar = true;
                    token = cur.ToString();
                    return token;
                }
            case StartGroupChar:
            case EndGroupChar:
                {
                    readNextChar = true;
                    return cur.ToString();
                }
            case SpaceChar:
                {
                    if (ExtractWords && !characterMode && reader.ᜀ() != EscapeChar)
                    {
                        token = reader.ᜄ();
                        readNextChar = true;
                        return token;
                    }

                    if (pendingChar == StartGroupChar && reader.ᜀ() == EndGroupChar)
                    {
                        readNextChar = true;
                        return cur.ToString();
                    }

                    next = reader.ᜅ();
                    while (!reader.ᜂ() && !IsTextDelimiter(next))
                    {
                        token += next;
                        next = reader.ᜅ();
                    }

                    pendingChar = next;
                    readNextChar = false;

                    if (token != null)
                    {
                        if (TokenType == WelriTec.Documents.RtfTokenType.Text
                            || TokenType == WelriTec.Documents.RtfTokenType.GroupEnd)
                        {
                            return WelriTec.BookmarkStart.b("", 10) + token;
                        }
                        return token;
                    }

                    if (pendingChar != EscapeChar)
                    {
                        readNextChar = true;
                    }

                    if (next == StartGroupChar && TokenType == WelriTec.Documents.RtfTokenType.GroupEnd)
                    {
                        bufferedToken = next.ToString();
                        return cur.ToString();
                    }
                    return next.ToString();
                }
            case EscapeChar:
                {
                    token = WelriTec.BookmarkStart.b("", 10);
                    next = reader.ᜀ();

                    if (next == '\'' || next == '~' || next == '*' || !char.IsPunctuation(next))
                    {
                        next = reader.ᜅ();
                        char following = reader.ᜀ();

                        if ((next == 'u' && char.IsDigit(following))
                            || (TableType == WelriTec.Documents.RtfTableType.None && (next == '\'' || next == '~')))
                        {
                            while (!reader.ᜂ()
                                && next != EndGroupChar
                                && next != EscapeChar
                                && next != StartGroupChar
                                && next != CarriageReturnChar
                                && next != LineFeedChar
                                && next != ColonChar)
                            {
                                token += next;
                                next = reader.ᜅ();
                            }
                        }
                        else
                        {
                            while (!reader.ᜂ()
                                && next != EndGroupChar
                                && next != StartGroupChar
                                && next != EscapeChar
                                && next != CarriageReturnChar
                                && next != LineFeedChar
                                && next != SemicolonChar
                                && next != ColonChar
                                && next != SpaceChar
                                && !EndsControlWord(next, token))
                            {
                                token += next;
                                next = reader.ᜅ();
                            }
                        }

                        readNextChar = false;
                    }
                    else
                    {
                        next = reader.ᜅ();
                        token += next;
                        readNextChar = true;
                    }

                    pendingChar = next;
                    if (token != null)
                    {
                        return token;
                    }
                    return next.ToString();
                }
            default:
                {
                    if (ExtractWords && !characterMode)
                    {
                        token = string.Concat(cur, reader.ᜄ());
                        readNextChar = true;
                        return token;
                    }

                    StringBuilder text = new StringBuilder();
                    while (!reader.ᜂ() && !IsTextDelimiter(cur))
                    {
                        text.Append(cur);
                        cur = reader.ᜅ();
                    }

                    readNextChar = true;
                    if (text.Length == 0)
                    {
                        return cur.ToString();
                    }

                    if (IsTextDelimiter(cur))
                    {
                        pendingChar = cur;
                        readNextChar = false;
                    }
                    return text.ToString();
                }
        }
    }

    /// <summary>
    /// Test if character ends a run of text.
    /// </summary>
    /// <param name="symbol">Character to test.</param>
    /// <returns>True if the character ends the text.</returns>
    static bool IsTextDelimiter(char symbol)
    {
        return symbol == EscapeChar
            || symbol == SemicolonChar
            || symbol == StartGroupChar
            || symbol == EndGroupChar
            || symbol == CarriageReturnChar
            || symbol == LineFeedChar;
    }

    /// <summary>
    /// Test if character ends the control word.
    /// </summary>
    /// <param name="symbol">Character to test.</param>
    /// <param name="wordBefore">Word before this symbol.</param>
    /// <returns>True if the control word ends before this symbol.</returns>
    bool EndsControlWord(char symbol, string wordBefore)
    {
        if (string.IsNullOrEmpty(wordBefore) || wordBefore.Length < 2)
        {
            return false;
        }

        if (wordBefore[1].Equals('\''))
        {
            return false;
        }

        if (symbol.Equals('*') || symbol.Equals('-'))
        {
            return false;
        }

        if (!symbol.Equals('~'))
        {
            return false;
        }

        return char.IsPunctuation(symbol) || char.IsSymbol(symbol);
    }
}
