/*
 * Walks a string with one cursor and returns lines, words, single characters or runs up to a
 * delimiter, each read moving the cursor past what it returned. Peek methods save the cursor, call
 * the matching read and restore it, so they give what the next read would. Word splitting depends
 * on GetSeparator to classify each character. Static helpers count characters and leading or
 * trailing blanks, and match blank strings with a regex built once in the static constructor.
 * Close drops the text, and members that touch it fail afterwards.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Scanner that reads characters, words and lines from a string.
/// </summary>
internal class TextScanner
{
    /// <summary>
    /// The scanned text, set by the constructor and cleared only by Close.
    /// </summary>
    string text;
    /// <summary>
    /// Index of the next unread character. Reads keep it between 0 and Length, but the Position
    /// setter accepts any value.
    /// </summary>
    int position;

    public TextScanner(string value)
    {
        if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        this.text = value;
    }

    /// <summary>
    /// True only when the cursor sits exactly on Length.
    /// </summary>
    public bool IsEnd
    {
        get
        {
            return position == text.Length;
        }
    }

    public int Length
    {
        get
        {
            return text.Length;
        }
    }

    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            // There is no range check here: a value past Length makes ReadChar and PeekChar index
            // beyond the text and throw.
            position = value;
        }
    }

    public const char Space = ' ';
    public const char Tab = '\t';
    private const RegexOptions BlankOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    const string BlankPattern = @"^[ \t]+$";
    public readonly static char[] WhitespaceChars = new char[] { Space, Tab };
    static Regex blankRegex;

    static TextScanner()
    {
        // Built once and shared by all instances, since only IsBlank uses it.
        blankRegex = new Regex(PdfNamedAction.DecryptString("", 6), RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }

    /// <summary>
    /// Counts the occurrences of a character in a string.
    /// </summary>
    public static int IndexOfChar(string value, char ch)
    {
        if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        int count = 0;
        int index = 0;
        // Each IndexOf jumps to the next match and index++ steps past it, so "a,b,c" with ','
        // gives 2. A match on the last char leaves index at Length, which ends the loop.
        while (index != value.Length)
        {
            index = value.IndexOf(ch, index);
            if (index == -1)
            {
                return count;
            }
            count++;
            index++;
        }
        return count;
    }

    /// <summary>
    /// Counts the characters of a string that are contained in the given set.
    /// </summary>
    public static int IndexOfAnyChar(string value, char[] chars)
    {
        if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        if (chars == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        int count = 0;
        int index = 0;
        int length = value.Length;
        char ch;
        // Each char is tested against the whole set, so duplicates in chars never double-count.
        // For example, "a b\tc" with WhitespaceChars gives 2.
        while (index < length)
        {
            ch = value[index];
            if (ContainsChar(chars, ch))
            {
                count++;
            }
            index++;
        }
        return count;
    }

    /// <summary>
    /// Returns the text up to the next CR, LF or CR/LF and consumes the break without including it.
    /// For example, "ab\r\ncd" yields "ab", then "cd", then null, while "\n" yields an empty
    /// string.
    /// </summary>
    public string ReadLine()
    {
        int index = position;
        while (index < Length)
        {
            // NB caters for LF, CR and CR/LF-delimited formats
            char ch = text[index];
            if (ch == '\n' || ch == '\r')
            {
                string line = text.Substring(position, index - position);
                position = index + 1;
                // Skip over the LF of a CR/LF pair
                if (ch == '\r' && position < Length && text[position] == '\n')
                {
                    position++;
                }
                return line;
            }
            index++;
        }
        // Null is returned only when nothing is left; a last line with no break is still returned.
        if (index <= position)
        {
            return null;
        }
        string rest = text.Substring(position, index - position);
        position = index;
        return rest;
    }

    public string PeekLine()
    {
        int saved = position;
        string line = ReadLine();
        position = saved;
        return line;
    }

    /// <summary>
    /// Splits on blanks, line breaks and punctuation using GetSeparator, so "ab, cd" yields "ab,",
    /// then " ", then "cd". A blank always stands alone, while trailing punctuation stays with its
    /// word.
    /// </summary>
    public string ReadWord()
    {
        int index = position;
        bool quoted = false;
        string word;
        while (index < Length)
        {
            char ch = text[index];
            switch (ch)
            {
                case Tab:
                case Space:
                    // A leading blank is returned as a word of its own
                    if (index == position)
                    {
                        index++;
                    }
                    word = text.Substring(position, index - position);
                    position = index;
                    return word;
                // A line break ends the word and is consumed, both chars of a CR/LF pair included,
                // so a break at the cursor yields an empty string.
                case '\n':
                case '\r':
                    word = text.Substring(position, index - position);
                    position = index + 1;
                    if (ch == '\r' && position < Length && text[position] == '\n')
                    {
                        position++;
                    }
                    return word;
            }
            switch (GetSeparator(ch))
            {
                case Separator.Separator:
                    // Separator chars end the word and are kept with it
                    index++;
                    word = text.Substring(position, index - position);
                    position = index;
                    return word;
                // An opening quote or bracket starts a word only at its first position; anywhere
                // else it ends the current word. The quoted flag lasts only until a plain char, so
                // "(x)" is one word: '(' sets the flag, 'x' clears it, and ')' closes the word.
                case Separator.InitialQuotePunctuation:
                    if (index <= position)
                    {
                        quoted = true;
                    }
                    else if (!quoted)
                    {
                        word = text.Substring(position, index - position);
                        position = index;
                        return word;
                    }
                    index++;
                    continue;
                // A letter or digit at or above 0x800 becomes a word of its own. At the start, or
                // right after an opening quote, it is taken together with a directly following
                // separator. Otherwise the word ends before it, so "ab" followed by such a letter
                // gives "ab" and then the letter.
                case Separator.G7FFLetter:
                    if (index <= position || quoted)
                    {
                        int next = index + 1;
                        if (next < Length && GetSeparator(text[next]) == Separator.Separator)
                        {
                            index++;
                        }
                        index++;
                    }
                    word = text.Substring(position, index - position);
                    position = index;
                    return word;
            }
            // Any other char clears the quote state and extends the word.
            quoted = false;
            index++;
        }
        if (index <= position)
        {
            return null;
        }
        word = text.Substring(position, index - position);
        position = index;
        return word;
    }

    public string PeekWord()
    {
        int saved = position;
        string word = ReadWord();
        position = saved;
        return word;
    }

    /// <summary>
    /// Returns '\0' at the end, which can only be told apart from a real NUL in the text by
    /// checking IsEnd.
    /// </summary>
    public char ReadChar()
    {
        if (!IsEnd)
        {
            return text[position++];
        }
        return '\0';
    }

    /// <summary>
    /// Stops early at the end, so the result can be shorter than count. A zero or negative count
    /// gives an empty string.
    /// </summary>
    public string ReadChars(int count)
    {
        int index = 0;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        while (index < count && !IsEnd)
        {
            char ch = this.ReadChar();
            builder.Append(ch);
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// The delimiter is consumed only when includeDelimiter is set; otherwise the cursor stops on
    /// it. For example, "key=val" with '=' and false returns "key" and leaves '=' next. If no
    /// delimiter is found, the rest of the text is read.
    /// </summary>
    public string ReadUntil(char delimiter, bool includeDelimiter)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        while (!IsEnd)
        {
            char ch = this.PeekChar();
            if (ch == delimiter)
            {
                if (includeDelimiter)
                {
                    this.ReadChar();
                    builder.Append(ch);
                }
                break;
            }
            builder.Append(ch);
            this.ReadChar();
        }
        return builder.ToString();
    }

    public char PeekChar()
    {
        if (IsEnd)
        {
            // EOF
            return '\0';
        }
        else
        {
            return text[position];
        }
    }

    /// <summary>
    /// Later calls that touch the text, IsEnd included, throw NullReferenceException.
    /// </summary>
    public void Close()
    {
        text = null;
    }

    public string ReadToEnd()
    {
        string rest;
        // At position 0 the original string is returned unchanged. At the end an empty string is
        // returned, and either way the cursor moves to Length.
        if (position == 0)
        {
            rest = text;
        }
        else
        {
            rest = text.Substring(position, Length - position);
        }
        position = Length;
        return rest;
    }

    #region Static utility methods
    /// <summary>
    /// Defines the general type of a given character.
    /// </summary>
    internal static Separator GetSeparator(char ch)
    {
        if (char.IsLetterOrDigit(ch))
        {
            // Letters and digits below 0x800 are plain word chars; from 0x800 up they get a class
            // of their own.
            if (ch >= 0x800)
            {
                return Separator.G7FFLetter;
            }
            return Separator.None;
        }
        System.Globalization.UnicodeCategory category = char.GetUnicodeCategory(ch);
        if (category == System.Globalization.UnicodeCategory.InitialQuotePunctuation)
        {
            return Separator.InitialQuotePunctuation;
        }
        // Opening brackets share the opening-quote class. Everything else that is not a letter or
        // digit is a separator, including closing quotes, closing brackets, symbols and controls.
        if (category != System.Globalization.UnicodeCategory.OpenPunctuation)
        {
            return Separator.Separator;
        }
        return Separator.InitialQuotePunctuation;
    }

    /// <summary>
    /// Checks if one string matches a regex pattern
    /// </summary>
    /// <param name="value">the string to check</param>
    /// <returns>T if value not null and match regex</returns>
    internal static bool IsBlank(string value)
    {
        // Both null and any exception thrown while matching give false instead of propagating.
        if (value == null)
        {
            return false;
        }
        try
        {
            bool matched = blankRegex.Match(value).Success;
            return matched;
        }
        catch
        {
            return false;
        }
    }

    internal static bool IsSpace(char ch)
    {
        return ch == Space;
    }

    internal static bool IsTab(char ch)
    {
        return ch == Tab;
    }

    /// <summary>
    /// Counts the spaces and tabs at the start (or the end) of a string.
    /// </summary>
    internal static int SkipWhitespace(string value, bool fromStart)
    {
        if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
        int count = 0;
        if (value.Length > 0)
        {
            int index;
            // Walks inward from the chosen end and stops at the first char that is neither space
            // nor tab. For example, "  ab\t" gives 2 from the start and 1 from the end, an empty
            // string gives 0, and an all-blank string gives its full length.
            if (fromStart)
            {
                // forwards
                index = 0;
            }
            else
            {
                // backwards
                index = value.Length - 1;
            }
            while (index >= 0 && index < value.Length)
            {
                char ch = value[index];
                if (!IsSpace(ch) && !IsTab(ch))
                {
                    break;
                }
                count++;
                if (fromStart)
                {
                    index = index + 1;
                }
                else
                {
                    index = index - 1;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Linear search over the set, called once for every char that IndexOfAnyChar checks.
    /// </summary>
    static bool ContainsChar(char[] chars, char ch)
    {
        if (chars == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == ch)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
