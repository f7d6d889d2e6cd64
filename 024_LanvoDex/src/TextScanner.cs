/*
 * Walks a string forward with one cursor, handing out lines, words, single characters,
 * fixed-length runs or text up to a terminator, and moves the shared position past whatever it
 * returns. Each Peek method saves the position, calls the matching Read method and restores the
 * position, so a peek returns exactly what the next read would. ReadWord relies on GetSeparator to
 * sort each character into a Separator kind and uses that to decide where a word ends. Static
 * helpers count characters, count leading or trailing spaces and tabs, and test for lines made
 * only of spaces and tabs. Close drops the text, so reading members must run before it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Graphics;

internal class TextScanner
{
    public const char SpaceChar = ' ';

    public const char TabChar = '\t';

    private const RegexOptions BlankLineOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;

    /// <summary>
    /// Matches a whole line of one or more spaces or tabs; an empty string does not match.
    /// </summary>
    private const string BlankLinePattern = "^[ \\t]+$";

    /// <summary>
    /// Holds the same two characters as SpaceChar and TabChar, as an array that CountAnyChar
    /// accepts.
    /// </summary>
    public static readonly char[] WhitespaceChars = new char[2] { '\u0020', '\t' };

    private static Regex blankLineRegex = new Regex(BlankLinePattern, BlankLineOptions);

    private string text;

    private int position;

    /// <summary>
    /// True only when the cursor sits exactly on the end; a Position set past the end leaves this
    /// false.
    /// </summary>
    public bool IsEnd => position == text.Length;

    public int Length => text.Length;

    public int Position
    {
        get
        {
            return position;
        }
        // No range check is made; the read methods expect a value from 0 to Length.
        set
        {
            position = value;
        }
    }

    public TextScanner(string input)
    {
        if (input == null)
        {
            throw new ArgumentNullException("input");
        }
        text = input;
    }

    /// <summary>
    /// Counts hits by jumping with IndexOf from one past each hit, stopping on -1 or when a hit was
    /// the last character. For "a,b,," and ',' hits at 1, 3 and 4 give 3; an empty string gives 0.
    /// </summary>
    public static int CountChar(string text, char value)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        int count = 0;
        int index = 0;
        do
        {
            index = text.IndexOf(value, index);
            if (index == -1)
            {
                break;
            }
            count++;
            index++;
        }
        while (index != text.Length);
        return count;
    }

    /// <summary>
    /// Each character is tested against the set by a linear scan; "a\t b" with WhitespaceChars
    /// gives 2.
    /// </summary>
    public static int CountAnyChar(string text, char[] chars)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (chars == null)
        {
            throw new ArgumentNullException("text");
        }
        int result = 0;
        int index = 0;
        int length = text.Length;
        while (index < length)
        {
            char c = text[index];
            if (Contains(chars, c))
            {
                result++;
            }
            index++;
        }
        return result;
    }

    /// <summary>
    /// Returns the text from the cursor up to the next CR or LF, without the break, and moves past
    /// the break. An empty line yields "", and only a cursor already at the end yields null. For
    /// "ab\r\ncd", calls give "ab" (cursor 4), then "cd", then null.
    /// </summary>
    public string ReadLine()
    {
        int index = position;
        while (index < Length)
        {
            char c = text[index];
            if (c == '\r' || c == '\n')
            {
                string result = text.Substring(position, index - position);
                position = index + 1;
                // A CR directly followed by LF is consumed as one break, so CR LF doesn't produce
                // an extra empty line.
                if (c == '\r' && position < Length && text[position] == '\n')
                {
                    position++;
                }
                return result;
            }
            index++;
        }
        if (index <= position)
        {
            return null;
        }
        string result2 = text.Substring(position, index - position);
        position = index;
        return result2;
    }

    public string PeekLine()
    {
        int start = position;
        string result = ReadLine();
        position = start;
        return result;
    }

    /// <summary>
    /// Returns the next token and moves past it. A space or tab at the cursor is a token by itself;
    /// otherwise a space or tab ends the word and stays unread, and a line break ends it and is
    /// consumed. Separator punctuation is kept on the word's end: "hi, yo" gives "hi,", " ", "yo".
    /// Runs of opening brackets or quotes stay with the text after them, while one appearing
    /// mid-word starts the next word: "a(b" gives "a", then "(b". Returns null only at the end.
    /// </summary>
    public string ReadWord()
    {
        int index = position;
        bool quoteOpened = false;
        while (index < Length)
        {
            char c = text[index];
            switch (c)
            {
                case '\r':
                case '\n':
                    {
                        string result = text.Substring(position, index - position);
                        position = index + 1;
                        if (c == '\r' && position < Length && text[position] == '\n')
                        {
                            position++;
                        }
                        return result;
                    }
                case ' ':
                case '\t':
                    {
                        if (index == position)
                        {
                            index++;
                        }
                        string result = text.Substring(position, index - position);
                        position = index;
                        return result;
                    }
            }
            // Only characters other than spaces, tabs and line breaks reach this classification.
            Separator separator = GetSeparator(c);
            switch (separator)
            {
                case Separator.Separator:
                    {
                        index++;
                        string result = text.Substring(position, index - position);
                        position = index;
                        return result;
                    }
                case Separator.InitialQuotePunctuation:
                    if (index <= position)
                    {
                        quoteOpened = true;
                    }
                    else if (!quoteOpened)
                    {
                        string result = text.Substring(position, index - position);
                        position = index;
                        return result;
                    }
                    break;
                // A letter or digit at U+0800 or above is a word on its own. It first ends any
                // plain word before it, then takes one following Separator character with it. For
                // "x" followed by two such letters and a comma, calls give "x", the first letter,
                // then the second letter plus the comma.
                case Separator.G7FFLetter:
                    {
                        if (index > position && !quoteOpened)
                        {
                            string word = text.Substring(position, index - position);
                            position = index;
                            return word;
                        }
                        int next = index + 1;
                        if (next < Length && GetSeparator(text[next]) == Separator.Separator)
                        {
                            index++;
                        }
                        index++;
                        string result = text.Substring(position, index - position);
                        position = index;
                        return result;
                    }
            }
            // A plain word character ends a run of opening marks, so a later opening mark splits
            // off a new word.
            if (separator != Separator.InitialQuotePunctuation)
            {
                quoteOpened = false;
            }
            index++;
        }
        if (index > position)
        {
            string result4 = text.Substring(position, index - position);
            position = index;
            return result4;
        }
        return null;
    }

    public string PeekWord()
    {
        int start = position;
        string result = ReadWord();
        position = start;
        return result;
    }

    /// <summary>
    /// At the end it returns '\0' and leaves the cursor, so a NUL in the text looks like the end
    /// unless IsEnd is checked.
    /// </summary>
    public char ReadChar()
    {
        int result = 0;
        if (!IsEnd)
        {
            result = text[position];
            position++;
        }
        return (char)result;
    }

    /// <summary>
    /// Stops early at the end, so the result may be shorter than count; a zero or negative count
    /// gives "".
    /// </summary>
    public string ReadChars(int count)
    {
        int read = 0;
        StringBuilder stringBuilder = new StringBuilder();
        while (!IsEnd && read < count)
        {
            char value = ReadChar();
            stringBuilder.Append(value);
            read++;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Collects characters until the terminator. When includeTerminator is false the terminator
    /// stays unread, so the next read starts on it. Without a terminator the rest of the text is
    /// returned.
    /// </summary>
    public string ReadUntil(char terminator, bool includeTerminator)
    {
        StringBuilder stringBuilder = new StringBuilder();
        while (!IsEnd)
        {
            char c = PeekChar();
            if (c == terminator)
            {
                if (includeTerminator)
                {
                    ReadChar();
                    stringBuilder.Append(c);
                }
                break;
            }
            stringBuilder.Append(c);
            ReadChar();
        }
        string result = stringBuilder.ToString();
        return result;
    }

    public char PeekChar()
    {
        int result = 0;
        if (!IsEnd)
        {
            result = text[position];
        }
        return (char)result;
    }

    public void Close()
    {
        text = null;
    }

    public string ReadToEnd()
    {
        string result;
        // At position 0 the whole text is returned as it is, with no Substring copy.
        if (position == 0)
        {
            result = text;
        }
        else
        {
            result = text.Substring(position, Length - position);
        }
        position = Length;
        return result;
    }

    /// <summary>
    /// Letters and digits below U+0800 are plain word characters (None), and those from U+0800 up
    /// are G7FFLetter. Opening brackets and initial quotes share InitialQuotePunctuation, and
    /// currency symbols count as None. Everything else is Separator, including other punctuation
    /// and symbols: '$' gives None, '(' InitialQuotePunctuation, '.' Separator.
    /// </summary>
    internal static Separator GetSeparator(char c)
    {
        if (char.IsLetterOrDigit(c))
        {
            if (c >= '\u0800')
            {
                return Separator.G7FFLetter;
            }
            return Separator.None;
        }
        UnicodeCategory unicodeCategory = char.GetUnicodeCategory(c);
        if (unicodeCategory == UnicodeCategory.InitialQuotePunctuation)
        {
            return Separator.InitialQuotePunctuation;
        }
        if (unicodeCategory == UnicodeCategory.OpenPunctuation)
        {
            return Separator.InitialQuotePunctuation;
        }
        if (unicodeCategory != UnicodeCategory.CurrencySymbol)
        {
            return Separator.Separator;
        }
        return Separator.None;
    }

    /// <summary>
    /// True only for a non-empty line made wholly of spaces and tabs. A null line, an empty line or
    /// a matching exception gives false.
    /// </summary>
    internal static bool IsBlankLine(string line)
    {
        if (line == null)
        {
            return false;
        }
        try
        {
            return blankLineRegex.Match(line).Success;
        }
        catch
        {
            return false;
        }
    }

    internal static bool IsSpace(char c)
    {
        return c == ' ';
    }

    internal static bool IsTab(char c)
    {
        return c == '\t';
    }

    /// <summary>
    /// Counts the run of spaces and tabs from the start, or from the end when fromStart is false.
    /// "\t a " gives 2 from the start and 1 from the end. An all-blank line gives its full length,
    /// and an empty one gives 0 because the start index fails the bounds test.
    /// </summary>
    internal static int CountWhitespace(string line, bool fromStart)
    {
        if (line == null)
        {
            throw new ArgumentNullException("line");
        }
        int count = 0;
        int index = fromStart ? 0 : line.Length - 1;
        while (index >= 0 && index < line.Length)
        {
            char c = line[index];
            if (!IsSpace(c) && !IsTab(c))
            {
                break;
            }
            count++;
            index = fromStart ? index + 1 : index - 1;
        }
        return count;
    }

    private static bool Contains(char[] chars, char c)
    {
        if (chars == null)
        {
            throw new ArgumentNullException("chars");
        }
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == c)
            {
                return true;
            }
        }
        return false;
    }
}
