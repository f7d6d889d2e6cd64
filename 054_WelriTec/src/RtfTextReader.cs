/*
 * Splits RTF text from an RtfLexer into tokens one call at a time: braces, line breaks, control
 * words and plain text runs. ReadText does the work and switches on the first character. It ends a
 * run on the first delimiter it meets. That delimiter is kept in pendingChar, and needRead is
 * cleared so the next call starts from it. ReadBuffered gives one token of lookahead that ReadText
 * hands back first. Pending2 and KeepText2 together make text runs take whatever lexer.mza()
 * returns instead of scanning by character.
 */
using System;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal class RtfTextReader : IDisposable
{
    #region Constant

    private const char OpenBrace = '{';
    private const char CloseBrace = '}';
    private const char Backslash = '\\';
    private const char Space = ' ';
    private const char CarriageReturn = '\r';
    private const char LineFeed = '\n';
    private const char Semicolon = ';';
    private const char Colon = ':';

    #endregion


    #region Field

    private RtfTableType tableType;
    private RtfLexer lexer;
    private string token = null;
    /// <summary>
    /// Delimiter that ended the last run; the next ReadText starts from it when needRead is false.
    /// </summary>
    private char pendingChar = (char)0;
    private bool isPending = false;
    /// <summary>
    /// When false while Pending2 is true, the space and default cases return the result of
    /// lexer.mza() instead of scanning.
    /// </summary>
    private bool keepText = true;
    private bool needRead = true;
    private RtfTokenType tokenType;
    /// <summary>
    /// One-token lookahead filled by ReadBuffered; an empty value counts as nothing buffered.
    /// </summary>
    private string bufferedToken;

    #endregion

    public bool Pending2
    {
        get { return this.isPending; }
        set { this.isPending = value; }
    }

    internal bool KeepText2
    {
        set { this.keepText = value; }
    }

    /// <summary>
    /// Gets or sets the RTF table type.
    /// </summary>
    /// <value>The RTF table type.</value>
    public RtfTableType TableType
    {
        get { return this.tableType; }
        set { this.tableType = value; }
    }

    /// <summary>
    /// Gets or sets the type of the last token.
    /// </summary>
    /// <value>The type of the last token.</value>
    public RtfTokenType TokenType
    {
        get { return this.tokenType; }
        set { this.tokenType = value; }
    }

    /// <summary>
    /// Gets the RTF lexer.
    /// </summary>
    /// <value>The RTF lexer.</value>
    public RtfLexer Reader2
    {
        get { return this.lexer; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RtfTextReader"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public RtfTextReader(RtfLexer reader)
    {
        this.lexer = reader;
    }

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or
    /// resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // Nulling the lexer makes a second Dispose do nothing, but ReadText and ReadCurrentChar
        // must not be called afterwards.
        if (this.lexer != null)
        {
            this.lexer.Dispose();
            this.lexer = null;
        }
    }

    #endregion

    /// <summary>
    /// Reads the next token ahead and keeps it for the next read.
    /// </summary>
    /// <returns>Token as a string</returns>
    public string ReadBuffered()
    {
        // An empty result (end of input) is not kept, so every call at the end reads again.
        if (string.IsNullOrEmpty(this.bufferedToken))
        {
            this.bufferedToken = this.ReadText();
        }
        return this.bufferedToken;
    }

    /// <summary>
    /// Reads the current value.
    /// </summary>
    /// <returns>Text as a string</returns>
    public string ReadCurrentChar()
    {
        // Returns the result of lexer.myz() as a string, or an empty string once lexer.myx() is
        // true.
        if (this.lexer.myx())
        {
            return string.Empty;
        }
        return this.lexer.myz().ToString();
    }

    /// <summary>
    /// Reads the next token.
    /// </summary>
    /// <returns>Next token as a string</returns>
    public string ReadText()
    {
        // A token buffered by ReadBuffered is returned first and cleared, so it is seen exactly
        // once.
        if (!string.IsNullOrEmpty(this.bufferedToken))
        {
            this.token = this.bufferedToken;
            this.bufferedToken = string.Empty;
            return this.token;
        }
        if (this.lexer.myx())
        {
            return string.Empty;
        }

        this.token = null;
        // Starts from the delimiter held back by the previous call, so no character is lost
        // between tokens.
        char current = this.needRead ? this.lexer.myy() : this.pendingChar;
        char next;

        switch (current)
        {
            case CarriageReturn:
            case LineFeed:
                this.needRead = true;
                this.token = current.ToString();
                return this.token;

            // Braces are returned alone and leave the token field null.
            case OpenBrace:
            case CloseBrace:
                this.needRead = true;
                return current.ToString();

            case Space:
                // When pending text is not kept, the rest comes from lexer.mza(), unless the next
                // character starts a control word.
                if (this.Pending2 && !this.keepText && this.lexer.myz() != Backslash)
                {
                    this.token = this.lexer.mza();
                    this.needRead = true;
                    return this.token;
                }
                // The leading space is dropped: for " ab;" the token is "ab" and ';' becomes
                // pendingChar.
                next = this.lexer.myy();
                while (!this.lexer.myx()
                    && next != Backslash && next != Semicolon
                    && next != OpenBrace && next != CloseBrace
                    && next != CarriageReturn && next != LineFeed)
                {
                    this.token += next;
                    next = this.lexer.myy();
                }
                this.pendingChar = next;
                this.needRead = false;
                if (this.token == null)
                {
                    // With no text collected, the delimiter is returned. A backslash is also kept
                    // pending, so the next call starts the control-word case with it.
                    if (this.pendingChar != Backslash)
                    {
                        this.needRead = true;
                    }
                    return next.ToString();
                }
                if (this.TokenType == RtfTokenType.Text)
                {
                    // Text following a Text token gets the same prefix that control words start
                    // with at the next step.
                    this.token = ClipboardData.b(string.Empty, 0xe) + this.token;
                }
                return this.token;

            case Backslash:
                // Every control token starts with this prefix, followed by the characters after
                // the backslash.
                this.token = ClipboardData.b(string.Empty, 0xe);
                char peek = this.lexer.myz();
                // A single punctuation symbol is a one-character control, e.g. "\{" yields the
                // prefix plus "{". Apostrophe, tilde and asterisk fall through to the word scan.
                if (peek != '\'' && peek != '~' && peek != '*' && char.IsPunctuation(peek))
                {
                    next = this.lexer.myy();
                    this.token += next;
                    this.needRead = true;
                }
                else
                {
                    next = this.lexer.myy();
                    char following = this.lexer.myz();
                    if ((next == 'u' && char.IsDigit(following))
                        || (this.TableType == RtfTableType.None && (next == '\'' || next == '~')))
                    {
                        while (!this.lexer.myx()
                            && next != CloseBrace && next != Backslash
                            && next != OpenBrace && next != CarriageReturn
                            && next != LineFeed && next != Colon)
                        {
                            this.token += next;
                            next = this.lexer.myy();
                        }
                    }
                    else
                    {
                        // Ordinary control words also end at a semicolon, colon, space or when
                        // EndsControlWord returns true. For "\par " the token is the prefix plus
                        // "par", and the space is held pending.
                        while (!this.lexer.myx()
                            && next != CloseBrace && next != OpenBrace
                            && next != Backslash && next != CarriageReturn
                            && next != LineFeed && next != Semicolon
                            && next != Colon && next != Space
                            && !this.EndsControlWord(next, this.token))
                        {
                            this.token += next;
                            next = this.lexer.myy();
                        }
                    }
                    this.needRead = false;
                }
                this.pendingChar = next;
                if (this.token != null)
                {
                    return this.token;
                }
                return next.ToString();

            default:
                if (this.Pending2 && !this.keepText)
                {
                    this.token = string.Concat(current, this.lexer.mza());
                    this.needRead = true;
                    return this.token;
                }
                // Collects a plain text run up to the first backslash, semicolon, brace or line
                // break. For "ab;" the result is "ab" and ';' is held pending.
                StringBuilder builder = new StringBuilder();
                while (!this.lexer.myx()
                    && current != Backslash && current != Semicolon
                    && current != OpenBrace && current != CloseBrace
                    && current != CarriageReturn && current != LineFeed)
                {
                    builder.Append(current);
                    current = this.lexer.myy();
                }
                this.needRead = true;
                // The first character is already a delimiter, so it is returned by itself.
                if (builder.Length == 0)
                {
                    return current.ToString();
                }
                if (current == Backslash || current == Semicolon
                    || current == OpenBrace || current == CloseBrace
                    || current == CarriageReturn || current == LineFeed)
                {
                    this.pendingChar = current;
                    this.needRead = false;
                }
                return builder.ToString();
        }
    }

    /// <summary>
    /// Returns false for words shorter than two characters or whose second character is an
    /// apostrophe.
    /// </summary>
    private bool EndsControlWord(char value, string word)
    {
        if (string.IsNullOrEmpty(word) || word.Length < 2)
        {
            return false;
        }
        char second = word[1];
        if (second.Equals('\'') || value.Equals('*') || value.Equals('-') || !value.Equals('~'))
        {
            return false;
        }
        return char.IsPunctuation(value) || char.IsSymbol(value);
    }
}
