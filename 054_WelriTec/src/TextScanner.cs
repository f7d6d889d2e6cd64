/*
 * Reads a string forward through one cursor, position, which every Read method moves and every
 * Peek method saves and restores around a Read call. Lines end at LF, CR or CRLF; tokens end at a
 * space, tab or line break; single characters and fixed-length runs can also be taken. The static
 * helpers count characters or test strings without touching any scanner state.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class TextScanner
{
    public const char Space = ' ';
    public const char Tab = '\t';
    public const char Hyphen = '-';
    private const RegexOptions BlankPatternOptions = (RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private const string BlankPattern = "^[ \\t-]+$";
    /// <summary>
    /// Includes the hyphen; CountWhitespace below counts only spaces and tabs.
    /// </summary>
    public static readonly char[] WhitespaceChars = new char[] { ' ', '\t', '-' };
    /// <summary>
    /// Matches a string made of one or more spaces, tabs or hyphens and nothing else, so "- -" is
    /// blank but "a -" is not.
    /// </summary>
    private static Regex blankRegex = new Regex(@"^[ \t-]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private string text;
    /// <summary>
    /// Index of the next unread character, from 0 up to text.Length; IsAtEnd compares it to the
    /// length exactly.
    /// </summary>
    private int position;

    public bool IsAtEnd
    {
        get
        {
            return (this.position == this.text.Length);
        }
    }

    public int Length
    {
        get
        {
            return this.text.Length;
        }
    }

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public TextScanner(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("s");
        }
        this.text = text;
    }

    /// <summary>
    /// Jumps between matches with IndexOf rather than testing every character; for "a,b," and ','
    /// the search finds index 1, then 3, then index becomes 4, the length, so the loop ends with 2.
    /// </summary>
    public static int CountChar(string source, char ch)
    {
        int num = 0;
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        int index = 0;
        while (index != source.Length)
        {
            index = source.IndexOf(ch, index);
            if (index == -1)
            {
                return num;
            }
            num++;
            index++;
        }
        return num;
    }

    /// <summary>
    /// Tests every character of source against charset by linear search, so the cost grows with
    /// both lengths.
    /// </summary>
    public static int CountCharsIn(string source, char[] charset)
    {
        int num = 0;
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        if (charset == null)
        {
            throw new ArgumentNullException("charset");
        }
        int index = 0;
        int length = source.Length;
        while (index < length)
        {
            if (ContainsChar(charset, source[index]))
            {
                num++;
            }
            index++;
        }
        return num;
    }

    /// <summary>
    /// Returns the text from position up to the next break and moves past that break, without
    /// including it.
    /// </summary>
    public string ReadLine()
    {
        int index = this.position;
        while (index < this.Length)
        {
            char c = this.text[index];
            if ((c == '\n') || (c == '\r'))
            {
                string line = this.text.Substring(this.position, index - this.position);
                this.position = index + 1;
                // A CR directly followed by LF is one break, so "a\r\nb" gives "a" then "b" rather
                // than an extra "".
                if ((c == '\r') && (this.position < this.Length) && (this.text[this.position] == '\n'))
                {
                    this.position++;
                }
                return line;
            }
            index++;
        }
        // The last line has no break after it and is returned as it stands.
        if (index > this.position)
        {
            string rest = this.text.Substring(this.position, index - this.position);
            this.position = index;
            return rest;
        }
        // At the end of a text whose final character is CR or LF, this gives "" instead of null.
        if ((index > 0) && (index == this.position) && (index == this.Length))
        {
            char last = this.text[index - 1];
            if ((last == '\n') || (last == '\r'))
            {
                return "";
            }
        }
        return null;
    }

    /// <summary>
    /// Restores the saved position after reading, so the next ReadLine returns the same line.
    /// </summary>
    public string PeekLine()
    {
        int position = this.Position;
        string str = this.ReadLine();
        this.Position = position;
        return str;
    }

    /// <summary>
    /// Tokens do not swallow separators: "ab cd" yields "ab", then " ", then "cd", then null.
    /// </summary>
    public string ReadToken()
    {
        int index = this.position;
        while (index < this.Length)
        {
            char c = this.text[index];
            switch (c)
            {
                case ' ':
                case '\t':
                    {
                        // When the cursor sits on the space or tab itself, that one character
                        // becomes the token; otherwise the token stops before it and leaves it
                        // unread.
                        if (index == this.position)
                        {
                            index++;
                        }
                        string token = this.text.Substring(this.position, index - this.position);
                        this.position = index;
                        return token;
                    }
                // A line break ends the token and is consumed, CRLF counting as one; a token that
                // starts on a break comes back as "".
                case '\n':
                case '\r':
                    {
                        string line = this.text.Substring(this.position, index - this.position);
                        this.position = index + 1;
                        if ((c == '\r') && (this.position < this.Length) && (this.text[this.position] == '\n'))
                        {
                            this.position++;
                        }
                        return line;
                    }
            }
            index++;
        }
        if (index <= this.position)
        {
            return null;
        }
        string rest = this.text.Substring(this.position, index - this.position);
        this.position = index;
        return rest;
    }

    public string PeekToken()
    {
        int position = this.Position;
        string str = this.ReadToken();
        this.Position = position;
        return str;
    }

    /// <summary>
    /// '\0' signals the end of the text instead of an exception.
    /// </summary>
    public char ReadChar()
    {
        if (this.IsAtEnd)
        {
            return '\0';
        }
        return this.text[this.position++];
    }

    /// <summary>
    /// Stops early at the end, so the result may be shorter than count; a count of zero or less
    /// gives "".
    /// </summary>
    public string ReadChars(int count)
    {
        int num = 0;
        StringBuilder builder = new StringBuilder();
        while ((num < count) && !this.IsAtEnd)
        {
            char ch = this.ReadChar();
            builder.Append(ch);
            num++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Without the stop character the scan runs to the end; when found it is left unread unless
    /// includeStopChar is true.
    /// </summary>
    public string ReadUntil(char stopChar, bool includeStopChar)
    {
        StringBuilder builder = new StringBuilder();
        while (!this.IsAtEnd)
        {
            char ch = this.PeekChar();
            if (ch != stopChar)
            {
                builder.Append(ch);
                this.ReadChar();
                continue;
            }
            if (includeStopChar)
            {
                this.ReadChar();
                builder.Append(ch);
            }
            break;
        }
        return builder.ToString();
    }

    public char PeekChar()
    {
        if (this.IsAtEnd)
        {
            return '\0';
        }
        return this.text[this.position];
    }

    public void Close()
    {
        this.text = null;
    }

    /// <summary>
    /// At position 0 the whole string is returned without a Substring call; either way the cursor
    /// ends at Length.
    /// </summary>
    public string ReadToEnd()
    {
        string str = "";
        if (this.position == 0)
        {
            str = this.text;
        }
        else
        {
            str = this.text.Substring(this.position, this.Length - this.position);
        }
        this.position = this.Length;
        return str;
    }

    /// <summary>
    /// Any exception from matching is turned into false, as is a null value.
    /// </summary>
    internal static bool IsBlank(string value)
    {
        if (value == null)
        {
            return false;
        }
        try
        {
            return blankRegex.Match(value).Success;
        }
        catch
        {
            return false;
        }
    }

    internal static bool IsSpace(char ch)
    {
        return (ch == ' ');
    }

    internal static bool IsTab(char ch)
    {
        return (ch == '\t');
    }

    /// <summary>
    /// Counts spaces and tabs, but not hyphens, from the chosen end; for "  \tx" from the start it
    /// gives 3, and from the end it gives 0.
    /// </summary>
    internal static int CountWhitespace(string value, bool fromStart)
    {
        int num = 0;
        if (value == null)
        {
            throw new ArgumentNullException("s");
        }
        if (value.Length > 0)
        {
            // The bounds check in the loop stops the walk at either end, so a value made only of
            // spaces returns its full length.
            int index = fromStart ? 0 : (value.Length - 1);
            while ((index >= 0) && (index < value.Length))
            {
                char c = value[index];
                if (!IsSpace(c) && !IsTab(c))
                {
                    break;
                }
                num++;
                index += fromStart ? 1 : -1;
            }
        }
        return num;
    }

    private static bool ContainsChar(char[] charset, char ch)
    {
        if (charset == null)
        {
            throw new ArgumentNullException("charset");
        }
        bool flag = false;
        int num = 0;
        int length = charset.Length;
        while (!flag && (num < length))
        {
            if (charset[num] == ch)
            {
                flag = true;
            }
            num++;
        }
        return flag;
    }
}
