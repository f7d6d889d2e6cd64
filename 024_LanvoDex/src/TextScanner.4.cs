/*
 * Walks a string forward with one shared cursor and returns characters, lines and tokens from it.
 * Static helpers count characters, measure space and tab runs, and test text against a fixed
 * regex. Every read method takes text from source starting at position and moves position past
 * what it returned, so calls consume text in the order they are made. The Peek methods save
 * position, call the matching Read method and restore it. ReadToken classifies each character with
 * GetSeparator to decide where a token ends.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextScanner
{
    public const char SpaceChar = ' ';
    public const char TabChar = '\t';
    const RegexOptions RegexFlags = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    const String WhitespacePattern = @"^[ \t]+$";
    public static readonly char[] WhitespaceChars;
    /// <summary>
    /// Built once in the static constructor and shared by every IsMatch call.
    /// </summary>
    static Regex matchRegex;
    string source;
    /// <summary>
    /// Cursor into source. It starts at 0, and EndOfText becomes true when it equals source.Length.
    /// </summary>
    int position;

    /// <summary>
    /// A null text throws here, so the instance methods can index source without null checks until
    /// Close is called.
    /// </summary>
    public TextScanner(String text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 12));
        }
        source = text;
    }

    public bool EndOfText
    {
        get { return position == source.Length; }
    }

    public int Length
    {
        get { return source.Length; }
    }

    public int Position
    {
        get { return position; }
        // The setter does no range check, and readers index source from this value, so callers
        // must keep it within 0..Length.
        set { position = value; }
    }

    public static int Count(String text, char symbol)
    {
        int count = 0, index = 0;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 11));
        }
        // IndexOf restarts one past each hit. For "a,b," with ',' the hits are at 1 and 3, giving
        // 2. A hit on the last character makes index equal Length, which ends the loop.
        while (index != text.Length)
        {
            index = text.IndexOf(symbol, index);
            if (index == -1)
                break;
            count++;
            index++;
        }
        return count;
    }

    public static int Count(String text, char[] symbols)
    {
        int count = 0, index = 0, length = 0;
        char current = default;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 3));
        }
        if (symbols == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 3));
        }
        index = 0;
        length = text.Length;
        while (index < length)
        {
            current = text[index];
            // Each character of text is counted at most once, so a symbol listed twice in symbols
            // does not double the count.
            if (Contains(symbols, current))
            {
                count++;
            }
            index++;
        }
        return count;
    }

    public String ReadLine()
    {
        char current;
        int end;
        String line;
        end = position;
        while (end < Length)
        {
            current = source[end];
            // "\r", "\n" and "\r\n" each end a line. The newline is dropped from the result, so
            // "\n" alone yields an empty string, not null.
            if (current == '\n' || current == '\r')
            {
                line = source.Substring(position, end - position);
                position = end + 1;
                // Consumes the "\n" of a "\r\n" pair. For "a\r\nb" the first call returns "a" and
                // leaves position at 3.
                if (current == '\r' && position < Length && source[position] == '\n')
                    position++;
                return line;
            }
            end++;
        }
        // Null is returned only when no characters remain. A last line without a newline is still
        // returned.
        if (end <= position)
            return null;
        line = source.Substring(position, end - position);
        position = end;
        return line;
    }

    public String PeekLine()
    {
        int start = position;
        String line = ReadLine();
        position = start;
        return line;
    }

    public String ReadToken()
    {
        char current;
        int end, next;
        // Set after an opening quote or bracket so that the character following it stays in the
        // same token.
        bool afterQuote;
        Separator kind;
        String token;
        end = position;
        afterQuote = false;
        while (end < Length)
        {
            current = source[end];
            switch (current)
            {
                case ' ':
                case '\t':
                    // A space or tab at the start of the token is returned alone as a
                    // one-character token. Otherwise the text before it is returned and the
                    // whitespace stays unread.
                    if (end == position)
                        end++;
                    token = source.Substring(position, end - position);
                    position = end;
                    return token;
                case '\n':
                case '\r':
                    // Text before a line break is returned, and the break, including a "\r\n"
                    // pair, is skipped. A break at the start of the token yields an empty string.
                    token = source.Substring(position, end - position);
                    position = end + 1;
                    if (current == '\r' && position < Length && source[position] == '\n')
                        position++;
                    return token;
            }
            kind = GetSeparator(current);
            switch (kind)
            {
                // Separator characters close the token and stay attached to it, so "x, y" reads as
                // "x,", " ", "y".
                case Separator.Separator:
                    end++;
                    token = source.Substring(position, end - position);
                    position = end;
                    return token;
                case Separator.InitialQuotePunctuation:
                    // An opener ends any pending text. For "ab(cd" the first call returns "ab" and
                    // the next returns "(cd".
                    if (end > position && !afterQuote)
                    {
                        token = source.Substring(position, end - position);
                        position = end;
                        return token;
                    }
                    afterQuote = true;
                    break;
                case Separator.G7FFLetter:
                    // A G7FFLetter forms a token by itself, plus one directly following Separator
                    // character. "中文" reads as "中" then "文", and "中," reads as "中,".
                    if (end > position && !afterQuote)
                    {
                        token = source.Substring(position, end - position);
                        position = end;
                        return token;
                    }
                    next = end + 1;
                    if (next < Length && GetSeparator(source[next]) == Separator.Separator)
                        end++;
                    end++;
                    token = source.Substring(position, end - position);
                    position = end;
                    return token;
                default:
                    afterQuote = false;
                    break;
            }
            end++;
        }
        if (end <= position)
            return null;
        token = source.Substring(position, end - position);
        position = end;
        return token;
    }

    public String PeekToken()
    {
        int start = position;
        String token = ReadToken();
        position = start;
        return token;
    }

    /// <summary>
    /// Returns '\0' at the end of the text, so a '\0' stored in the text looks the same as the end;
    /// check EndOfText to tell them apart.
    /// </summary>
    public char Read()
    {
        char current;
        if (EndOfText)
        {
            current = '\0';
        }
        else
        {
            current = source[position];
            position++;
        }
        return current;
    }

    /// <summary>
    /// Stops early at the end of the text, and a count of zero or less returns "".
    /// </summary>
    public String Read(int count)
    {
        int index;
        StringBuilder builder;
        char current;
        index = 0;
        builder = new StringBuilder();
        while (index < count && !this.EndOfText)
        {
            current = this.Read();
            builder.Append(current);
            index++;
        }
        return builder.ToString();
    }

    public String ReadTo(char terminator, bool includeTerminator)
    {
        char current;
        StringBuilder builder;
        builder = new StringBuilder();
        while (!this.EndOfText)
        {
            if ((current = Peek()) != terminator)
            {
                builder.Append(current);
                this.Read();
                continue;
            }
            // With includeTerminator false, the terminator stays unread, so the next Read or Peek
            // returns it. If the terminator never appears, the whole remainder is returned.
            if (!includeTerminator)
            {
                break;
            }

            this.Read();
            builder.Append(current);
            break;
        }
        return builder.ToString();
    }

    public char Peek()
    {
        char current;
        if (this.EndOfText)
        {
            current = '\0';
        }
        else
        {
            current = this.source[position];
        }
        return current;
    }

    public void Close()
    {
        // After this call, members that read the text throw NullReferenceException.
        this.source = null;
    }

    public String ReadToEnd()
    {
        String rest = default;
        // At position 0 the whole source string is returned without taking a substring. In both
        // cases the scanner then sits at the end.
        if (position == 0)
        {
            rest = this.source;
        }
        else
        {
            rest = source.Substring(position, Length - position);
        }

        position = Length;

        return rest;
    }

    // special definition of Separator characters
    internal static Separator GetSeparator(char symbol)
    {
        UnicodeCategory category = default;
        // Letters and digits at code 2048 or above get their own class. Other letters, digits and
        // currency symbols return None and stay inside a token. Remaining characters are split
        // into openers, meaning initial quotes and open brackets, and Separator.
        if (Char.IsLetterOrDigit(symbol))
        {
            if (symbol >= 2048)
                return Separator.G7FFLetter;
            return Separator.None;
        }
        category = Char.GetUnicodeCategory(symbol);
        if (category == UnicodeCategory.InitialQuotePunctuation
                || category == UnicodeCategory.OpenPunctuation)
            return Separator.InitialQuotePunctuation;
        // Spaces would also fall into this class, but ReadToken handles space and tab before it
        // calls this method.
        if (category != System.Globalization.UnicodeCategory.CurrencySymbol)
            return Separator.Separator;
        return Separator.None;
    }

    internal static bool IsMatch(string text)
    {
        if (text == null)
            return false;
        // A null input or any exception thrown while matching gives false, not an error.
        try
        {
            var match = matchRegex.Match(text);
            return match.Success;
        }
        catch
        {
            return false;
        }
    }

    internal static bool IsSpace(char symbol)
    {
        return symbol == SpaceChar;
    }

    internal static bool IsTab(char symbol)
    {
        return symbol == TabChar;
    }

    internal static int CountWhitespace(String text, bool fromStart)
    {
        int count = 0;
        char currentChar;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 3));
        }

        if (text.Length > 0)
        {
            // Walks forward from index 0 or backward from the last index and counts the run of
            // spaces and tabs. For " \tab " the count is 2 from the start and 1 from the end; for
            // "  " it is 2.
            for (int i = fromStart ? 0 : text.Length - 1; i >= 0 && i < text.Length;)
            {
                currentChar = text[i];
                if (IsSpace(currentChar) || IsTab(currentChar))
                {
                    var next = fromStart ? i + 1 : i - 1;
                    i = next;
                    count++;
                    continue;
                }
                // Char is not tab or space
                break;
            }
        }
        return count;
    }

    private static bool Contains(char[] symbols, char symbol)
    {
        bool found = false;
        int i = 0;
        if (symbols == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("膕膒膑腯膼膦膡腴腳腦膶膙膛腶腲", 17));
        }
        i = 0;
        while (i < symbols.Length)
        {
            if (symbols[i] == symbol)
            {
                found = true;
                break;
            }
            i++;
        }
        return found;
    }

    /// <summary>
    /// Runs once before first use. It fills WhitespaceChars and compiles the case-insensitive regex
    /// that IsMatch uses.
    /// </summary>
    static TextScanner()
    {
        WhitespaceChars = new char[] { SpaceChar, TabChar };
        matchRegex = new Regex(PdfNamedAction.b("呝啝唡啱唷啿啢啷啶唳唰唤啿啩啧啾啦唷啿啪啢啸啯啾唣啧啯啿啴啫", 19), RegexFlags);
    }
}
