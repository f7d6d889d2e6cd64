/*
 * Reads a string one piece at a time through a single cursor, position, which the Read methods
 * move forward. PeekLine and PeekWord save the cursor, call the matching Read, and put the cursor
 * back. Lines end at \n, \r or a \r\n pair, and words also end at a space or tab. At the end of
 * the text the reads return '\0', null or empty text. Static helpers count characters, measure
 * leading or trailing spaces and tabs, and test for text made only of spaces, tabs and dashes with
 * a regex built once in the static constructor.
 */
using System;
using System.Text.RegularExpressions;

internal class TextScanner
{
    public const char Space = ' ';
    public const char Tab = '\t';
    public const char Dash = '-';
    private const RegexOptions BlankOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    private const string BlankPattern = "^[ \\t-]+$";
    /// <summary>
    /// Holds space, tab and dash, the same set the blank regex accepts; the static constructor
    /// fills it.
    /// </summary>
    public static readonly char[] Whitespace;
    private static Regex blankRegex;
    private string source;
    /// <summary>
    /// Index of the next unread character; it ranges from 0 up to source.Length.
    /// </summary>
    private int position;
    public bool IsAtEnd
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
        // The value is stored unchecked; callers use it to rewind or skip.
        set { position = value; }
    }
    public TextScanner(string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException("aStr");
        }
        source = str;
    }
    /// <summary>
    /// Finds each match with IndexOf and resumes one past it, so "a-b-" with '-' finds index 1,
    /// then index 3, and returns 2.
    /// </summary>
    public static int CountOccurrences(string str, char ch)
    {
        if (str == null)
        {
            throw new ArgumentNullException(nameof(str));
        }
        int count = 0;
        int startIndex = 0;
        while (true)
        {
            startIndex = str.IndexOf(ch, startIndex);
            if (startIndex == -1)
            {
                break;
            }
            count++;
            startIndex++;
            if (startIndex == str.Length)
            {
                break;
            }
        }
        return count;
    }
    /// <summary>
    /// Checks every character of input against delimiters with a linear scan, so the cost is input
    /// length times delimiter count.
    /// </summary>
    public static int CountAnyOf(string input, char[] delimiters)
    {
        int count = 0;
        int num = 0;
        if (input == null)
        {
            throw new ArgumentNullException("aInput");
        }
        if (delimiters == null)
        {
            throw new ArgumentNullException("aDelimiters");
        }
        int length = input.Length;
        while (num < length)
        {
            char aChar = input[num];
            if (Contains(delimiters, aChar))
            {
                count++;
            }
            num++;
        }
        return count;
    }
    /// <summary>
    /// Returns the text before the next line break and moves past the break, so a \r\n pair counts
    /// as one. Text with no break is returned whole. Null means nothing is left.
    /// </summary>
    public string ReadLine()
    {
        int i = position;
        while (i < this.Length)
        {
            char c = source[i];
            if (c == '\n' || c == '\r')
            {
                string line = source.Substring(position, i - position);
                position = i + 1;
                if (c == '\r' && position < this.Length && source[position] == '\n')
                {
                    position++;
                }
                return line;
            }
            i++;
        }
        if (i > position)
        {
            string rest = source.Substring(position, i - position);
            position = i;
            return rest;
        }
        // After a trailing break, as in "a\n", the first call returns "a" and later calls land
        // here and return an empty string rather than null. The cursor does not move.
        if (i > 0 && i == position && i == this.Length
            && (source[i - 1] == '\n' || source[i - 1] == '\r'))
        {
            return string.Empty;
        }
        return null;
    }
    public string PeekLine()
    {
        int num = position;
        string result = ReadLine();
        position = num;
        return result;
    }
    /// <summary>
    /// A space or tab at the cursor is returned alone as a one-character word. Otherwise the word
    /// stops before the next space or tab, which stays unread, so words and separators come back in
    /// turn. A line break ends the word and is consumed.
    /// </summary>
    public string ReadWord()
    {
        int i = position;
        while (i < this.Length)
        {
            char c = source[i];
            switch (c)
            {
                case ' ':
                case '\t':
                    if (i == position)
                    {
                        i++;
                    }
                    string result = source.Substring(position, i - position);
                    position = i;
                    return result;
                case '\n':
                case '\r':
                    string line = source.Substring(position, i - position);
                    position = i + 1;
                    if (c == '\r' && position < this.Length && source[position] == '\n')
                    {
                        position++;
                    }
                    return line;
            }
            i++;
        }
        if (i <= position)
        {
            return null;
        }
        string result2 = source.Substring(position, i - position);
        position = i;
        return result2;
    }
    public string PeekWord()
    {
        int num = position;
        string result = ReadWord();
        position = num;
        return result;
    }
    /// <summary>
    /// '\0' at the end cannot be told apart from a real NUL character in the text.
    /// </summary>
    public char ReadChar()
    {
        if (IsAtEnd)
        {
            return '\0';
        }
        char result = source[position];
        position++;
        return result;
    }
    /// <summary>
    /// Stops early at the end of the text, so the result can be shorter than count; zero or a
    /// negative count gives an empty string.
    /// </summary>
    public string ReadChars(int count)
    {
        int num = 0;
        string text = new string(new char[0]);
        while (num < count && !IsAtEnd)
        {
            char value = ReadChar();
            text += value;
            num++;
        }
        return text;
    }
    /// <summary>
    /// The delimiter is consumed and appended only when includeDelimiter is true. Otherwise it
    /// stays as the next character. With no delimiter present, everything up to the end is read.
    /// </summary>
    public string ReadUntil(char delimiter, bool includeDelimiter)
    {
        string text = string.Empty;
        while (!IsAtEnd)
        {
            char c = PeekChar();
            if (c != delimiter)
            {
                text += c;
                ReadChar();
            }
            else
            {
                if (includeDelimiter)
                {
                    ReadChar();
                    text += c;
                }
                break;
            }
        }
        return text;
    }
    public char PeekChar()
    {
        if (IsAtEnd)
        {
            return '\0';
        }
        return source[position];
    }
    /// <summary>
    /// After this, Length, IsAtEnd and the reads dereference a null source and throw
    /// NullReferenceException.
    /// </summary>
    public void Close()
    {
        source = null;
    }
    /// <summary>
    /// At position 0 the original string itself is returned. At the end the result is empty.
    /// </summary>
    public string ReadRest()
    {
        string result;
        if (position == 0)
        {
            result = source;
        }
        else
        {
            result = source.Substring(position, this.Length - position);
        }
        position = this.Length;
        return result;
    }
    /// <summary>
    /// Needs at least one character, so an empty string gives false. Null and any exception from
    /// matching also give false.
    /// </summary>
    internal static bool IsBlank(string str)
    {
        bool result;
        if (str == null)
        {
            result = false;
            return result;
        }
        try
        {
            result = blankRegex.Match(str).Success;
        }
        catch
        {
            result = false;
        }
        return result;
    }
    internal static bool IsSpace(char ch)
    {
        bool result = ch == ' ';
        return result;
    }
    internal static bool IsTab(char ch)
    {
        bool result = ch == '\t';
        return result;
    }
    /// <summary>
    /// Counts only spaces and tabs, not dashes: "  a\t" gives 2 from the start and 1 from the end,
    /// and an all-blank string gives its full length.
    /// </summary>
    internal static int CountBlankEdge(string str, bool fromStart)
    {
        int count = 0;
        if (str == null)
        {
            throw new ArgumentNullException("aStr");
        }
        if (str.Length > 0)
        {
            int i = (!fromStart) ? (str.Length - 1) : 0;
            while (i >= 0 && i < str.Length)
            {
                char aChar = str[i];
                if (!IsSpace(aChar) && !IsTab(aChar))
                {
                    break;
                }
                count++;
                i = (!fromStart) ? (i - 1) : (i + 1);
            }
        }
        return count;
    }
    private static bool Contains(char[] array, char ch)
    {
        if (array == null)
        {
            throw new ArgumentNullException("aArray");
        }
        int num = 0;
        while (num < array.Length)
        {
            if (array[num] == ch)
            {
                return true;
            }
            num++;
        }
        return false;
    }
    static TextScanner()
    {
        Whitespace = new char[]
        {
            ' ',
            '\t',
            '-'
        };
        blankRegex = new Regex("^[ \\t-]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
