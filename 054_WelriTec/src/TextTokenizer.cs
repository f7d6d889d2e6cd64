/*
 * Splits text into tokens on demand, with each ReadToken call starting at the shared position and
 * moving it past the token it returns. A line break ends a token and stays on it, with \r\n kept
 * as one break. A space or tab ends a word, and at the start of a token it is returned alone;
 * other separator characters end a token and stay on it. Opening brackets and initial quotes start
 * a new token and hold onto what follows. Letters or digits from U+0800 up come out one at a time,
 * each with at most one trailing separator. PeekToken reads a token and then restores the
 * position.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using WelriTec.Utilities.Text;

internal class TextTokenizer
{
    public const char Space = ' ';
    public const char Tab = '\t';
    private const RegexOptions WhitespaceRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    private const string WhitespacePattern = @"^[ \t]+$";
    public static readonly char[] WhitespaceChars = new char[]{Space, Tab};
    private static Regex whitespaceRegex = new Regex(WhitespacePattern, WhitespaceRegexOptions);
    private string text;
    private int position;
    public TextTokenizer(string text)
    {
        if (text == null)
            throw new ArgumentNullException(@"text");
        this.text = text;
    }
    private int Length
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
    public string ReadToken()
    {
        int end = this.position;
        // Set when the token began with an opening bracket or quote, so further openers and a
        // following wide character stay in the same token; any ordinary character clears it.
        bool afterOpening = false;
        while (end < this.Length)
        {
            char current = this.text[end];
            switch (current)
            {
                case '\n':
                case '\r':
                    int next = end + 1;
                    // A \r followed by \n is consumed together, so "ab\r\nc" gives "ab\r\n" and
                    // then "c".
                    if (current == '\r' && next < this.Length && this.text[next] == '\n')
                    {
                        end = next;
                    }
                    string line = this.text.Substring(this.position, end - this.position + 1);
                    this.position = end + 1;
                    return line;
                case ' ':
                case '\t':
                    // A leading space or tab becomes a one-character token; otherwise the word
                    // before it is returned and the blank is left for the next call, so "ab c"
                    // yields "ab", " ", "c".
                    if (end == this.position)
                        end++;
                    string word = this.text.Substring(this.position, end - this.position);
                    this.position = end;
                    return word;
                default:
                    Separator kind = ClassifySeparator(current);
                    switch (kind)
                    {
                        case Separator.Separator:
                            {
                                // The separator is appended to any text before it, so "ab, c"
                                // first yields "ab,".
                                end++;
                                string separated = this.text.Substring(this.position, end - this.position);
                                this.position = end;
                                return separated;
                            }
                        case Separator.InitialQuotePunctuation:
                            // Mid-token, an opener ends the current word, so "a(b" yields "a" then
                            // "(b", unless the token itself opened with one, as in "((x", which is
                            // read whole.
                            if (end <= this.position)
                            {
                                afterOpening = true;
                            }
                            else if (!afterOpening)
                            {
                                string before = this.text.Substring(this.position, end - this.position);
                                this.position = end;
                                return before;
                            }
                            end++;
                            break;
                        case Separator.G7FFLetter:
                            {
                                // A wide character after ordinary text ends that text so the wide
                                // character starts its own token; after an opener it joins it, and
                                // one directly following separator is taken too, so "(中," is one
                                // token.
                                if (end > this.position && !afterOpening)
                                {
                                    string preceding = this.text.Substring(this.position, end - this.position);
                                    this.position = end;
                                    return preceding;
                                }
                                int following = end + 1;
                                if (following < this.Length && ClassifySeparator(this.text[following]) == Separator.Separator)
                                    end++;
                                end++;
                                string wide = this.text.Substring(this.position, end - this.position);
                                this.position = end;
                                return wide;
                            }
                        default:
                            afterOpening = false;
                            end++;
                            break;
                    }
                    break;
            }
        }
        // Reaching the end with nothing consumed returns null, which marks the end of the text,
        // including when the text is empty.
        if (end <= this.position)
            return null;
        string rest = this.text.Substring(this.position, end - this.position);
        this.position = end;
        return rest;
    }
    public string PeekToken()
    {
        int saved = this.position;
        string token = this.ReadToken();
        // Restoring the saved position means peeking leaves the tokenizer where it was.
        this.position = saved;
        return token;
    }
    internal static Separator ClassifySeparator(char ch)
    {
        if (Char.IsLetterOrDigit(ch))
        {
            // Letters and digits below U+0800, such as 'a', count as ordinary word characters;
            // from U+0800 up they are classed separately.
            if (ch < '\u0800')
                return Separator.None;
            return Separator.G7FFLetter;
        }
        else
        {
            UnicodeCategory category = Char.GetUnicodeCategory(ch);
            switch (category)
            {
                case UnicodeCategory.OpenPunctuation:
                case UnicodeCategory.InitialQuotePunctuation:
                    // Every other non-letter, non-digit character counts as a plain separator,
                    // including closing punctuation and whitespace other than the space and tab,
                    // which ReadToken handles before classifying.
                    return Separator.InitialQuotePunctuation;
                default:
                    return Separator.Separator;
            }
        }
    }
    internal static bool IsSeparator(char ch)
    {
        // True for wide letters and openers as well as plain separators.
        return ClassifySeparator(ch) != Separator.None;
    }
}
