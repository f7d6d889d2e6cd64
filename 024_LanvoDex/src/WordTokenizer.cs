/// <summary>
/// Splits a string into runs of characters of one class: spaces and tabs, carriage returns and line
/// feeds, or anything else. SetSource turns null into an empty string, wraps it in a CharReader and
/// records through abav whether there is input. Each IsBreak call then reads one run into Text and
/// Kind, and returns false once the input is used up. For example, "ab  c" gives "ab" as Word, two
/// spaces as Space, "c" as Word, then false.
/// </summary>
internal class WordTokenizer : ITextToken
{
    private CharReader reader;
    private bool hasMore;
    private string text;
    private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType kind;

    public bool IsBreak()
    {
        if (!this.hasMore)
        {
            return false;
        }
        bool first = true;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        do
        {
            int ch = (int)this.reader.abat();
            LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType = WordTokenizer.Classify(ch);
            if (first)
            {
                this.kind = tokenType;
                first = false;
            }
            // On a class change the method returns before calling abav, so it does not move the
            // reader past the differing character, and the next call begins its run with that
            // character.
            if (tokenType != this.kind)
            {
                this.text = stringBuilder.ToString();
                return true;
            }
            stringBuilder.Append(CharFormatter.afiz(ch));
        }
        while (this.reader.abav());
        // The last run ends with the input, so hasMore drops and the following call returns false
        // without touching the reader.
        this.text = stringBuilder.ToString();
        this.hasMore = false;
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return this.text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType Kind()
    {
        return this.kind;
    }

    public void SetSource(string source)
    {
        if (source == null)
        {
            source = string.Empty;
        }
        this.reader = new CharReader(new CharEnumerable(source));
        this.hasMore = this.reader.abav();
    }

    public override string GetText()
    {
        return this.Text();
    }

    private static bool IsLineBreak(int ch)
    {
        return ch == 10 || ch == 13;
    }

    private static bool IsWhitespace(int ch)
    {
        return ch == 32 || ch == 9;
    }

    private static LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType Classify(int ch)
    {
        if (WordTokenizer.IsWhitespace(ch))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Space;
        }
        // CR and LF share one class, so "\r\n" comes out as a single SpecialSymbols run.
        if (WordTokenizer.IsLineBreak(ch))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.SpecialSymbols;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Word;
    }
}
