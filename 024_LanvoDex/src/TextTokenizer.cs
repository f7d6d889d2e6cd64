/*
 * Splits a string into tokens, each a run of characters of one class. Spaces and tabs are Space,
 * CR and LF are SpecialSymbols, and everything else is Word. SetSource must come before
 * ReadNextToken, which then yields one token per call, read through Text and TokenKind. Without
 * SetSource, hasMore is false and ReadNextToken returns false at once.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Linq;
using System.Text;

internal class TextTokenizer : TokenizerBase
{
    private EnumeratorAdapter characters;
    private bool hasMore;
    private string currentText;
    private TextTokenType currentKind;

    public bool ReadNextToken()
    {
        if (!hasMore)
        {
            return false;
        }

        bool isFirst = true;
        StringBuilder text = new StringBuilder();
        // When the class changes, the method returns before Advance. The enumerator therefore
        // stays on the first character of the next token, which the next call picks up as its own
        // first character. For "ab  c" this gives "ab" (Word), "  " (Space) and "c" (Word).
        do
        {
            int ch = (int)characters.Current;
            TextTokenType type = Classify(ch);
            if (isFirst)
            {
                currentKind = type;
                isFirst = false;
            }

            // Neighbouring characters of the same class are joined, so "\r\n" or several blank
            // lines come out as one SpecialSymbols token.
            if (type != currentKind)
            {
                currentText = text.ToString();
                return true;
            }

            text.Append(CharConverter.afjh(ch));
        }
        while (characters.Advance());

        currentText = text.ToString();
        // hasMore is cleared only once the input has run out. After the last token, the next call
        // returns false.
        hasMore = false;
        return true;
    }

    public string Text
    {
        get { return currentText; }
    }

    public TextTokenType TokenKind
    {
        get { return currentKind; }
    }

    public void SetSource(string source)
    {
        if (source == null)
        {
            source = string.Empty;
        }
        characters = new EnumeratorAdapter(
            new StringCharEnumerable(source));
        // hasMore holds the result of the first Advance, so whether any token follows rests on
        // whether the source has a first character.
        hasMore = characters.Advance();
    }

    public override string GetText()
    {
        return this.Text;
    }

    private static bool IsLineBreak(int ch)
    {
        return ch == 10 || ch == 13;
    }

    private static bool IsWhitespace(int ch)
    {
        return ch == 32 || ch == 9;
    }

    private static TextTokenType Classify(int ch)
    {
        if (IsWhitespace(ch))
        {
            return TextTokenType.Space;
        }
        if (IsLineBreak(ch))
        {
            return TextTokenType.SpecialSymbols;
        }
        return TextTokenType.Word;
    }
}
