/*
 * Splits a string into tokens taken one at a time from a settable position. A token is a single
 * space or tab, a line break with CRLF kept together, a word that may start with opening marks and
 * takes one trailing punctuation mark, or a character at or above U+0800 with at most one
 * following separator. PeekToken reads and then restores the position, and ReadToken returns null
 * once the text is used up.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Utils.Text;

/// <summary>
/// Splits text into words, whitespace, line breaks and punctuation tokens.
/// </summary>
internal class TextTokenizer
{
    public const char SpaceChar = ' ';
    public const char TabChar = '\t';

    private const RegexOptions TokenRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    private const string WhitespacePattern = "^[ \\t]+$";

    public static readonly char[] WhitespaceChars = new char[] { SpaceChar, TabChar };
    private static Regex whitespaceRegex = new Regex(Spire.CompoundFile.Doc.ClipboardData.b("", 5), TokenRegexOptions);

    private string text;
    private int position;

    public TextTokenizer(string text)
    {
        if (text == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));

        this.text = text;
    }

    private int Length
    {
        get { return text.Length; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public string ReadToken()
    {
        // end scans forward from position; CutToken returns the text from position up to end and
        // moves position to end.
        int end = position;
        bool afterOpeningQuote = false;

        while (end < Length)
        {
            char c = text[end];

            switch (c)
            {
                case ' ':
                case '\t':
                    // A space or tab ends the current word without being taken; only when it is
                    // the first character does it become a one-character token, e.g. "ab cd" gives
                    // "ab", " ", "cd".
                    if (end == position)
                        end++;

                    return CutToken(end);

                case '\n':
                case '\r':
                {
                    int next = end + 1;

                    // A CR followed by an LF is taken as a single token, so "\r\n" is never split.
                    if (c == '\r' && next < Length && text[next] == '\n')
                        end++;

                    return CutToken(end + 1);
                }
            }

            Separator separator = ClassifySeparator(c);

            switch (separator)
            {
                // Punctuation is taken into the current token and ends it, e.g. "(ab) x" gives
                // "(ab)", " ", "x".
                case Separator.Separator:
                    end++;
                    return CutToken(end);

                // An opening quote or bracket ends a preceding word, unless it directly follows
                // another opening mark, and then joins the characters after it.
                case Separator.InitialQuotePunctuation:
                    if (end > position && !afterOpeningQuote)
                        return CutToken(end);

                    afterOpeningQuote = true;
                    break;

                // A character at or above U+0800 forms its own token and takes one following
                // separator, such as a comma, along with it.
                case Separator.G7FFLetter:
                    if (end > position && !afterOpeningQuote)
                        return CutToken(end);

                    if (end + 1 < Length && ClassifySeparator(text[end + 1]) == Separator.Separator)
                        end++;

                    end++;
                    return CutToken(end);

                default:
                    afterOpeningQuote = false;
                    break;
            }

            end++;
        }

        // Null is returned only when position is already at or past the end of the text.
        if (end <= position)
            return null;

        return CutToken(end);
    }

    public string PeekToken()
    {
        int savedPosition = position;
        string token = ReadToken();

        position = savedPosition;

        return token;
    }

    internal static Separator ClassifySeparator(char c)
    {
        // Letters and digits below U+0800 classify as None and make up ordinary words; the others
        // are sorted by Unicode category.
        if (char.IsLetterOrDigit(c))
            return c >= 0x800 ? Separator.G7FFLetter : Separator.None;

        UnicodeCategory category = char.GetUnicodeCategory(c);

        if (category == UnicodeCategory.InitialQuotePunctuation || category == UnicodeCategory.OpenPunctuation)
            return Separator.InitialQuotePunctuation;

        return Separator.Separator;
    }

    internal static bool IsSeparatorChar(char c)
    {
        return ClassifySeparator(c) != Separator.None;
    }

    private string CutToken(int end)
    {
        string token = text.Substring(position, end - position);

        position = end;

        return token;
    }
}
