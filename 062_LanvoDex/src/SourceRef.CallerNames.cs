// The names the token's callers read the place of a token by. The constructor takes
// (source, offset, line, column) in that order (CssTokenizer, CssTokenEnumerator), which SourceRef
// stores as row/column/page: the first is the offset CompareTo orders by.
internal partial class SourceRef
{
    public int Offset
    {
        get { return this.Row2(); }
    }

    public int Line
    {
        get { return this.Column2(); }
    }

    public int Column
    {
        get { return this.Page2(); }
    }

    public CssSource Source()
    {
        return this.Source2();
    }
}
