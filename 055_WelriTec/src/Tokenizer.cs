using System;
using System.Globalization;
using System.Text.RegularExpressions;

using WelriTec.Collections ;
using Spire.Utils.Text;

/// <summary>
/// Splits text into tokens ranked by their Separator.</summary>
internal class Tokenizer
{
    private string buffer;    // The characters considered for tokenizing.
    private int index;        // The index of the next character to be processed in the buffer.

    public const Char SpaceChar = ' ' ;
    public const Char TabChar = '\t' ;

    private const RegexOptions PatternOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled ;
    private const string WhitespacePatternText = @"^[ \t]+$" ;			// White space but no CR/LF


	public static readonly char[] WhitespaceChars = new char[] { SpaceChar, TabChar } ;
	private static Regex WhitespacePattern = new Regex(WhitespacePatternText, PatternOptions);

    /// <summary>
    /// Initializes a new instance of the <see cref="Tokenizer"/> class.
    /// </summary>
    /// <param name="text"></param>
    public Tokenizer(string text)
    {
        if(text == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("蠀" ,16));
        }
        buffer = text;
    }

    /// <summary>
    /// Gets the size of the text buffer.
    /// </summary>
    private int Length
    {
        get { return buffer.Length; }
    }

    /// <summary>
    /// Gets or sets the index of the next character
    /// within the buffer to be processed.
    /// </summary>
    public int Position
    {
        get { return index; }
        set { index = value; }
    }        

    /// <summary>
    /// Gets the next set of consecutive characters in the text
    /// ranked with the same Separator.
    /// </summary>
    /// <returns>The token, or null at the end of the text.</returns>
    public string ReadToken()
    {
        int currentPos = index;         // The current index in the buffer.

        // Whether the token started with an opening quote or bracket.
        bool quoteRun = false;

        while (currentPos < this.Length)
        {
            // Get hold of the current character
            Char ch = buffer[currentPos];

            // A line break ends the token and belongs to it; \r\n counts as one.
            if (ch == '\n' || ch == '\r')
            {
                int nextPos = currentPos + 1;
                if (ch == '\r' && nextPos < this.Length && buffer[nextPos] == '\n')
                {
                    ++currentPos;
                }

                string line = buffer.Substring(index, currentPos - index + 1);
                index = currentPos + 1;
                return line;
            }

            // Spaces and tabs are returned one by one.
            if (ch == SpaceChar || ch == TabChar)
            {
                if (currentPos == index)
                {
                    ++currentPos;
                }

                string white = buffer.Substring(index, currentPos - index);
                index = currentPos;
                return white;
            }

            Separator separator = GetSeparator(ch);

            switch (separator)
            {
                case Separator.Separator :
                {
                    ++currentPos;

                    string s = buffer.Substring(index, currentPos - index);
                    index = currentPos;
                    return s;
                }
                case Separator.InitialQuotePunctuation:
                {
                    if (currentPos <= index)
                    {
                        quoteRun = true;
                    }
                    else if (!quoteRun)
                    {
                        string s = buffer.Substring(index, currentPos - index);
                        index = currentPos;
                        return s;
                    }
                    break;
                }
                case Separator.G7FFLetter :
                {
                    if (currentPos <= index || quoteRun)
                    {
                        // A wide character takes a following separator with it.
                        int nextPos = currentPos + 1;
                        if (nextPos < this.Length && GetSeparator(buffer[nextPos]) == Separator.Separator)
                        {
                            ++currentPos;
                        }
                        ++currentPos;

                        string s = buffer.Substring(index, currentPos - index);
                        index = currentPos;
                        return s;
                    }

                    string ss = buffer.Substring(index, currentPos - index);
                    index = currentPos;
                    return ss;
                }
                default :
                    break;
            }

            if (separator != Separator.InitialQuotePunctuation)
            {
                quoteRun = false;
            }

            ++currentPos;
        }

        // Reached the end of our character buffer
        if (currentPos <= index)
        {
            return null;
        }

        string rest = buffer.Substring(index, currentPos - index);
        index = currentPos;
        return rest;
    }

    /// <summary>
    /// Returns the next token in the text without changing
    /// the current location.
    /// </summary>
    /// <returns></returns>
    public string PeekToken()
    {
        int storedPos = index;
        string s = this.ReadToken();
        index = storedPos;
        return s;
    }

    internal static Separator GetSeparator(Char ch)
    {
        if (char.IsLetterOrDigit(ch))
        {
            if (ch >= 0x800)
            {
                return Separator.G7FFLetter;
            }

            return Separator.None;
        }

        UnicodeCategory unicode = 
            Char.GetUnicodeCategory(ch);

        if (unicode == UnicodeCategory.OpenPunctuation ||
            unicode == UnicodeCategory.InitialQuotePunctuation)
        {
            return Separator.InitialQuotePunctuation;
        }

        return Separator.Separator;
    }

    internal static bool IsSeparator(Char ch)
    {
        return !(GetSeparator(ch) == Separator.None);
    }

}
