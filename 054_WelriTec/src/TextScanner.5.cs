/// <summary>
/// Moves a cursor over a fixed string and hands out lines, space-delimited words, single
/// characters, fixed-length runs or text up to a delimiter, with each read advancing the shared
/// position. Peek methods save the position, call the matching read and restore it, so they return
/// what the next read would. Static helpers count characters, measure leading or trailing spaces
/// and tabs, and test whether a string holds only spaces, tabs and dashes, using a regex built once
/// in the static constructor. Close drops the text, after which every member that reads the text or
/// its length fails.
/// </summary>
internal class TextScanner
{
    private const System.Text.RegularExpressions.RegexOptions BlankOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled;
    /// <summary>
    /// At least one character is required, so an empty string never counts as blank.
    /// </summary>
    private const string BlankPattern = @"^[ \t-]+$";

    public const char SpaceChar = ' ';
    public const char TabChar = '\t';
    public const char DashChar = '-';

    public static readonly char[] WhitespaceChars;

    private static System.Text.RegularExpressions.Regex BlankRegex;

    private string text;
    /// <summary>
    /// The index of the next unread character, from 0 to Length. The setter does not check its
    /// value, and AtEnd tests for equality, so only a position exactly at Length counts as the end.
    /// </summary>
    private int position;

    public bool AtEnd
    {
        get { return position == text.Length; }
    }

    public int Length
    {
        get { return text.Length; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public TextScanner(string source)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(nameof(source));
        }

        text = source;
    }

    /// <summary>
    /// Each IndexOf hit is counted and the search resumes one past it. For example, "a-b-" with '-'
    /// finds 1, then 3, and returns 2. An empty string returns 0.
    /// </summary>
    public static int CountOccurrences(string value, char ch)
    {
        int actualCount;
        int pos;
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        actualCount = 0;
        pos = 0;
        while (pos != value.Length)
        {
            pos = value.IndexOf(ch, pos);
            if (pos == -1)
            {
                break;
            }

            actualCount++;
            pos++;
        }

        return actualCount;
    }

    /// <summary>
    /// Checks every character of value against the set and does not stop at a match. For example,
    /// "a b\tc" with WhitespaceChars returns 2.
    /// </summary>
    public static int CountUntilAny(string value, char[] chars)
    {
        int actualCount;
        int pos;
        int target;
        char tok;
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        if (chars == null)
        {
            throw new System.ArgumentNullException(nameof(chars));
        }

        actualCount = 0;
        target = value.Length;
        for (pos = 0; pos < target; pos++)
        {
            tok = value[pos];
            if (ContainsChar(chars, tok))
            {
                actualCount++;
            }
        }

        return actualCount;
    }

    /// <summary>
    /// Stops at the first CR, LF or CR LF pair, returns the text before it and moves past the whole
    /// terminator. For example, "ab\r\ncd" read from 0 gives "ab" and leaves position at 4.
    /// </summary>
    public string ReadLine()
    {
        int next;
        string s;
        char c;
        char peek;

        next = position;
        while (next < Length)
        {
            c = text[next];
            peek = c;
            if (peek == '\r')
            {
                if (next + 1 < Length)
                {
                    if (text[next + 1] == '\n')
                    {
                        s = text.Substring(position, next - position);
                        position = next + 2;
                        return s;
                    }
                }

                s = text.Substring(position, next - position);
                position = next + 1;
                return s;
            }

            if (peek == '\n')
            {
                s = text.Substring(position, next - position);
                position = next + 1;
                return s;
            }

            next++;
        }

        // Nothing is left to read. The result is null, unless the text ends in CR or LF and the
        // cursor sits at its end. In that case an empty string is returned, and position is left
        // where it is.
        if (next <= position)
        {
            if (next > 0 && next == position && next == Length)
            {
                if (text[next - 1] == '\r' || text[next - 1] == '\n')
                {
                    return string.Empty;
                }
            }

            return null;
        }

        // Trailing text with no terminator is the last line, and the cursor ends at Length.
        s = text.Substring(position, next - position);
        position = next;
        return s;
    }

    public string PeekLine()
    {
        int pos;
        string s;
        pos = position;
        s = ReadLine();
        position = pos;
        return s;
    }

    /// <summary>
    /// A line break ends the word and is consumed, with CR LF taken as one break. A space or tab
    /// ends the word but is left for the next call. For example, "ab cd" yields "ab", then " ",
    /// then "cd".
    /// </summary>
    public string ReadWord()
    {
        int next;
        string s;
        char c;

        next = position;
        while (next < Length)
        {
            switch (c = text[next])
            {
                case '\r':
                case '\n':
                    s = text.Substring(position, next - position);
                    position = next + 1;
                    if (c == '\r' && position < Length && text[position] == '\n')
                    {
                        position++;
                    }

                    return s;

                case '\t':
                case ' ':
                    // At a space or tab the word would be empty, so that single character is
                    // returned instead. This keeps the cursor moving.
                    if (next == position)
                    {
                        next++;
                    }

                    s = text.Substring(position, next - position);
                    position = next;
                    return s;
            }

            next++;
        }

        // Null means the cursor was already at the end.
        if (next <= position)
        {
            return null;
        }

        s = text.Substring(position, next - position);
        position = next;
        return s;
    }

