/// <summary>
/// Text with its start and end index in the combined text
/// </summary>
internal struct TextSegment2
{
    public int End;
    public int Start;
    public string Text;

    /// <summary>
    /// A segment is empty only when Start and End are both 0 and Text is null or empty; a segment
    /// at [0,0) with no text counts as empty, but one at [5,5) does not.
    /// </summary>
    public bool IsEmpty()
    {
        if (End != 0)
        {
            return false;
        }
        if (Start != 0)
        {
            return false;
        }
        return string.IsNullOrEmpty(Text);
    }

    public TextSegment2 ExtractContent()
    {
        if (IsEmpty())
        {
            return default(TextSegment2);
        }

        int first = Text.IndexOf("") + 1;
        int last = Text.LastIndexOf("");
        if (last < 0)
        {
            last = first + Text.Length;
        }
        // A negative difference is clamped to zero, which gives empty content.
        int length = last - first < 0 ? 0 : last - first;

        TextSegment2 result = default(TextSegment2);
        result.Text = Text.Substring(first, length);
        // Start and End move by the same offset as the substring, so they stay in terms of the
        // combined text.
        result.Start = Start + first;
        result.End = result.Start + result.Text.Length;
        return result;
    }
}
