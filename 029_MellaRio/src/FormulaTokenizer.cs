/*
 * Splits a spreadsheet formula string into tokens, one per call, for a caller that drives it.
 * LoadFormula stores the text and reads its first character; each NextToken call then runs
 * recognizers until one sets CurrentToken, leaving the token's kind there and its characters in
 * TokenText. All recognizers read through NextChar, which keeps m_position one past the current
 * character and yields a sentinel at the end, so each leaves m_currentChar on the first character
 * after its token. SaveState and RestoreState step back one token, and malformed input is reported
 * by throwing FormulaArgumentException from RaiseError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaTokenizer {

    #region Fields

    /// <summary>
    /// Sentinel that NextChar returns once the text is used up; loops in the recognizers stop on
    /// it.
    /// </summary>
    private const char EndOfFormulaChar = '\u0001';
    /// <summary>
    /// Character being examined; it sits at index m_position - 1 of m_formula.
    /// </summary>
    private char m_currentChar;
    private int m_formulaLength;
    private int m_position;
    private string m_formula;
    /// <summary>
    /// Set to m_position at each pass of NextToken's loop, so it is one past the token's first
    /// character; RaiseError reports it.
    /// </summary>
    private int m_tokenStart;
    public FormulaToken CurrentToken;
    /// <summary>
    /// Kind from before the last NextToken or SaveState call; the quoted-name branch checks it for
    /// DDELink.
    /// </summary>
    public FormulaToken PreviousToken;
    private int m_previousTokenStart;
    private XlsWorkbook m_book;
    /// <summary>
    /// Characters of the current token; cleared at the start of every NextToken and reused rather
    /// than reallocated.
    /// </summary>
    private StringBuilder m_tokenText = new StringBuilder();
    private char m_listSeparator = ',';
    /// <summary>
    /// Only the first character of NumberDecimalSeparator is used, and it is read again on each
    /// NextToken call.
    /// </summary>
    private NumberFormatInfo m_numberFormat = NumberFormatInfo.CurrentInfo;
    /// <summary>
    /// When not -1, index of the single quote that ParseString must treat as the closing one; -1
    /// lets any matching quote close.
    /// </summary>
    private int m_lastQuoteIndex = -1;

    #endregion

    #region Constructors

    public FormulaTokenizer(XlsWorkbook book) {
        // Throws ArgumentNullException when no workbook is given.
        if (book == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        m_book = book;
    }

    #endregion

    #region Methods

    #region Primary

    /// <summary>
    /// Makes tokenizer parse new string.
    /// </summary>
    /// <param name="formula">String to parse.</param>
    public void LoadFormula(string formula) {
        // Resets the position and primes m_currentChar, so NextToken can be called straight away;
        // a null formula fails at formula.Length.
        m_formula = formula;
        m_formulaLength = formula.Length;
        m_position = 0;

        NextChar();
    }

    /// <summary>
    /// For "A1" the first call sets 'A' with m_position 1, the second '1' with 2, and every later
    /// call the sentinel with m_position left at 2.
    /// </summary>
    private void NextChar() {
        if (m_position < m_formulaLength) {
            m_currentChar = m_formula[m_position];
            ++m_position;
        }
        else
            m_currentChar = EndOfFormulaChar;
    }

    /// <summary>
    /// Rewinds to the last ch at or before index m_position and drops ch and everything appended
    /// after it from m_tokenText. For "Sheet1!A1:Sheet2!B2" stopped at the second '!' (index 16,
    /// m_position 17), ch ':' is at 9, num3 is 8, m_position becomes 10, Remove(9, 7) trims
    /// ":Sheet2" from "Sheet1!A1:Sheet2", and ':' becomes current again.
    /// </summary>
    private void MoveBackTo(char ch) {
        int num = Math.Min(m_formula.Length - 1, m_position);
        int num2 = m_formula.LastIndexOf(ch, num);

        if (num2 >= 0) {
            int num3 = m_position - num2;
            m_position = num2 + 1;

            m_tokenText.Remove(m_tokenText.Length - num3 + 1, num3 - 1);

            m_currentChar = ch;
        }
    }

    /// <summary>
    /// Reads next token.
    /// </summary>
    public void NextToken() {
        // Recorded before reading so RestoreState can return to this token and the quoted-name
        // branch can see a preceding DDELink.
        PreviousToken = CurrentToken;
        m_previousTokenStart = m_tokenStart;
        m_tokenText.Length = 0;

        // A DDELink kind is left in place, so the following ParseIdentifier stops after the first
        // '!' and keeps DDELink, and a quoted part is read by ParseString alone.
        if (CurrentToken != FormulaToken.DDELink) {
            CurrentToken = FormulaToken.None;
        }

        // chLeft and chRight are taken around the first occurrence of the current character in the
        // whole formula and stay spaces at either edge; they only gate the decimal-separator
        // branch below.
        char chDecimal = m_numberFormat.NumberDecimalSeparator[0];
        char chLeft = ' ';
        char chRight = ' ';

        if (m_formula.IndexOf(m_currentChar) > 0) {
            chLeft = m_formula[m_formula.IndexOf(m_currentChar) - 1];
        }

        if (m_formula.IndexOf(m_currentChar) < m_formula.Length - 1) {
            chRight = m_formula[m_formula.IndexOf(m_currentChar) + 1];
        }

        // Repeats until some recognizer sets a kind; characters no branch handles are skipped by
        // the NextChar at the bottom.
        while (true) {
            m_tokenStart = m_position;

            if (char.IsDigit(m_currentChar)) {
                ParseNumber();
            }
            else if (m_currentChar == '.') {
                ParseNumber();
            }
            else if (m_currentChar == chDecimal && char.IsDigit(chLeft) && char.IsDigit(chRight)) {
                ParseNumber();
            }
            else {
                switch (m_currentChar) {
                    case '=':
                        NextChar();
                        CurrentToken = FormulaToken.tEqual;
                        break;

                    case '+':
                        NextChar();
                        CurrentToken = FormulaToken.tAdd;
                        break;

                    case '-':
                        NextChar();
                        CurrentToken = FormulaToken.tSub;
                        break;

                    case '*':
                        NextChar();
                        CurrentToken = FormulaToken.tMul;
                        break;

                    case '/':
                        NextChar();
                        CurrentToken = FormulaToken.tDiv;
                        break;

                    case '^':
                        CurrentToken = FormulaToken.tPower;
                        NextChar();
                        break;

                    case '&':
                        NextChar();
                        CurrentToken = FormulaToken.tConcat;
                        break;

                    case '(':
                        NextChar();
                        CurrentToken = FormulaToken.tParentheses;
                        break;

                    case ')':
                        NextChar();
                        CurrentToken = FormulaToken.CloseParenthesis;
                        break;

                    case ':':
                        NextChar();
                        CurrentToken = FormulaToken.tCellRange;
                        break;

                    case '<':
                        ParseLess();
                        break;

                    case '>':
                        ParseGreater();
                        break;

                    // Double quotes never use the pinned closing quote; a doubled quote inside is
                    // kept once, as ParseString shows.
                    case '"':
                        m_lastQuoteIndex = -1;
                        ParseString(true);
                        CurrentToken = FormulaToken.tStringConstant;
                        break;

                    case '\'':
                        m_lastQuoteIndex = -1;
                        // When single quotes are unbalanced, or there are at most two quotes per
                        // "'!" pair and the parentheses outside single quotes are odd in number,
                        // and the next single quote comes after the next double quote, the closing
                        // quote is pinned to the formula's last single quote.
                        if (m_formula.Contains(RecordTableEnumerator.b("", 15))) {
                            int quoteCount = CountChar(m_formula, '\'');
                            if (quoteCount % 2 != 0 ||
                                (quoteCount / CountCharPrecededBy(m_formula, '!', '\'') <= 2 &&
                                 (CountCharOutsideQuotes(m_formula, '(') + CountCharOutsideQuotes(m_formula, ')')) % 2 != 0)) {
                                if (m_formula.IndexOf('\'', m_position) > m_formula.IndexOf('"', m_position)) {
                                    m_lastQuoteIndex = m_formula.LastIndexOf('\'');
                                }
                            }
                        }
                        // Outside a DDE link, ParseIdentifier continues after the closing quote,
                        // so 'My Sheet'!A1 becomes the text My Sheet!A1 with the quotes dropped,
                        // and the '!' makes it Identifier3D unless an earlier check there matches.
                        ParseString(true);
                        if (PreviousToken != FormulaToken.DDELink) {
                            CurrentToken = FormulaToken.Identifier;
                            ParseIdentifier();
                        }
                        else {
                            // After a DDE link the quoted text is the token; this skips the
                            // character after the closing quote, and the kind is still DDELink.
                            NextChar();
                        }
                        break;

                    case '#':
                        ParseError();
                        break;

                    case '%':
                        NextChar();
                        CurrentToken = FormulaToken.tPercent;
                        break;

                    case '{':
                        ParseArray();
                        CurrentToken = FormulaToken.tArray1;
                        break;

                    // Position no longer advances here, so further calls keep returning
                    // EndOfFormula.
                    case EndOfFormulaChar:
                        CurrentToken = FormulaToken.EndOfFormula;
                        break;

                    default:
                        // The separator is tested only in this default branch, so a separator
                        // equal to a character with its own case above would never give Comma.
                        if (m_currentChar == m_listSeparator) {
                            NextChar();
                            CurrentToken = FormulaToken.Comma;
                        }
                        else if (m_currentChar > ' ') {
                            // Letters, '$', '!', '[' and the like begin references and function
                            // names.
                            ParseIdentifier();
                        }
                        else if (m_currentChar == ' ') {
                            ParseSpaces();
                        }
                        break;
                }
            }

            // Recognizers have already moved past their token, so the NextChar below only skips
            // characters that produced no token.
            if (CurrentToken != FormulaToken.None) {
                return;
            }

            NextChar();
        }
    }

    /// <summary>
    /// Counts every occurrence, quoted or not.
    /// </summary>
    private int CountChar(string text, char ch) {
        int num = 0;

        foreach (char c in text.ToCharArray()) {
            if (c == ch) {
                ++num;
            }
        }

        return num;
    }

    private int CountCharOutsideQuotes(string text, char ch) {
        // The flag flips at each single quote, so characters between a pair are not counted; for
        // "'a(b'!(" the count of '(' is 1. Double quotes do not affect it.
        bool flag = false;
        int num = 0;
        foreach (char c in text.ToCharArray()) {
            if (c == ch && !flag) {
                ++num;
            }
            if (c == '\'') {
                flag = !flag;
            }
        }

        return num;
    }

    /// <summary>
    /// Counts places where ch directly follows previous; for "'A'!B1+'C'!D2" with '!' and '\'' the
    /// result is 2.
    /// </summary>
    private int CountCharPrecededBy(string text, char ch, char previous) {
        int num = 0;
        int num2 = 0;
        char[] chars = text.ToCharArray();
        foreach (char c in chars) {
            if (c == ch && chars[num2 - 1] == previous) {
                ++num;
            }
            ++num2;
        }
        return num;
    }

    /// <summary>
    /// Saves current token and its start position.
    /// </summary>
    public void SaveState() {
        // Marks the current token as the one to return to, without reading anything.
        this.m_previousTokenStart = this.m_tokenStart;
        this.PreviousToken = this.CurrentToken;
    }

    /// <summary>
    /// Undo reading of token.
    /// </summary>
    public void RestoreState() {
        // Restores the kind and start saved by the last NextToken or SaveState and reloads
        // m_currentChar from m_formula at that saved start; m_position is not changed.
        this.m_tokenStart = this.m_previousTokenStart;
        this.CurrentToken = this.PreviousToken;

        this.m_currentChar = this.m_formula[this.m_tokenStart];

        this.m_tokenText.Length = 0;
    }

    #endregion

    #region Recognizers

    private void ParseNumber() {
        // Starts as tInteger; a '.' fraction or an exponent turns it into tNumber, so "1.5E-3"
        // gives tNumber with that text. Only '.' is accepted as the fraction separator here,
        // whatever NumberFormat says.
        this.CurrentToken = FormulaToken.tInteger;
        this.ReadDigits();

        if (this.m_currentChar == '.') {
            this.CurrentToken = FormulaToken.tNumber;
            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
            this.ReadDigits();
        }

        if (char.ToUpper(this.m_currentChar) == 'E') {
            this.CurrentToken = FormulaToken.tNumber;
            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
            if (this.m_currentChar == '-' || this.m_currentChar == '+') {
                this.m_tokenText.Append(this.m_currentChar);
                this.NextChar();
            }
            this.ReadDigits();
        }
        else if (this.m_currentChar == ':') {
            this.CurrentToken = FormulaToken.Identifier;
            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
            this.ReadDigits();
        }
    }

    private void ParseGreater() {
        // > and >=
        this.NextChar();
        if (this.m_currentChar == '=') {
            this.NextChar();
            this.CurrentToken = FormulaToken.tGreaterEqual;
        }
        else {
            this.CurrentToken = FormulaToken.tGreater;
        }
    }

    private void ParseLess() {
        // < and <= also <>
        this.NextChar();
        if (this.m_currentChar == '=') {
            this.NextChar();
            this.CurrentToken = FormulaToken.tLessEqual;
        }
        else if (this.m_currentChar == '>') {
            this.NextChar();
            this.CurrentToken = FormulaToken.tNotEqual;
        }
        else
            this.CurrentToken = FormulaToken.tLessThan;
    }

    /// <summary>
    /// Reads an integer.
    /// </summary>
    private void ReadDigits() {
        // Read integral part
        while (char.IsDigit(this.m_currentChar)) {
            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
        }
    }

    /// <summary>
    /// Entered with the opening bracket already appended and current; the stack counts nesting, so
    /// "[a[b]]" ends only at the outer ']', which is left current for the caller's NextChar to step
    /// past.
    /// </summary>
    private void ReadBracketed(char open, char close) {
        Stack<char> stack = new Stack<char>();

        stack.Push(open);

        while (true) {
            this.NextChar();
            this.m_tokenText.Append(this.m_currentChar);

            if (this.m_currentChar == open) {
                stack.Push(open);
            }
            else if (this.m_currentChar == close) {
                stack.Pop();
                if (stack.Count == 0) {
                    break;
                }
            }

            if (this.m_currentChar == EndOfFormulaChar) {
                break;
            }
        }
    }

    /// <summary>
    /// Parses reference, including ranges.
    /// Also parses functions.
    /// </summary>
    private void ParseIdentifier() {
        bool is3D = false;
        bool isRange = false;
        int exclamationCount = 0;

        // Accepts letters, digits, characters from 128 up and reference punctuation, so "$A$1",
        // "Sheet1!A1:B2" and "[1]Sheet1!A1" are each read as one run.
        while (char.IsLetterOrDigit(this.m_currentChar) || this.m_currentChar >= 128 || this.m_currentChar == '_' ||
               this.m_currentChar == '!' || this.m_currentChar == ':' || this.m_currentChar == '.' ||
               this.m_currentChar == '$' || this.m_currentChar == '[' || this.m_currentChar == '\'' ||
               this.m_currentChar == '#' || this.m_currentChar == ']') {
            if (this.m_currentChar == '!') {
                is3D = true;
                exclamationCount++;
                // Inside a DDE link the '!' is consumed but not added, and ends the token.
                if (this.CurrentToken == FormulaToken.DDELink) {
                    this.NextChar();
                    break;
                }
                // A second '!' after a ':' means the text has run into the second sheet of a range
                // such as Sheet1!A1:Sheet2!B2; the rewind ends this token at Sheet1!A1 so the ':'
                // is read next as tCellRange.
                if (exclamationCount > 1 && isRange) {
                    this.MoveBackTo(':');
                    break;
                }
            }
            else if (this.m_currentChar == ':') {
                isRange = true;
            }

            this.m_tokenText.Append(this.m_currentChar);
            char closingChar = EndOfFormulaChar;

            if (this.m_currentChar == '[') {
                this.ReadBracketed(this.m_currentChar, ']');
            }
            else if (this.m_currentChar == '\'') {
                closingChar = this.m_currentChar;
            }

            if (closingChar != EndOfFormulaChar) {
                do {
                    this.NextChar();
                    this.m_tokenText.Append(this.m_currentChar);
                } while (this.m_currentChar != closingChar && this.m_currentChar != EndOfFormulaChar);
            }

            // Steps past the current character, or past the closing bracket or quote.
            this.NextChar();
        }

        string identifier = this.m_tokenText.ToString();

        if (this.CurrentToken == FormulaToken.DDELink) {
            return;
        }

        // A name followed by '(' is a function; the '(' is not consumed, so the next token is
        // tParentheses.
        if (this.m_currentChar == '(') {
            this.CurrentToken = FormulaToken.tFunction1;
            return;
        }

        if (string.Compare(identifier, RecordTableEnumerator.b("", 3), StringComparison.CurrentCultureIgnoreCase) == 0) {
            this.CurrentToken = FormulaToken.ValueTrue;
            return;
        }

        if (string.Compare(identifier, RecordTableEnumerator.b("", 3), StringComparison.CurrentCultureIgnoreCase) == 0) {
            this.CurrentToken = FormulaToken.ValueFalse;
            return;
        }

        // A '|' after a name marks a DDE link; it is consumed here and the kind carries into the
        // next call.
        if (this.m_currentChar == '|') {
            this.NextChar();
            this.CurrentToken = FormulaToken.DDELink;
            return;
        }

        if (this.m_tokenText.ToString() == RecordTableEnumerator.b("", 3)) {
            this.CurrentToken = FormulaToken.Identifier3D;
            return;
        }

        if (this.m_tokenText.ToString().EndsWith(RecordTableEnumerator.b("", 3))) {
            this.CurrentToken = FormulaToken.tError;
            return;
        }

        // Any '!' seen makes a 3D reference: Sheet1!A1 versus A1.
        this.CurrentToken = is3D ? FormulaToken.Identifier3D : FormulaToken.Identifier;
    }

    private void ParseSpaces() {
        // A run of spaces becomes one Space token whose text keeps the exact number of spaces.
        while (this.m_currentChar == ' ') {
            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
        }
        this.CurrentToken = FormulaToken.Space;
    }

    // Reads a string, optionally enclosed in quotes
    private void ParseString(bool isQuoted) {
        char quote = '\0';

        if (isQuoted) {
            quote = this.m_currentChar;
            this.NextChar();
        }

        while (true) {
            if (this.m_currentChar == EndOfFormulaChar) {
                // Running out of text is an error only for quoted input; unquoted reading just
                // stops.
                if (isQuoted) {
                    this.RaiseError(string.Concat(RecordTableEnumerator.b("", 17), quote, RecordTableEnumerator.b("", 17)), null);
                }
                return;
            }

            // With a pinned index, quotes elsewhere are copied as ordinary characters; m_position
            // == index + 1 means the current character is the pinned quote.
            if (isQuoted && this.m_currentChar == quote && this.IsClosingQuote()) {
                this.NextChar();
                if (this.m_currentChar != quote) {
                    return;
                }
            }

            this.m_tokenText.Append(this.m_currentChar);
            this.NextChar();
        }
    }

    private bool IsClosingQuote() {
        if (m_lastQuoteIndex != -1) {
            return m_position == m_lastQuoteIndex + 1;
        }

        return true;
    }

    // Recognition of error constants (#NAME?, #N/A etc.)
    private void ParseError() {
        string errorName = null;

        // Picks the first key, in the dictionary's enumeration order, that the text starting at
        // the '#' (index m_position - 1) begins with, comparing case-insensitively.
        foreach (string key in FormulaUtil.ErrorNameToCode.Keys) {
            int num = key.Length;

            if (string.Compare(key, 0, m_formula, m_position - 1, num, StringComparison.CurrentCultureIgnoreCase) == 0) {
                errorName = key;
                break;
            }
        }

        m_tokenText.Length = 0;
        m_tokenText.Append(errorName);
        // For "#N/A" at the start, m_position goes from 1 to 4, so NextChar reads the character
        // after the name.
        m_position += errorName.Length - 1;
        CurrentToken = FormulaToken.tError;
        NextChar();
    }

    /// <summary>
    /// Recognizes array constant.
    /// </summary>
    private void ParseArray() {
        m_tokenText.Length = 0;
        while (m_currentChar != '}' && m_currentChar != EndOfFormulaChar) {
            m_tokenText.Append(m_currentChar);
            if (m_currentChar == '"') {
                ParseStringLiteral();
            }
            else {
                NextChar();
            }
        }

        m_tokenText.Append(m_currentChar);
        // Reaching the end without '}' raises an error.
        if (m_currentChar == EndOfFormulaChar) {
            RaiseError(RecordTableEnumerator.b("", 10), null);
        }
        NextChar();
    }

    // Recognizes string literal inside array constant
    private void ParseStringLiteral() {
        char c = m_currentChar;
        NextChar();
        while (m_currentChar != EndOfFormulaChar) {
            m_tokenText.Append(m_currentChar);
            if (m_currentChar == c) {
                NextChar();
                if (m_currentChar != c) {
                    break;
                }
                m_tokenText.Append(m_currentChar);
            }
            NextChar();
        }

        if (m_currentChar == EndOfFormulaChar) {
            RaiseError(RecordTableEnumerator.b("", 4), null);
        }
    }

    public void RaiseError(string message, Exception innerException) {
        // A nested FormulaArgumentException contributes its message; otherwise the token start,
        // then any inner message, is added. This always throws, carrying the formula and the
        // current m_position.
        if (innerException is FormulaArgumentException) {
            message = message + RecordTableEnumerator.b("", 15) + innerException.Message;
        }
        else {
            message = message + RecordTableEnumerator.b("", 15) + m_tokenStart;
            if (innerException != null) {
                message = message + RecordTableEnumerator.b("", 15) + innerException.Message;
            }
        }

        throw new FormulaArgumentException(message, m_formula, m_position, innerException);
    }

    public void ReportError(string message) {
        // Null becomes empty; the message is combined with the token kind and text, and RaiseError
        // always throws.
        if (message == null || message.Length == 0) {
            message = string.Empty;
        }

        string text = string.Format(RecordTableEnumerator.b("", 19), message, CurrentToken, m_tokenText);
        RaiseError(text, null);
    }

    #endregion

    #endregion

    #region Properties

    #region Public

    /// <summary>
    /// Builds a new string from the buffer on every read.
    /// </summary>
    public string TokenText {
        get {
            return m_tokenText.ToString();
        }
    }

    public char ListSeparator {
        get {
            return this.m_listSeparator;
        }
        set {
            this.m_listSeparator = value;
        }
    }

    public NumberFormatInfo NumberFormat {
        get {
            return this.m_numberFormat;
        }
        set {
            this.m_numberFormat = value;
        }
    }

    #endregion

    #endregion

}
