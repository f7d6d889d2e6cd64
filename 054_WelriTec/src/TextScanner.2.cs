/*
 * Walks a string with a single cursor, offering line, token, character and delimiter reads that
 * advance it, and peek variants that restore it afterwards. All instance reads share the text and
 * position fields, so each call starts where the previous one stopped. CR, LF and CRLF each count
 * as one line break. Static helpers count characters, measure runs of spaces and tabs at either
 * end of a string, and test a string against a regex built once in the static constructor.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;

internal class TextScanner
{
    public const char SpaceChar = ' ';
    public const char TabChar = '\t';
    public const char DashChar = '-';
    private const System.Text.RegularExpressions.RegexOptions PatternOptions = (System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    private const string BlankPattern = "^[ \\t-]+$";

    public static readonly System.Char[] WhitespaceChars;
    private static System.Text.RegularExpressions.Regex blankRegex;
    private string text;
    /// <summary>
    /// Cursor index into text. The read methods start here and leave it just past what they
    /// consumed.
    /// </summary>
    private Int32 position;

    public System.Boolean IsAtEnd
    {
        get { return this.position == this.text.Length; }
    }

    public Int32 Length
    {
        get { return this.text.Length; }
    }

    public Int32 Position
    {
        get { return this.position; }
        // There is no range check, so callers must keep the value between 0 and Length for the
        // reads and IsAtEnd to behave.
        set { this.position = value; }
    }

    /// <summary>
    /// Throws on a null string. The cursor starts at 0.
    /// </summary>
    public TextScanner(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 6));
        }
        this.text = A_0;
    }

    /// <summary>
    /// Counts how many times A_1 occurs in A_0 rather than returning an index, resuming each search
    /// one past the previous match; for example "a-b-c" with '-' gives 2.
    /// </summary>
    public static int IndexOfChar(string A_0, char A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 13));
        }
        int count = 0;
        int index = 0;
        while (true)
        {
            index = A_0.IndexOf(A_1, index);
            if (index == -1)
            {
                return count;
            }
            count++;
            index++;
            // Stops once the match was the final character, since no text remains to search.
            if (index == A_0.Length)
            {
                return count;
            }
        }
    }

    /// <summary>
    /// Counts the characters of A_0 that appear anywhere in A_1, so "a b-c" with space and dash
    /// gives 2. Each character is checked by a linear scan of A_1.
    /// </summary>
    public static int IndexOfAnyChar(string A_0, char[] A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 18));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 18));
        }
        int count = 0;
        int length = A_0.Length;
        for (int i = 0; i < length; i++)
        {
            if (ContainsChar(A_1, A_0[i]))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the text from the cursor up to the next CR or LF and consumes the break, so the next
    /// call starts on the following line. Text without a trailing break is returned whole.
    /// </summary>
    public string ReadLine()
    {
        int end = this.position;
        while (end < this.Length)
        {
            char c = this.text[end];
            if (c == '\n' || c == '\r')
            {
                string line = this.text.Substring(this.position, end - this.position);
                this.position = end + 1;
                // Treats CRLF as one break so it does not yield an extra empty line.
                if (c == '\r' && this.position < this.Length && this.text[this.position] == '\n')
                {
                    this.position++;
                }
                // An empty line is not returned as an empty string but replaced with the string
                // from BookmarkStart.b.
                if (line == "")
                {
                    line = BookmarkStart.b("", 14);
                }
                return line;
            }
            end++;
        }
        if (end > this.position)
        {
            string rest = this.text.Substring(this.position, end - this.position);
            this.position = end;
            return rest;
        }
        // Reached only with the cursor already at the end. A non-empty text ending in CR or LF
        // then yields the same replacement string as an empty line; otherwise the result is null.
        if (end <= 0 || end != this.position || end != this.Length)
        {
            return null;
        }
        char last = this.text[end - 1];
        if (last == '\n' || last == '\r')
        {
            return BookmarkStart.b("", 14);
        }
        return null;
    }

    /// <summary>
    /// Reads a line and then restores the cursor, so the result matches what the next ReadLine
    /// returns.
    /// </summary>
    public string PeekLine()
    {
        int num = this.position;
        string text = this.ReadLine();
        this.position = num;
        return text;
    }

    /// <summary>
    /// Returns the characters up to the next space, tab or line break, or null at the end. A space
    /// or tab at the cursor comes back alone as a one-character token. At a line break the break is
    /// consumed and the possibly empty text before it is returned.
    /// </summary>
    public string ReadToken()
    {
        int end = this.position;
        while (end < this.Length)
        {
            char c = this.text[end];
            if (c == ' ' || c == '\t')
            {
                // Without this step an empty token would be returned and the cursor would never
                // move past the separator.
                if (end == this.position)
                {
                    end++;
                }
                string token = this.text.Substring(this.position, end - this.position);
                this.position = end;
                return token;
            }
            if (c == '\n' || c == '\r')
            {
                string token = this.text.Substring(this.position, end - this.position);
                this.position = end + 1;
                if (c == '\r' && this.position < this.Length && this.text[this.position] == '\n')
                {
                    this.position++;
                }
                return token;
            }
            end++;
        }
        if (end <= this.position)
        {
            return null;
        }
        string rest = this.text.Substring(this.position, end - this.position);
        this.position = end;
        return rest;
    }

    public string PeekToken()
    {
        int num = this.position;
        string text = this.ReadToken();
        this.position = num;
        return text;
    }

    /// <summary>
    /// At the end this returns '\0' and leaves the cursor unchanged; check IsAtEnd to tell this
    /// apart from a NUL in the text.
    /// </summary>
    public char ReadChar()
    {
        char result = '\0';
        if (this.IsAtEnd)
        {
            return result;
        }
        result = this.text[this.position];
        this.position++;
        return result;
    }

    /// <summary>
    /// Reads at most A_0 characters, fewer if the text ends first; zero or negative counts give an
    /// empty string.
    /// </summary>
    public string ReadChars(int A_0)
    {
        int num = 0;
        StringBuilder stringBuilder = new StringBuilder();
        while (!this.IsAtEnd && num < A_0)
        {
            char c = this.ReadChar();
            stringBuilder.Append(c);
            num++;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Collects characters until A_0 is seen. When A_1 is true the delimiter is consumed and
    /// appended; otherwise it stays as the next unread character. If A_0 never appears, the rest of
    /// the text is returned.
    /// </summary>
    public string ReadUntil(char A_0, bool A_1)
    {
        StringBuilder stringBuilder = new StringBuilder();
        while (!this.IsAtEnd)
        {
            char c = this.PeekChar();
            if (c == A_0)
            {
                if (A_1)
                {
                    this.ReadChar();
                    stringBuilder.Append(c);
                }
                break;
            }
            stringBuilder.Append(c);
            this.ReadChar();
        }
        return stringBuilder.ToString();
    }

    public char PeekChar()
    {
        char result = '\0';
        if (this.IsAtEnd)
        {
            return result;
        }
        result = this.text[this.position];
        return result;
    }

    /// <summary>
    /// After this, any member that reads text, including Length and IsAtEnd, throws
    /// NullReferenceException.
    /// </summary>
    public void Close()
    {
        this.text = null;
    }

    /// <summary>
    /// Returns everything from the cursor on and moves the cursor to the end. At position 0 the
    /// stored string itself is returned without a Substring call.
    /// </summary>
    public string ReadRest()
    {
        string result;
        if (this.position == 0)
        {
            result = this.text;
        }
        else
        {
            result = this.text.Substring(this.position, this.Length - this.position);
        }
        this.position = this.Length;
        return result;
    }

    /// <summary>
    /// Null input and any exception from the match both give false.
    /// </summary>
    internal static bool IsBlank(string A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        bool result;
        try
        {
            result = blankRegex.Match(A_0).Success;
        }
        catch
        {
            result = false;
        }
        return result;
    }

    internal static bool IsSpace(char A_0)
    {
        bool result = A_0 == ' ';
        return result;
    }

    internal static bool IsTab(char A_0)
    {
        bool result = A_0 == '\t';
        return result;
    }

    /// <summary>
    /// Counts the spaces and tabs at the start of A_0 when A_1 is true, or at its end otherwise,
    /// stopping at the first other character. For example, "  \tx" counted forward gives 3, and an
    /// all-blank string gives its full length.
    /// </summary>
    internal static int FindBoundary(string A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 0));
        }
        int num = 0;
        if (A_0.Length <= 0)
        {
            return num;
        }
        int index = A_1 ? 0 : A_0.Length - 1;
        while (index >= 0 && index < A_0.Length)
        {
            char c = A_0[index];
            if (!IsSpace(c) && !IsTab(c))
            {
                break;
            }
            num++;
            index = A_1 ? index + 1 : index - 1;
        }
        return num;
    }

    /// <summary>
    /// Linear membership test used by IndexOfAnyChar; throws on a null array.
    /// </summary>
    private static bool ContainsChar(char[] A_0, char A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 17));
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_0[i] == A_1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The regex is built once here for every IsBlank call. Its pattern comes from BookmarkStart.b,
    /// not from BlankPattern.
    /// </summary>
    static TextScanner()
    {
        WhitespaceChars = new char[3]
        {
            ' ',
            '\t',
            '-'
        };
        blankRegex = new Regex(BookmarkStart.b("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
