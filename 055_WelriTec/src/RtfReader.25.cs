/*
 * Splits RTF text from a TextSource into string tokens, one per call. Braces and line breaks come
 * out singly, control words come out without their backslash, and plain text runs up to the next
 * delimiter. ReadToken keeps one character of pushback, so the delimiter that ended a token can
 * start the next call. ReadText reads a token ahead and caches it for ReadToken. IsSkipping with
 * RecognizesText turned off makes the rest of the source one token.
 */
using System;
using WelriTec.Documents;

/// <summary>
/// Represents RTF reader based on <see cref="TextSource"/>
/// </summary>
internal class RtfReader : IDisposable
{
    #region Constants

    private const char BraceOpen = '{';
    private const char BraceClose = '}';
    private const char BackSlash = '\\';
    private const char Space = ' ';
    private const char CR = '\r';
    private const char LF = '\n';
    private const char Semi = ';';
    private const char Colon = ':';
    #endregion

    #region Fields

    private RtfTableType _tableType;
    private TextSource _reader;
    private string _tokenText;
    /// <summary>
    /// This holds the character that ended the previous token. When _readNextChar is false, the
    /// next ReadToken starts from it instead of reading the source.
    /// </summary>
    private char _textReadBuffer;
    private int _textReadState;
    private int _lineNumberCounter;
    private bool _isSkipping;
    private RtfTokenType _tokenType;
    /// <summary>
    /// This is the token read ahead by ReadText. While it is non-empty, ReadToken returns it and
    /// clears it instead of scanning.
    /// </summary>
    private string _textReaded;
    private bool _recognizesText = true;
    private bool _readNextChar = true;
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the remaining content is skipped.
    /// </summary>
    /// <remarks>The default value is <c>false</c>.</remarks>
    public bool IsSkipping
    {
        get { return _isSkipping; }
        set { _isSkipping = value; }
    }

