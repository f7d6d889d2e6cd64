/// <summary>
/// Holds a response as a keyword text plus an optional data block and trailer, with a prefix, a
/// LoadStage origin and a ServiceOperation kind fixed at construction. Data and Trailer can still
/// be set afterwards. ToString and Tokenize build the same text: the keyword text alone when data
/// is null or empty, otherwise keyword text, CRLF, data and trailer joined. Tokenize hands that
/// text to a TokenEnumerator for reading token by token.
/// </summary>
internal class ImapResponse
{
    internal string KeywordText;
    private ServiceOperation kind;

    private string data;

    private string prefix;

    private string trailer;

    private LoadStage origin;

    /// <summary>
    /// The three constructors differ only in how many of data and trailer they fill; any left out
    /// stay null.
    /// </summary>
    internal ImapResponse(string A_0, LoadStage A_1, ServiceOperation A_2, string A_3)
    {
        this.prefix = A_0;
        this.origin = A_1;
        this.kind = A_2;
        this.KeywordText = A_3;
        this.data = null;
        this.trailer = null;
    }

    internal ImapResponse(string A_0, LoadStage A_1, ServiceOperation A_2, string A_3, string A_4)
    {
        this.prefix = A_0;
        this.origin = A_1;
        this.kind = A_2;
        this.KeywordText = A_3;
        this.data = A_4;
        this.trailer = null;
    }

    internal ImapResponse(string A_0, LoadStage A_1, ServiceOperation A_2, string A_3, string A_4, string A_5)
    {
        this.prefix = A_0;
        this.origin = A_1;
        this.kind = A_2;
        this.KeywordText = A_3;
        this.data = A_4;
        this.trailer = A_5;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Keyword()
    {
        return KeywordText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ServiceOperation Kind()
    {
        return kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Prefix()
    {
        return prefix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LoadStage Origin()
    {
        return origin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Data(string A_0)
    {
        data = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Trailer()
    {
        return trailer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Trailer(string A_0)
    {
        trailer = A_0;
    }

    internal TokenEnumerator Tokenize()
    {
        string text;
        // Empty data counts as absent, so a trailer set without data is never included in the
        // text.
        if (!string.IsNullOrEmpty(this.data)) {
            // The trailer follows data with no separator, and a null trailer formats as empty:
            // keyword "A" with data "x" gives "A\r\nx".
            text = string.Format("{0}\r\n{1}{2}", this.KeywordText, this.data, this.trailer);
        }
        else
        {
            text = this.KeywordText;
        }

        return new TokenEnumerator(text);
    }

    /// <summary>
    /// Builds exactly the text that Tokenize passes to its TokenEnumerator.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(this.data))
        {
            return string.Format("{0}\r\n{1}{2}", this.KeywordText, this.data, this.trailer);
        }

        return this.KeywordText;
    }
}