    public string PeekWord()
    {
        int pos;
        string s;
        pos = position;
        s = ReadWord();
        position = pos;
        return s;
    }

    /// <summary>
    /// At the end it returns '\0' and does not move. A '\0' stored in the text looks the same.
    /// </summary>
    public char ReadChar()
    {
        char c;
        if (AtEnd)
        {
            return '\0';
        }

        c = text[position];
        position++;
        return c;
    }

    /// <summary>
    /// Returns fewer than count characters if the text runs out. A count of zero or less gives an
    /// empty string.
    /// </summary>
    public string ReadChars(int count)
    {
        int actualCount;
        System.Text.StringBuilder sb;
        char c;

        actualCount = 0;
        sb = new System.Text.StringBuilder();
        while (!AtEnd)
        {
            if (actualCount >= count)
            {
                break;
            }

            c = ReadChar();
            sb.Append(c);
            actualCount++;
        }

        return sb.ToString();
    }

    /// <summary>
    /// With no delimiter found, it reads to the end. When the delimiter is excluded it stays
    /// unread, so the next read starts on it.
    /// </summary>
    public string ReadUntil(char delimiter, bool includeDelimiter)
    {
        System.Text.StringBuilder sb;
        char c;
        string es;

        sb = new System.Text.StringBuilder();
        while (!AtEnd)
        {
            c = PeekChar();
            if (c != delimiter)
            {
                sb.Append(c);
                ReadChar();
                continue;
            }

            if (!includeDelimiter)
            {
                break;
            }

            ReadChar();
            sb.Append(c);
            break;
        }

        es = sb.ToString();
        return es;
    }

    public char PeekChar()
    {
        if (AtEnd)
        {
            return '\0';
        }

        return text[position];
    }

    public void Close()
    {
        text = null;
    }

    /// <summary>
    /// From position 0 it returns the text itself without Substring. At the end it returns an empty
    /// string.
    /// </summary>
    public string ReadToEnd()
    {
        string s;

        s = null;
        if (position == 0)
        {
            s = text;
        }
        else
        {
            s = text.Substring(position, Length - position);
        }

        position = Length;
        return s;
    }

    /// <summary>
    /// Any exception from the match is swallowed and reported as false. For example, "- \t" is
    /// blank and " a" is not.
    /// </summary>
    internal static bool IsBlank(string value)
    {
        if (value == null)
        {
            return false;
        }

        try
        {
            bool s;
            s = BlankRegex.Match(value).Success;
            return s;
        }
        catch
        {
        }

        return false;
    }

    internal static bool IsSpace(char ch)
    {
        return ch == SpaceChar;
    }

    internal static bool IsTab(char ch)
    {
        return ch == TabChar;
    }

    /// <summary>
    /// Counts only spaces and tabs, not dashes. For example, "  ab\t" gives 2 from the start and 1
    /// from the end. A string made only of spaces and tabs gives its full length.
    /// </summary>
    internal static int FindTrimIndex(string value, bool fromStart)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        int s;
        int i;
        int step;
        s = 0;
        if (value.Length <= 0)
        {
            return s;
        }

        step = fromStart ? 1 : -1;
        i = fromStart ? 0 : value.Length - 1;
        while (i >= 0 && i < value.Length)
        {
            char c;
            c = value[i];
            if (!IsSpace(c) && !IsTab(c))
            {
                break;
            }

            s++;
            i += step;
        }

        return s;
    }

    /// <summary>
    /// A linear scan that returns on the first equal character.
    /// </summary>
    private static bool ContainsChar(char[] chars, char ch)
    {
        bool exists;
        int index;

        if (chars == null)
        {
            throw new System.ArgumentNullException(nameof(chars));
        }

        exists = false;
        index = 0;
        while (index < chars.Length)
        {
            if (chars[index] == ch)
            {
                return true;
            }

            index++;
        }

        return exists;
    }

    /// <summary>
    /// IsBlank depends on BlankRegex being built here before its first use.
    /// </summary>
    static TextScanner()
    {
        WhitespaceChars = new char[]
        {
            SpaceChar,
            TabChar,
            DashChar,
        };

        BlankRegex = new System.Text.RegularExpressions.Regex(BlankPattern, BlankOptions);
    }
}