    internal bool RecognizesText
    {
        set { _recognizesText = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating what is current opened table type.
    /// </summary>
    public RtfTableType TableType
    {
        get { return _tableType; }
        set { _tableType = value; }
    }

    /// <summary>
    /// Gets or sets RTF token type to store current token type.
    /// </summary>
    public RtfTokenType TokenType
    {
        get { return _tokenType; }
        set { _tokenType = value; }
    }

    /// <summary>
    /// Gets <see cref="TextSource"/> value.
    /// </summary>
    public TextSource Source
    {
        get { return _reader; }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Instantize a <see cref="RtfReader"/> with <see cref="TextSource"/>.
    /// </summary>
    /// <param name="reader">Rtf text source.</param>
    public RtfReader(TextSource reader)
    {
        _reader = reader;
    }

    #endregion

    #region Methods

    public void Dispose()
    {
        if (_reader != null)
        {
            _reader.Dispose();
            _reader = null;
        }
    }

    #region Text Reading

    /// <summary>
    /// Read the next text according the state of reader.
    /// </summary>
    /// <returns>Read text string</returns>
    public string ReadText()
    {
        // An empty cache means nothing was read ahead, so one token is read and kept. Repeated
        // calls return that same token until ReadToken consumes it.
        if (string.IsNullOrEmpty(_textReaded))
            _textReaded = ReadToken();

        return _textReaded;
    }

    public string PeekCharString()
    {
        if (_reader.IsEnd)
            return string.Empty;

        return _reader.PeekChar().ToString();
    }

    public string ReadToken()
    {
        if (!string.IsNullOrEmpty(_textReaded))
        {
            _tokenText = _textReaded;
            _textReaded = string.Empty;
            return _tokenText;
        }

        // This check comes after the cache, so a token read ahead is still returned once the
        // source is exhausted.
        if (_reader.IsEnd)
            return string.Empty;

        _tokenText = null;
        char chBuffer = _readNextChar ? _reader.ReadChar() : _textReadBuffer;

        switch (chBuffer)
        {
            case LF:
            case CR:
                _readNextChar = true;
                _tokenText = chBuffer.ToString();
                return _tokenText;

            case BraceOpen:
            case BraceClose:
                _readNextChar = true;
                return chBuffer.ToString();

            case Space:
            {
                // In skipping mode, text after a space that does not start a control word is taken
                // whole, to the end of the source.
                if (IsSkipping && !_recognizesText && _reader.PeekChar() != BackSlash)
                {
                    _tokenText = _reader.ReadToEnd();
                    _readNextChar = true;
                    return _tokenText;
                }

                // The space itself is dropped. For the input ' Hello\par', the token is 'Hello'
                // and the backslash is kept for the next call.
                char next = _reader.ReadChar();
                while (!_reader.IsEnd && next != BackSlash && next != Semi && next != BraceOpen
                    && next != BraceClose && next != CR && next != LF)
                {
                    _tokenText += next;
                    next = _reader.ReadChar();
                }

                _textReadBuffer = next;
                _readNextChar = false;

                if (_tokenText != null)
                {
                    if (TokenType == RtfTokenType.Text)
                        _tokenText = "" + _tokenText;
                    return _tokenText;
                }

                // Nothing followed the space, so the delimiter itself is returned. A backslash is
                // also kept to be read again, so the next call parses its control word; any other
                // delimiter is consumed here.
                if (_textReadBuffer != BackSlash)
                    _readNextChar = true;
                return next.ToString();
            }

            case BackSlash:
            {
                _tokenText = "";
                char peeked = _reader.PeekChar();
                char next;

                // A backslash before punctuation other than an apostrophe, tilde or asterisk, such
                // as a brace or a second backslash, forms an escape whose token is that single
                // character.
                if (peeked != '\'' && peeked != '~' && peeked != '*' && char.IsPunctuation(peeked))
                {
                    next = _reader.ReadChar();
                    _tokenText += next;
                    _readNextChar = true;
                }
                else
                {
                    next = _reader.ReadChar();
                    // Outside a table, an apostrophe or tilde escape runs through spaces and
                    // semicolons. For \'e9 x{ the token is 'e9 x, and the brace waits in the
                    // buffer.
                    if (TableType == RtfTableType.None && (next == '\'' || next == '~'))
                    {
                        while (!_reader.IsEnd && next != BraceClose && next != BackSlash && next != BraceOpen
                            && next != CR && next != LF && next != Colon)
                        {
                            _tokenText += next;
                            next = _reader.ReadChar();
                        }
                    }
                    else
                    {
                        // Control words stop at any delimiter, including a space, semicolon or
                        // colon. For '\par x' the token is par, and the space starts the next
                        // call.
                        while (!_reader.IsEnd && next != BraceClose && next != BraceOpen && next != BackSlash
                            && next != CR && next != LF && next != Semi && next != Colon && next != Space
                            && !IsTokenTerminator(next, _tokenText))
                        {
                            _tokenText += next;
                            next = _reader.ReadChar();
                        }
                    }
                    _readNextChar = false;
                }

                _textReadBuffer = next;
                if (_tokenText != null)
                    return _tokenText;
                return next.ToString();
            }

            default:
            {
                if (IsSkipping && !_recognizesText)
                {
                    _tokenText = chBuffer + _reader.ReadToEnd();
                    _readNextChar = true;
                    return _tokenText;
                }

                // Unlike the space case, spaces belong to plain text here.
                while (!_reader.IsEnd && chBuffer != BackSlash && chBuffer != Semi && chBuffer != BraceOpen
                    && chBuffer != BraceClose && chBuffer != CR && chBuffer != LF)
                {
                    _tokenText += chBuffer;
                    chBuffer = _reader.ReadChar();
                }

                _readNextChar = true;
                // A first character that is a semicolon or the last one in the source is returned
                // alone.
                if (_tokenText == null)
                    return chBuffer.ToString();

                // For abc;def the token is abc, and the semicolon is pushed back so the next call
                // returns it alone.
                if (chBuffer == BackSlash || chBuffer == Semi || chBuffer == BraceOpen
                    || chBuffer == BraceClose || chBuffer == CR || chBuffer == LF)
                {
                    _textReadBuffer = chBuffer;
                    _readNextChar = false;
                }
                return _tokenText;
            }
        }
    }

    /// <summary>
    /// After the early exits only a tilde reaches the final test, and a tilde is a Unicode symbol,
    /// so the result is true for it. A control word therefore ends before a tilde once at least two
    /// characters are collected and the second is not an apostrophe.
    /// </summary>
    private bool IsTokenTerminator(char ch, string tokenText)
    {
        if (string.IsNullOrEmpty(tokenText))
            return false;

        if (tokenText.Length < 2)
            return false;

        if (tokenText[1].Equals('\''))
            return false;

        if (ch.Equals('*') || ch.Equals('-'))
            return false;

        if (!ch.Equals('~'))
            return false;

        return char.IsPunctuation(ch) || char.IsSymbol(ch);
    }
    #endregion
    #endregion
}
