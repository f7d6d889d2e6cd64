/// <summary>
/// Pattern node that gathers text bytes from Data into a string. It has no start markers, and
/// TryReadBytes always succeeds with an empty match at the given position, so collection starts at
/// once; the end markers are "&gt;&gt;", "]}}" and "$$", some listed twice. ReadBytesUntil takes
/// its segment from ExtractSegment and keeps the reported end only when the byte there is '&gt;',
/// ')' or '}'. Otherwise it still returns the segment but sets the end to one before the start
/// position, and it passes a null segment back unchanged. AppendChar adds each byte except space
/// (32) to the buffer as ASCII before advancing. Finish stores the buffer as the extracted text,
/// disables the node and notifies its owner, and Clear drops both and resets the base state.
/// </summary>
internal class StringExtractor : PatternNode
{
    #region Fields and Properties

    private string extractedText;

    private System.Text.StringBuilder buffer;
    #endregion

    #region c-tor

    public StringExtractor(PatternNode parent, byte[] data) : base(parent, data)
    {
        StartMarkers = new byte[0][];

        EndMarkers = new byte[][] {
            System.Text.Encoding.ASCII.GetBytes(">>"),
            System.Text.Encoding.ASCII.GetBytes("]}}"),
            System.Text.Encoding.ASCII.GetBytes("]}}"),
            System.Text.Encoding.ASCII.GetBytes(">>"),
            System.Text.Encoding.ASCII.GetBytes("$$")};

        buffer = new System.Text.StringBuilder();
    }
    #endregion

    #region Public Properties

    public string ExtractedText()
    {
        return extractedText;
    }

    public void ExtractedText(string value)
    {
        extractedText = value;
    }

    override public void Clear()
    {
        extractedText = null;
        buffer = new System.Text.StringBuilder();
        base.Reset();
    }

    #endregion

    #region Protected Methods and Functions

    override protected bool TryReadBytes(int position, out byte[] match, out int endPosition)
    {
        endPosition = position;
        match = new byte[0];

        return true;
    }

    override protected byte[] ReadBytesUntil(int position, out int endPosition)
    {
        byte[] segment;

        segment = base.ExtractSegment(position, out endPosition);

        if (segment == null)
            return segment;

        var firstStop = System.Text.Encoding.ASCII.GetBytes(">")[0];

        if (Data[endPosition] == firstStop)
            return segment;

        var secondStop = System.Text.Encoding.ASCII.GetBytes(")")[0];

        if (Data[endPosition] == secondStop)
            return segment;

        var thirdStop = System.Text.Encoding.ASCII.GetBytes("}")[0];

        if (Data[endPosition] == thirdStop)
            return segment;

        endPosition = position - 1;

        return segment;
    }

    override protected void AppendChar(int position)
    {
        if (Data[position] != 32)
            buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] { Data[position] }));

        base.AdvancePosition(position);
    }

    protected override void Finish()
    {
        extractedText = buffer.ToString();
        SetEnabled(false);
        base.NotifyOwner();
    }
    #endregion
}
