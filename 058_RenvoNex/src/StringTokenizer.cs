// Written from its callers (WeekDayList, ValueList in RenvoNex.3.cs): splits a text at any of the delimiter characters and
// hands out the non-empty pieces in order ("MO,,TU" gives MO then TU).
internal class StringTokenizer
{
    private readonly string text;
    private readonly string delimiters;
    private int position;

    public StringTokenizer(string text, string delimiters)
    {
        this.text = text ?? string.Empty;
        this.delimiters = delimiters;
    }

    public bool HasMoreTokens()
    {
        this.SkipDelimiters();
        return this.position < this.text.Length;
    }

    /// <summary>
    /// The next piece; throws InvalidOperationException when none is left.
    /// </summary>
    public string NextToken()
    {
        this.SkipDelimiters();
        if (this.position >= this.text.Length)
            throw new System.InvalidOperationException("No more tokens.");
        int start = this.position;
        while (this.position < this.text.Length && this.delimiters.IndexOf(this.text[this.position]) < 0)
            this.position++;
        return this.text.Substring(start, this.position - start);
    }

    private void SkipDelimiters()
    {
        while (this.position < this.text.Length && this.delimiters.IndexOf(this.text[this.position]) >= 0)
            this.position++;
    }
}
